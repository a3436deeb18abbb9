/*
 * Serializable wrapper for an array of saved road rule entries.
 */
using System;

namespace WelbeVel.RoadRules.Impl {
	[Serializable]
	public class CollectionSaveData {
		public RoadRuleSaveData[] RoadRules;
	}
}
