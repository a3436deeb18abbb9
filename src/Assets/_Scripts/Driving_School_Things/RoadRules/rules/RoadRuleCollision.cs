/*
 * Collision rule whose Name equals its lowercased class name, the key RoadRulesFactory stores it
 * under.
 */
using UnityEngine;
using WelbeVel.RoadRules.Api;

namespace WelbeVel.RoadRules.Impl.Rules {
	public class RoadRuleCollision : RoadRule {
		public const string Name = "roadrulecollision";
		public const string UI_Name = "No Collision";

		public RoadRuleCollision() : this(string.Empty) {
		}

		/// <summary>
		/// An empty id makes ID become Name.
		/// </summary>
		public RoadRuleCollision(string id) {
			SetID (id, Name);
			SetUIName (UI_Name);
		}
	}
}
