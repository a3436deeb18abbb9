using System;
using System.Reflection;
using System.Collections.Generic;
using WelbeVel.RoadRules.Api;

namespace WelbeVel.RoadRules.Impl {
	public sealed class RoadRulesFactory {
		private Dictionary<string, Type> roadRules;

		public RoadRulesFactory() {
			LoadRoadRules ();
		}

		public Dictionary<string, Type> RoadRules { get { return this.roadRules; } }

		/// <summary>
		/// Creates an instance of a road rule with a description
		/// </summary>
		/// <param name="description">road rule id</param>
		/// <returns>instance of requested road rule</returns>
		public RoadRule CreateInstance(string description) {
			Type type = GetTypeToCreate (description);

			if(type == null) {
				throw new NullReferenceException(description);
			}

			return Activator.CreateInstance(type) as RoadRule;
		}

		/// <summary>
		/// Gets the type of road rule to create
		/// </summary>
		/// <param name="ruleID">road rule id</param>
		/// <returns>the specific type</returns>
		private Type GetTypeToCreate(string ruleID) {
			foreach(KeyValuePair<string, Type> type in roadRules) {
				if(type.Key.Contains (ruleID)) {
					return roadRules [type.Key];
				}
			}

			return null;
		}

		/// <summary>
		/// Loads all the possible road rules
		/// </summary>
		private void LoadRoadRules() {
			roadRules = new Dictionary<string, Type>();
			Type[] types = Assembly.GetExecutingAssembly().GetTypes();

			// gather road rules
			foreach(Type type in types) {
				// check if the type is a road rule
				if(type.GetInterface (typeof(IRoadRule).ToString ()) != null && !type.IsAbstract) {
					// add type to roadrules
					roadRules.Add (type.Name.ToLower (), type);
				}
			}
		}
	}
}
