/*
 * SeatBelt rule, linked to SeatBeltTrigger through the shared Name constant; scoring comes from
 * RoadRule.
 */
using UnityEngine;
using WelbeVel.RoadRules.Api;

namespace WelbeVel.RoadRules.Impl.Rules {
	public class RoadRuleSeatBelt : RoadRule {
		public const string Name = "roadruleseatbelt";
		public const string UI_Name = "SeatBelt";

		public RoadRuleSeatBelt() : this(string.Empty) {
		}

		public RoadRuleSeatBelt(string id) {
			SetID (id, Name);
			SetUIName (UI_Name);
		}
	}
}
