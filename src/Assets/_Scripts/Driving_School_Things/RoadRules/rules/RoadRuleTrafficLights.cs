/*
 * Traffic light rule that only sets its ID and label; an empty id passed in leaves ID as Name.
 */
using UnityEngine;
using WelbeVel.RoadRules.Api;

namespace WelbeVel.RoadRules.Impl.Rules {
	public class RoadRuleTrafficLights : RoadRule {		
		public const string Name = "roadruletrafficlights";
		public const string UI_Name = "Traffic Light";

		public RoadRuleTrafficLights() : this(string.Empty) {
		}

		public RoadRuleTrafficLights(string id) {
			SetID (id, Name);
			SetUIName (UI_Name);
		}
	}
}
