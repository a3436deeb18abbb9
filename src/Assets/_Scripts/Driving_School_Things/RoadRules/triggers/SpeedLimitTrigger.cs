/*
 * Zone trigger that enforces a speed limit while a collider tagged ResponseOnTag is inside. On
 * entry it publishes the limit to GameData and starts a coroutine that polls curSpeed each frame.
 * curSpeed changes only through SetCurrentSpeed. A speed above the limit reports one failure and
 * starts a resetTimer cooldown, after which polling restarts; leaving the zone stops everything.
 */
using UnityEngine;
using System.Collections;
using WelbeVel.RoadRules.Api;
using WelbeVel.RoadRules.Api.Triggers;
using WelbeVel.RoadRules.Impl.Rules;

namespace WelbeVel.RoadRules.Impl.Triggers {
	public class SpeedLimitTrigger : RoadRuleBaseTrigger {
		[SerializeField]
		private float speedLimit;

		[SerializeField]
		private float resetTimer = 2F;

		private float curSpeed;

		private bool isChecking;
		private bool resetCheck;
		private float timer;
		private IEnumerator check;

		public void SetCurrentSpeed(float speed) {
			this.curSpeed = speed;
		}

		protected override void GetID () {
			this.id = RoadRuleSpeedLimit.Name;
		}

		protected void OnTriggerEnter(Collider other) {
			if(!other.tag.Equals(ResponseOnTag)) {
				return;
			}

			GameData.instance.SetCurrentSpeedLimit(speedLimit);

			isChecking = true;
			StartCoroutine (check = Check());
		}

		protected void OnTriggerExit(Collider other) {
			if(!other.tag.Equals(ResponseOnTag)) {
				return;
			}

			isChecking = false;
			resetCheck = false;
			timer = 0;
			// Clearing resetCheck and the timer keeps a pending cooldown from restarting polling
			// after the driver leaves.
			StopCoroutine (check);
		}

		private IEnumerator Check() {
			while(isChecking) {
				// The comparison is strict: with a limit of 50, a speed of exactly 50 passes.
				if(curSpeed > speedLimit) {
					isChecking = false;
					Response (TaskResult.Failed);
					resetCheck = true;
				}
				yield return null;
			}
		}

		private void Update () {
			if(!resetCheck) {
				return;
			}

			timer += Time.deltaTime;
			if(timer > resetTimer) {
				resetCheck = false;
				isChecking = true;
				timer = 0;
				StopCoroutine (check);
				// The earlier coroutine ended when isChecking went false, so a fresh one resumes
				// polling.
				StartCoroutine (check = Check());
			}
		}
	}
}
