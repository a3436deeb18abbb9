/*
 * Speed limit rule that only sets its ID and label; results and scoring come from RoadRule.
 */
using UnityEngine;
using WelbeVel.RoadRules.Api;

namespace WelbeVel.RoadRules.Impl.Rules {
	public class RoadRuleSpeedLimit : RoadRule {		
		public const string Name = "roadrulespeedlimit";
		public const string UI_Name = "Speed Limit";

		public RoadRuleSpeedLimit() : this(string.Empty) {
		}

		public RoadRuleSpeedLimit(string id) {
			SetID (id, Name);
			SetUIName (UI_Name);
		}
	}
}
