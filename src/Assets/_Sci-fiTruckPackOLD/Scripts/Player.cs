/*
 * Drives the player's truck during a drive. SetValues readies it for a new drive, and Update then
 * reports speed, gear and fuel burn to GameData, opens the emergency fuel screen once when the
 * tank runs dry, and points the GPS arrow. Update only does this for the truck that is
 * GameData.curPlayer while the drive runs. Collisions go through Crash into GameManager's damage.
 * HookTrailer and UnhookTrailer attach and detach the mission trailer, moving the drop-off marker,
 * GPS route and parking spot to match.
 */
using UnityEngine;
using System.Collections.Generic;

// The player's truck: its Stats, lights, horn and trailer hitch, and what it reports to GameData while driving.
[RequireComponent(typeof(Stats), typeof(AudioSource))]
public class Player : MonoBehaviour {
	public GameObject Windows;
	public GameObject Flares;
	public AudioSource ReverseBeeping;
	public Transform CameraTarget;
	public List<GameObject> FrontLights = new List<GameObject>();
	public List<GameObject> IndicatorsLeft = new List<GameObject>();
	public List<GameObject> IndicatorsRight = new List<GameObject>();
	public List<GameObject> BrakeLights = new List<GameObject>();
	public float FuelUsage = 0.5f;		// fuel per second at full throttle
	public float DamagePerSpeed = 1f;	// health lost per m/s of impact
	/// <summary>
	/// Impacts slower than this relative speed in m/s cause no damage.
	/// </summary>
	public float MinImpactSpeed = 2f;

	Rigidbody body;
	GPSArrow arrow;
	Trailer hookedTrailer;
	/// <summary>
	/// outOfFuel latches once the emergency fuel screen opens, so it opens only once per empty
	/// tank, and Refuel and SetValues reset it.
	/// </summary>
	bool indicatorLeft, indicatorRight, outOfFuel;

	public Stats myStats {
		// RequireComponent guarantees Stats exists, and it is looked up again on every access.
		get { return GetComponent<Stats>(); }
	}

	void Awake() {
		body = GetComponent<Rigidbody>();
		arrow = GetComponentInChildren<GPSArrow>();
	}

	/// <summary>
	/// Fills the tank, turns all lights and indicators off, clears the matching GameData flags and
	/// points the GPS camera at this truck.
	/// </summary>
	public void SetValues() {
		GameData.instance.UpdateMaxFuel(myStats.MaxFuel);
		GameData.instance.UpdateFuel(myStats.MaxFuel);
		outOfFuel = false;
		SetFrontLights(false);
		SetIndicatorLeft(false);
		SetIndicatorRight(false);
		SetBrakeLights(false);
		GameData.instance.SetLights(false);
		GameData.instance.SetBlinkers(false, false);
		GameData.instance.SetSeatBelt(false);
		GameManager.instance.gpsCamera.target = transform;
		GameManager.instance.gpsCamera.gameObject.SetActive(true);
	}

	void Update() {
		// The blinker phase comes from game time, on for the first half of each second, and runs
		// even for a truck that is not being driven.
		bool blinkOn = Mathf.Repeat(Time.time, 1f) < 0.5f;
		SetActive(IndicatorsLeft, indicatorLeft && blinkOn);
		SetActive(IndicatorsRight, indicatorRight && blinkOn);

		if (GameData.instance.curPlayer != this || !GameData.instance.GameStarted)
			return;

		// Speed is reported in km/h (m/s × 3.6), and is 0 without a Rigidbody.
		float speed = body != null ? body.velocity.magnitude * 3.6f : 0f;
		float forward = body != null ? Vector3.Dot(body.velocity, transform.forward) : 0f;
		// Gear 0 is reverse (moving backwards faster than 0.5 m/s) and 1 is standing (under 1
		// km/h). Above that there is one gear per 25 km/h from 2 up to 6: 60 km/h gives 2 + 2 = 4,
		// and 130 km/h gives 2 + min(4, 5) = 6.
		int gear = forward < -0.5f ? 0 : (speed < 1f ? 1 : 2 + Mathf.Min(4, (int)(speed / 25f)));
		GameData.instance.UpdateSpeed(speed);
		if (gear != GameData.instance.Gear)
			GameData.instance.UpdateGear(gear);
		// The reverse beep starts when backing up faster than 5 km/h and is not restarted while it
		// is still playing.
		if (ReverseBeeping != null && gear == 0 && speed > 5f && !ReverseBeeping.isPlaying)
			ReverseBeeping.Play();

		// Fuel burns in proportion to throttle of either sign: at FuelUsage 0.5 and full throttle,
		// 2 seconds cost 1 unit.
		float used = FuelUsage * Mathf.Abs(GameData.instance.GetThrottle()) * Time.deltaTime;
		if (used > 0f && GameData.instance.Fuel > 0f)
			GameData.instance.UpdateFuel(Mathf.Max(0f, GameData.instance.Fuel - used));
		if (GameData.instance.Fuel <= 0f && !outOfFuel) {
			outOfFuel = true;
			GameManager.instance.OpenEmergencyFuel();
		}

		Transform target = ArrowTarget();
		if (arrow != null && arrow.gameObject.activeSelf && target != null)
			arrow.SetTarget(target);
	}

	// The bus line's next point, else the career mission's cargo or (once hooked) its destination.
	Transform ArrowTarget() {
		GameData data = GameData.instance;
		if (data.gameState == GameData.GameState.Arcade || data.gameState == GameData.GameState.Normal)
			return data.MissionManager != null && data.MissionManager.CurrentMission != null ? data.MissionManager.CurrentMission.GPSTarget : null;
		if (data.curMission == null || data.curMission.cargoLocation == null || data.curMission.endLocation == null)
			return null;
		// curTrailer is set by HookTrailer, so the arrow switches from the cargo to the
		// destination as soon as the trailer is hooked.
		return data.curTrailer ? data.curMission.endLocation.transform : data.curMission.cargoLocation.transform;
	}

	public void Refuel(bool fromVideo) {
		float max = GameData.instance.MaxFuel;
		// A video refuel adds half a tank, capped at the maximum: with max 100, fuel 20 becomes 70
		// and fuel 70 becomes 100. Any other refuel fills the tank.
		GameData.instance.UpdateFuel(fromVideo ? Mathf.Min(max, GameData.instance.Fuel + max / 2f) : max);
		outOfFuel = false;
	}

	void OnCollisionEnter(Collision collision) {
		Crash(collision.relativeVelocity.magnitude);
	}

	public void Crash(float impactSpeed) {
		// Damage is impact speed × DamagePerSpeed, so 10 m/s × 1 costs 10 health.
		if (GameData.instance.curPlayer != this || !GameData.instance.GameStarted || impactSpeed < MinImpactSpeed || GameData.instance.Health < 0f)
			return;
		GameManager.instance.GetDamage(impactSpeed * DamagePerSpeed);
	}

	public void SetFrontLights(bool state) {
		SetActive(FrontLights, state);
		if (Flares != null)
			Flares.SetActive(state);
	}

	public void SetIndicatorLeft(bool state) {
		indicatorLeft = state;
	}

	public void SetIndicatorRight(bool state) {
		indicatorRight = state;
	}

	public void SetBrakeLights(bool state) {
		SetActive(BrakeLights, state);
	}

	public void SwitchCamera(int index) {
		// Cameras follow CameraTarget when it is set, and otherwise the truck itself.
		GameManager.instance.SetCamera(index, CameraTarget != null ? CameraTarget : transform);
	}

	public void PlayHorn() {
		// A CarHorn of 0 or above picks a horn from Database by index, and a negative value uses
		// this truck's own Horn clip.
		AudioClip clip = myStats.CarHorn >= 0 ? Database.instance.GetHorn(myStats.CarHorn) : myStats.Horn;
		if (clip != null)
			GetComponent<AudioSource>().PlayOneShot(clip);
	}

	public void HookTrailer(Trailer trailer) {
		// A second hook while a trailer is attached is ignored.
		if (trailer == null || hookedTrailer != null)
			return;
		hookedTrailer = trailer;
		// Parenting makes the trailer move with the truck.
		trailer.transform.parent = transform;
		GameManager.instance.TrailerParkingSpot.SetActive(false);
		GameData.instance.UpdateTrailer(trailer);
		GameManager.instance.SetHookedTrailer();
		// In the tutorial, the mission's drop-off and GPS steps are skipped.
		if (GameData.instance.IsTutorial) {
			TutorialManager.instance.HookTrailer();
			return;
		}
		MissionManager.Mission mission = GameData.instance.curMission;
		// The drop-off marker moves from the cargo site to the destination, and the GPS routes
		// from the cargo's block to the destination's.
		mission.cargoLocation.SetDropOff(false);
		mission.endLocation.SetDropOff(true);
		GameData.instance.UpdateGPSBlocks(mission.cargoLocation.myBlock, mission.endLocation.myBlock);
	}

	public void UnhookTrailer() {
		if (hookedTrailer == null)
			return;
		hookedTrailer.transform.parent = null;
		// The parking spot is moved to the trailer's spot and shown again only while the drive
		// runs and the mission is not completed.
		if (hookedTrailer.ParkingSpotLocation != null) {
			GameManager.instance.TrailerParkingSpot.transform.position = hookedTrailer.ParkingSpotLocation.position;
			GameManager.instance.TrailerParkingSpot.transform.rotation = hookedTrailer.ParkingSpotLocation.rotation;
			GameManager.instance.TrailerParkingSpot.SetActive(GameData.instance.GameStarted && !GameData.instance.curMission.Completed);
		}
		hookedTrailer = null;
		GameData.instance.UpdateTrailer(null);
	}

	/// <summary>
	/// Null entries in the list are skipped.
	/// </summary>
	static void SetActive(List<GameObject> objects, bool state) {
		foreach (GameObject go in objects)
			if (go != null)
				go.SetActive(state);
	}
}
