/*
 * Feeds the driver's vehicle state from GameData into the road-rule trigger components, and shows
 * each recorded rule result as an on-screen notification. Start returns early in tutorial or free
 * ride. Otherwise it runs the base mediator setup, gathers every SpeedLimitTrigger in the scene
 * and turns on notifications. After the base update, each Update first watches the throttle for
 * takeoff, which arms a one-time seat belt check and the daytime lights check. It also pushes
 * speed to the speed-limit triggers on a timer and reports blinkers only during hard steering. The
 * AddSituation override records a result through the base class and then maps the rule ID to
 * notification text.
 */
using UnityEngine;
using WelbeVel.RoadRules.Impl;
using WelbeVel.RoadRules.Impl.Rules;
using WelbeVel.RoadRules.Impl.Triggers;
using WelbeVel.RoadRules.Api;
using WelbeVel.Notifications;

public class DrivingSchoolRoadRules : RoadRuleMediator {
	/// <summary>
	/// Each rule has a failed and a success text for ShowNotification; the collision and
	/// speed-limit success texts are both "Perfect".
	/// </summary>
	public const string BLINKER_FAILED = "Wrong Blinkers Usage";
	public const string BLINKER_SUCCES = "Correct Blinkers Usage";

	public const string DAYLIGHT_FAILED = "No Lights On";
	public const string DAYLIGHT_SUCCES = "Lights On";

	public const string COLLISION_FAILED = "Crash";
	public const string COLLISION_SUCCES = "Perfect";

	public const string SEATBELT_FAILED = "No Seatbelt On";
	public const string SEATBELT_SUCCES = "Seatbelt On";

	public const string SPEEDLIMIT_FAILED = "Speedlimit Exceeded";
	public const string SPEEDLIMIT_SUCCES = "Perfect";

	public const string TRAFFICLIGHT_FAILED = "Red Light Crossing";
	public const string TRAFFICLIGHT_SUCCES = "Green Light Crossing";

	/// <summary>
	/// A throttle reading strictly above 0.2 counts as takeoff and arms the seat belt and daytime
	/// checks, once per Start.
	/// </summary>
	private const float THROTTLE_THRESHOLD = 0.2f;
	/// <summary>
	/// Steer input at or beyond ±0.8 counts as a turn: 0.85 gives RIGHT, -0.9 gives LEFT, and 0.5
	/// gives NOT_TURNING, so no blinker report is made.
	/// </summary>
	private const float STEER_INPUT_THRESHOLD = 0.8f;

	public SeatBeltTrigger SeatBelt;
	public DayTimeTrigger DayTime;
	public BlinkersTrigger Blinkers;
	/// <summary>
	/// Start replaces whatever is assigned here with every SpeedLimitTrigger found in the scene,
	/// unless Start returns early.
	/// </summary>
	public SpeedLimitTrigger[] SpeedLimits;

	public float SpeedLimitUpdateTime = 2f;

	public float NotificationDuration = 3f;

	/// <summary>
	/// Only the seat belt, daytime and throttle flags gate Update* methods; each is set from
	/// UpdateThrottle or Update, never from outside.
	/// </summary>
	private bool checkingSeatBelt;
	private bool checkingDayTime;
	private bool checkingSpeed;
	private bool checkingBlinkers;
	private bool checkingTrafficLights;
	private bool checkingThrottle;

	private float speedLimitTimer;
	/// <summary>
	/// Set once a daytime check has seen the lights on; further checks are skipped until the lights
	/// go off again.
	/// </summary>
	private bool didDaytimeCorrect;
	private int curHour;
	private bool isEnabled;

	/// <summary>
	/// Hours 6 through 17 count as light, and 18 through 5 count as dark.
	/// </summary>
	public const int StartDarkHour = 18;
	public const int StartLightHour = 6;

	protected override void Start() {
		// Returning here skips base.Start, so no rules are added and IsInstantiated stays false;
		// the base AddSituation then drops results, and checkingThrottle stays false.
		if(GameData.instance.IsTutorial || GameData.instance.gameState == GameData.GameState.FreeRide) {
			return;
		}

		base.Start ();

		checkingThrottle = true;
		SpeedLimits = FindObjectsOfType<SpeedLimitTrigger> ();

		if(NotificationsManager.Instance != null) {
			NotificationsManager.Instance.SetEnabledState (true);
			NotificationsManager.Instance.SetAntiSpam(true, 1F);
		}
	}

	protected override void AddSituation(TaskResult taskResult, string roadRuleID) {
		base.AddSituation (taskResult, roadRuleID);

		// Runs even when the base class dropped the result, so a notification can appear without a
		// recorded score.
		ShowNotification(taskResult, roadRuleID);
	}

	protected override void Update () {
		base.Update ();

		// After takeoff, the hour is refreshed every frame and the daytime check stays armed only
		// while IsDark holds: hour 20 arms it, hour 12 disarms it.
		if(!checkingThrottle) {
			curHour = GameData.instance.Hour;
			checkingDayTime = IsDark(curHour);
		}

		// Throttle runs before the seat belt and daytime updates, so on the takeoff frame both
		// newly armed checks run immediately.
		UpdateThrottle ();
		UpdateSpeed ();
		UpdateBlinkers ();
		UpdateSeatBelt ();
		UpdateDayTime ();
	}

	private void UpdateSpeed() {
		if(GameData.instance == null) {
			return;
		}
		// The speed is pushed once the accumulated time is strictly above SpeedLimitUpdateTime, so
		// about every 2 s by default; the timer then resets to 0 and the excess frame time is
		// dropped.
		speedLimitTimer += Time.deltaTime;
		if(speedLimitTimer > SpeedLimitUpdateTime) {
			float curSpeed = GameData.instance.GetSpeed ();

			// Every trigger gets the same speed; each trigger checks it only while its own zone
			// coroutine is running.
			foreach(SpeedLimitTrigger speedLimit in SpeedLimits) {
				speedLimit.SetCurrentSpeed (curSpeed);
			}

			speedLimitTimer = 0F;
		}
	}

	private void UpdateBlinkers() {
		if(GameData.instance == null) {
			return;
		}
		bool LeftBlinkerOn = GameData.instance.IsLeftBlinkerOn ();
		bool RightBlinkerOn = GameData.instance.IsRightBlinkerOn ();
		float DrivingDirection = GameData.instance.GetSteerInput ();

		int direction = 0;

		if(DrivingDirection >= STEER_INPUT_THRESHOLD) {
			direction = BlinkersTrigger.RIGHT;
		} else if(DrivingDirection <= -STEER_INPUT_THRESHOLD) {
			direction = BlinkersTrigger.LEFT;
		}

		// While driving straight, nothing is pushed, so the trigger keeps its last direction and
		// blinker state.
		if(direction != BlinkersTrigger.NOT_TURNING) {
			// Blinker state must be stored before SetCurrentDirection, because that call runs the
			// check immediately with the stored values.
			Blinkers.SetBlinkers (LeftBlinkerOn, RightBlinkerOn);
			Blinkers.SetCurrentDirection (direction);
		}
	}

	private void UpdateSeatBelt() {
		if(GameData.instance == null) {
			return;
		}
		if(!checkingSeatBelt) {
			return;
		}

		// The seat belt is sampled only at takeoff; the flag is cleared below, so one result is
		// produced per arming.
		bool seatBeltOn = GameData.instance.IsSeatBeltOn ();
		SeatBelt.SetSeatBeltOn(seatBeltOn);
		SeatBelt.OnTakeoff ();

		checkingSeatBelt = false;
	}

	private void UpdateThrottle() {
		if(GameData.instance == null) {
			return;
		}
		if(!checkingThrottle) {
			return;
		}

		float curThrottle = GameData.instance.GetThrottle ();

		// For example, a reading of 0.3 arms the checks and a reading of 0.2 does not;
		// checkingThrottle is then cleared, so takeoff fires once.
		if(curThrottle > THROTTLE_THRESHOLD) {
			curHour = GameData.instance.Hour;
			checkingSeatBelt = true;
			checkingDayTime = true;
			checkingThrottle = false;
		}
	}

	private void UpdateDayTime() {
		if(GameData.instance == null) {
			return;
		}
		if(!checkingDayTime) {
			return;
		}

		bool lightsOn = GameData.instance.IsLightsOn ();

		// With the lights off, the check reruns every frame. After the lights come on, one more
		// report is made and then the check stays silent until they go off.
		if(!lightsOn) {
			didDaytimeCorrect = false;
		}

		if(didDaytimeCorrect) {
			return;
		}

		// DayTime.Checking receives darkness, hour and light state and decides the result itself.
		DayTime.SetIsNight (IsDark(curHour));
		DayTime.SetCurrentHour (curHour);
		DayTime.SetLightsOn (lightsOn);
		DayTime.Checking();

		if(lightsOn) {
			didDaytimeCorrect = true;
		}
	}

	/// <summary>
	/// For example, 6 and 17 return false, while 18, 0 and any hour outside 0–23 return true.
	/// </summary>
	private bool IsDark(int hour) {
		if(hour >= StartLightHour && hour < StartDarkHour) {
			return false;
		}
		return true;
	}

	private void ShowNotification(TaskResult taskResult, string roadRuleID) {
		// Rule IDs not matched below leave the text empty, and no notification is shown.
		string notificationText = string.Empty;

		switch(roadRuleID) {
		case RoadRuleBlinkers.Name:
			// Any result other than Failed shows the success text.
			notificationText = taskResult == TaskResult.Failed ? BLINKER_FAILED : BLINKER_SUCCES;
			break;
		case RoadRuleCollision.Name:
			notificationText = taskResult == TaskResult.Failed ? COLLISION_FAILED : COLLISION_SUCCES;
			break;
		case RoadRuleDayTime.Name:
			notificationText = taskResult == TaskResult.Failed ? DAYLIGHT_FAILED : DAYLIGHT_SUCCES;
			break;
		case RoadRuleSeatBelt.Name:
			notificationText = taskResult == TaskResult.Failed ? SEATBELT_FAILED : SEATBELT_SUCCES;
			break;
		case RoadRuleSpeedLimit.Name:
			notificationText = taskResult == TaskResult.Failed ? SPEEDLIMIT_FAILED : SPEEDLIMIT_SUCCES;
			break;
		case RoadRuleTrafficLights.Name:
			notificationText = taskResult == TaskResult.Failed ? TRAFFICLIGHT_FAILED : TRAFFICLIGHT_SUCCES;
			break;
		}

		if(notificationText != string.Empty) {
			if(NotificationsManager.Instance != null) {
				NotificationsManager.Instance.ShowNotification (notificationText, NotificationDuration, null);
			}
		}
	}
}
