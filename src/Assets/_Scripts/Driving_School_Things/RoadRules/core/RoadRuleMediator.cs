/*
 * Scene-wide mediator that forwards rule operations to the RoadRulesManager instance. Awake keeps
 * the first instance, and Start fetches the manager, starts a new mission and adds every possible
 * rule. Until Instantiation has run, most calls throw, while AddSituation silently drops results.
 * OnResponse takes results in and passes them through the overridable AddSituation to the manager.
 */
using System;
using UnityEngine;
using WelbeVel.RoadRules.Api;
using WelbeVel.RoadRules.Impl;

namespace WelbeVel.RoadRules.Impl {
	public class RoadRuleMediator : MonoBehaviour {
		// singleton
		private static RoadRuleMediator instance;

		public static RoadRuleMediator Instance {
			get { return instance; }
		}

		protected RoadRulesManager Manager;

		public bool IsInstantiated { get; private set; }
		public bool IsEnabled { get; private set; }

		public RoadRuleCollection Collection {
			// Manager is null before Instantiation, so reading Collection earlier throws a
			// NullReferenceException.
			get { return Manager.CurrentCollection; }
		}

		protected virtual void Awake() {
			// A later mediator destroys its whole GameObject, and the static instance keeps
			// pointing at the first one.
			if(instance != null) {
				Destroy (this.gameObject);
				return;
			}

			instance = this;
		}

		protected virtual void Start() {
			Instantiation ();
			AddRules ();
		}

		protected virtual void Instantiation() {
			Manager = RoadRulesManager.Instance;
			// A new mission is started before rules are added in Start, so AddRules fills the
			// fresh mission.
			Manager.NewMission ();

			IsInstantiated = true;
		}

		protected virtual void Update() {
			// IsEnabled changes only through SetIsEnabled and defaults to false.
			if(!IsInstantiated || !IsEnabled) {
				return;
			}
		}

		protected virtual void AddRules(RoadRule[] possibleRules = null) {
			// Adds every rule the manager lists as possible.
			foreach(IRoadRule rule in Manager.PossibleRoadRules) {
				AddRoadRule (rule);
			}
		}

		protected virtual void AddRoadRule(string description) {
			if(!IsInstantiated) {
				throw new Exception("Is not yet instantiated");
			}

			Manager.AddRoadRule (description);
		}

		protected virtual void AddRoadRule(IRoadRule rule) {
			if(!IsInstantiated) {
				throw new Exception("Is not yet instantiated");
			}

			Manager.AddRoadRule (rule);
		}

		protected virtual void RemoveRoadRule(IRoadRule rule) {
			if(!IsInstantiated) {
				throw new Exception("Is not yet instantiated");
			}

			Manager.RemoveRoadRule (rule);
		}

		protected virtual IRoadRule GetRoadRule(string description) {
			if(!IsInstantiated) {
				throw new Exception("Is not yet instantiated");
			}

			return Manager.GetRoadRule (description);
		}

		protected virtual void AddSituation(TaskResult taskResult, string roadRuleID) {
			// Unlike the other operations, AddSituation ignores results before Instantiation
			// instead of throwing.
			if(!IsInstantiated) {
				return;
			}

			Manager.AddSituation (taskResult, roadRuleID);
		}

		public virtual Score GetScore(string description) {
			if(!IsInstantiated) {
				throw new Exception("Is not yet instantiated");
			}

			return Manager.GetScore (description);

		}

		public virtual IMissionScore GetMissionScore(string description) {
			if(!IsInstantiated) {
				throw new Exception("Is not yet instantiated");
			}

			return Manager.GetMissionScore (description);
		}

		public virtual IMissionScore GetTotalMissionScore() {
			if(!IsInstantiated) {
				throw new Exception("Is not yet instantiated");
			}

			return Manager.GetTotalMissionScore ();
		}

		public virtual void OnResponse(string id) {
			// The single-argument form records a success.
			OnResponse (TaskResult.Succes, id);
		}

		public virtual void OnResponse(TaskResult taskResult, string id) {
			Debug.Log ("=================" + id  + " on Response : " + taskResult);

			AddSituation (taskResult, id);
		}

		public virtual void SetIsEnabled(bool state) {
			IsEnabled = state;
		}
	}
}
