/*
 * Serializable pair of a rule ID and its score stored as text.
 */
using System;

namespace WelbeVel.RoadRules.Impl {
	[Serializable]
	public class RoadRuleSaveData {
		public string ID;
		public string Score;
	}
}
