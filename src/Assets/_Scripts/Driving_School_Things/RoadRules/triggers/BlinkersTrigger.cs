/*
 * Judges blinker use on a turn. SetBlinkers stores the blinker state, and SetCurrentDirection
 * stores the turn side and checks at once. Success is reported if that side's blinker is on;
 * otherwise failure is reported. After each report, checking pauses until resetTimer seconds pass
 * in Update, so a held turn gives one result per window instead of one per frame.
 */
using UnityEngine;
using WelbeVel.RoadRules.Api;
using WelbeVel.RoadRules.Api.Triggers;
using WelbeVel.RoadRules.Impl.Rules;

namespace WelbeVel.RoadRules.Impl.Triggers {
	public class BlinkersTrigger : RoadRuleBase {
		public const int NOT_TURNING = 0;
		public const int LEFT = -1;
		public const int RIGHT = 1;

		[SerializeField]
		private float resetTimer = 2F;

		private bool isChecking;
		private bool resetChecking;
		private float timer;

		private int curDirection;

		private bool isLeftBlinkerOn;
		private bool isRightBlinkerOn;

		protected override void Awake () {
			base.Awake ();

			isChecking = true;
			resetChecking = false;
		}

		public void SetCurrentDirection(int direction) {
			curDirection = direction;

			Checking ();
		}

		public void SetBlinkers(bool leftBlinkerOn, bool rightBlinkerOn) {
			isLeftBlinkerOn = leftBlinkerOn;
			isRightBlinkerOn = rightBlinkerOn;
		}

		protected override void GetID () {
			this.id = RoadRuleBlinkers.Name;
			Debug.Log ("ID : " + this.id);
		}

		private void Checking() {
			if(!isChecking){
				return;
			}

			// NOT_TURNING matches neither side, so no report is made.
			if(curDirection.Equals(LEFT)) {
				CheckLeft ();
			}

			if(curDirection.Equals(RIGHT)) {
				CheckRight ();
			}			
		}

		private void CheckLeft() {			
			TaskResult taskResult = TaskResult.Failed;
                
			if(isLeftBlinkerOn) {
				taskResult = TaskResult.Succes;
			}

			Response (taskResult);
			ToggleReset ();
		}

		private void CheckRight() {			
			TaskResult taskResult = TaskResult.Failed;

			if(isRightBlinkerOn) {
				taskResult = TaskResult.Succes;
			}

			Response (taskResult);
			ToggleReset ();
		}

		private void ToggleReset() {
			Debug.Log ("IsChecking: " + isChecking + " // resetChecking: " + resetChecking);
			// Both flags flip together and stay opposite: a report pauses checking and starts the
			// reset timer, and timer expiry reverses both.
			isChecking = !isChecking;
			resetChecking = !resetChecking;
			Debug.Log ("!= NA TOGGLE IsChecking: " + isChecking + " // resetChecking: " + resetChecking);
		}

		private void Update () {
			if(!resetChecking) {
				return;
			}

			timer += Time.deltaTime;
			// With resetTimer 2, the next check is possible once more than 2 s have passed after
			// the report.
			if(timer > resetTimer) {
				ToggleReset ();
				timer = 0;
			}
		}
	}
}
