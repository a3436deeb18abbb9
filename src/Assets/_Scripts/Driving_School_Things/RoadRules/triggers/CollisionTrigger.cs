/*
 * Reports a collision failure when an Enter collision touches an object tagged ResponseOnTag.
 * Further collisions are ignored until resetTimer seconds, counted in Update, have passed.
 */
using UnityEngine;
using WelbeVel.RoadRules.Api;
using WelbeVel.RoadRules.Api.Triggers;
using WelbeVel.RoadRules.Impl.Rules;

namespace WelbeVel.RoadRules.Impl.Triggers {
	public class CollisionTrigger : RoadRuleBaseCollision {

		[SerializeField]
		private float resetTimer = 2F;

		private bool isChecking;
		private bool resetCheck;
		private float timer;

		protected override void GetID () {
			this.id = RoadRuleCollision.Name;

		}

		protected override void OnCollisionEnter(Collision collision) {
			base.OnCollisionEnter (collision);
			// The base handler always runs first; this check only proceeds for Enter-configured
			// triggers and a matching tag.
			if(TriggerResponse != TriggerResponse.Enter || !collision.gameObject.tag.Equals(ResponseOnTag)) {
				return;
			}

			Checking ();
		}

		private void Start() {
			isChecking = true;
		}

		private void Checking() {
			if(!isChecking) {
				return;
			}

			// Checking is disabled before reporting, so repeated contacts during the cooldown
			// produce no further failures.
			isChecking = false;
			Response (TaskResult.Failed);
			resetCheck = true;
		}

		private void Update() {
			if(!resetCheck) {
				return;
			}

			timer += Time.deltaTime;
			if(timer > resetTimer) {
				resetCheck = false;
				isChecking = true;
				timer = 0;
			}
		}
	}
}
