/*
 * Lights rule whose Name DayTimeTrigger uses as its id; scoring comes from RoadRule.
 */
using UnityEngine;
using WelbeVel.RoadRules.Api;

namespace WelbeVel.RoadRules.Impl.Rules {
	public class RoadRuleDayTime : RoadRule {
		public const string Name = "roadruledaytime";
		public const string UI_Name = "Lights";

		/// <summary>
		/// This is the constructor Activator.CreateInstance uses.
		/// </summary>
		public RoadRuleDayTime() : this(string.Empty) {
		}

		public RoadRuleDayTime(string id) {
			SetID (id, Name);
			SetUIName (UI_Name);
		}
	}
}
