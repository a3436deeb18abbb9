/*
 * Base for rule components that react to physical collisions with objects tagged ResponseOnTag,
 * default Player, during one chosen collision phase.
 */
using UnityEngine;

namespace WelbeVel.RoadRules.Api.Triggers {
	[RequireComponent(typeof(BoxCollider))]
	public abstract class RoadRuleBaseCollision : RoadRuleBase {
		public TriggerResponse TriggerResponse;
		public string ResponseOnTag = "Player";

		protected BoxCollider boxCollider;

		protected override void Awake() {
			base.Awake ();

			boxCollider = GetComponent<BoxCollider> ();
			// Keeping the collider solid makes Unity send OnCollision messages instead of
			// OnTrigger ones.
			boxCollider.isTrigger = false;
		}

		/// <summary>
		/// Each handler returns early unless TriggerResponse names its own phase and the other
		/// object's tag matches ResponseOnTag.
		/// </summary>
		protected virtual void OnCollisionEnter(Collision collision) {
			if(TriggerResponse != TriggerResponse.Enter) {
				return;
			}

			if(!collision.gameObject.tag.Equals(ResponseOnTag)) {
				return;
			}
		}

		protected virtual void OnCollisionStay(Collision collision) {
			if(TriggerResponse != TriggerResponse.Stay) {
				return;
			}
			if(!collision.gameObject.tag.Equals(ResponseOnTag)) {
				return;
			}
		}

		protected virtual void OnCollisionExit(Collision collision) {
			if(TriggerResponse != TriggerResponse.Exit) {
				return;
			}
			if(!collision.gameObject.tag.Equals(ResponseOnTag)) {
				return;
			}
		}
	}
}
