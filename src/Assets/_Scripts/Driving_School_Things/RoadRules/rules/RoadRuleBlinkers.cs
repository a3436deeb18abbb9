/*
 * Blinkers rule with no logic of its own; results and scoring come from RoadRule.
 */
using UnityEngine;
using WelbeVel.RoadRules.Api;

namespace WelbeVel.RoadRules.Impl.Rules {
	public class RoadRuleBlinkers : RoadRule {
		public const string Name = "roadruleblinkers";
		public const string UI_Name = "Blinkers";

		/// <summary>
		/// Activator.CreateInstance in RoadRulesFactory needs this constructor.
		/// </summary>
		public RoadRuleBlinkers() : this(string.Empty) {
		}

		public RoadRuleBlinkers(string id) {
			SetID (id, Name);
			SetUIName (UI_Name);
		}
	}
}
