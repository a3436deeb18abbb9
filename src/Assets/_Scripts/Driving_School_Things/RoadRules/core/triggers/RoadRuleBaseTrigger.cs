/*
 * Base for rule components that react when an object tagged ResponseOnTag passes through a trigger
 * volume during one chosen phase.
 */
using UnityEngine;

namespace WelbeVel.RoadRules.Api.Triggers {
	[RequireComponent(typeof(BoxCollider))]
	public abstract class RoadRuleBaseTrigger : RoadRuleBase {
		public TriggerResponse TriggerResponse;
		public string ResponseOnTag = "Player";

		protected BoxCollider boxCollider;

		protected override void Awake() {
			base.Awake ();

			boxCollider = GetComponent<BoxCollider> ();
			// Marking the collider as a trigger makes Unity send OnTrigger messages and lets
			// objects pass through it.
			boxCollider.isTrigger = true;
		}

		/// <summary>
		/// Returns early unless TriggerResponse is Enter and the tag matches.
		/// </summary>
		protected virtual void OnTriggerEnter(Collider other) {
			if(TriggerResponse != TriggerResponse.Enter) {
				return;
			}

			if(!other.tag.Equals(ResponseOnTag)) {
				return;
			}
		}

		protected virtual void OnTriggerExit(Collider other) {
			if(TriggerResponse != TriggerResponse.Exit) {
				return;
			}
			if(!other.tag.Equals(ResponseOnTag)) {
				return;
			}
		}

		protected virtual void OnTriggerStay(Collider other) {
			if(TriggerResponse != TriggerResponse.Stay) {
				return;
			}
			if(!other.tag.Equals(ResponseOnTag)) {
				return;
			}
		}
	}
}
