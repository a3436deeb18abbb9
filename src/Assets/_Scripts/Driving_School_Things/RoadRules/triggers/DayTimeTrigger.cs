/*
 * Judges whether lights are on at night: Checking reports one result, then ignores further calls
 * until Update has counted past resetTime seconds. Callers feed the night and lights state through
 * the setters before checking.
 */
using UnityEngine;
using WelbeVel.RoadRules.Api;
using WelbeVel.RoadRules.Api.Triggers;
using WelbeVel.RoadRules.Impl.Rules;

namespace WelbeVel.RoadRules.Impl.Triggers {
	public class DayTimeTrigger : RoadRuleBase {
		public const int StartDarkHour = 18;
		public const int StartLightHour = 6;

		[SerializeField]
		private float resetTime = 5F;

		private bool isResetting;

		private bool isEnabled = true;

		private bool isNight;
		private bool isLightsOn;

		private int curHour;

		private float timer;

		public void SetIsNight(bool state) {
			isNight = state;
		}

		public void SetCurrentHour(int hour) {
			curHour = hour;
		}

		public void SetLightsOn(bool state) {
			isLightsOn = state;
		}


		/// <summary>
		/// Fails only at night with the lights off; in daytime it succeeds whatever the lights are.
		/// </summary>
		public void Checking () {
			if(!isEnabled) {
				return;
			}

			TaskResult taskResult = TaskResult.Failed;

			if(isNight && isLightsOn) {
				taskResult = TaskResult.Succes;
			}

			if(!isNight) {
				taskResult = TaskResult.Succes;
			}

			Response (taskResult);

			isEnabled = false;
			isResetting = true;
		}

		protected override void GetID () {
			this.id = RoadRuleDayTime.Name;
		}

		private void Update() {
			if(!isResetting) {
				return;
			}

			timer += Time.deltaTime;
			// With resetTime 5, the check reopens on the first frame where the summed deltaTime
			// exceeds 5 seconds.
			if(timer > resetTime) {
				isResetting = false;
				isEnabled = true;
				timer = 0;
			}
		}
	}
}
