/*
 * Reports to the seat belt rule at takeoff whether the belt was fastened, as set earlier through
 * SetSeatBeltOn.
 */
using UnityEngine;
using WelbeVel.RoadRules.Api;
using WelbeVel.RoadRules.Api.Triggers;
using WelbeVel.RoadRules.Impl.Rules;

namespace WelbeVel.RoadRules.Impl.Triggers {
	public class SeatBeltTrigger : RoadRuleBase {
		private bool isSeatBeltOn;

		public void SetSeatBeltOn(bool state) {
			isSeatBeltOn = state;
		}

		/// <summary>
		/// Nothing here limits this to one report per drive.
		/// </summary>
		public void OnTakeoff() {
			TaskResult taskResult = TaskResult.Failed;

			if(isSeatBeltOn) {
				taskResult = TaskResult.Succes;
			}

			Response (taskResult);
		}

		protected override void GetID () {
			this.id = RoadRuleSeatBelt.Name;
		}
	}
}
