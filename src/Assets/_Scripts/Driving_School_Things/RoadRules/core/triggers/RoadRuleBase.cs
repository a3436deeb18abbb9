/*
 * Base for road rule triggers. Each subclass sets id in GetID during Awake, and Response reports
 * results under that id to RoadRuleMediator, dropping them when no mediator exists.
 */
using UnityEngine;
using WelbeVel.RoadRules.Impl;

namespace WelbeVel.RoadRules.Api {
    public abstract class RoadRuleBase : MonoBehaviour {
        protected string id;

        protected virtual void Awake() {
            GetID();
        }

        protected abstract void GetID();

        protected virtual void Response(TaskResult taskResult) {
            if (RoadRuleMediator.Instance != null) {
                RoadRuleMediator.Instance.OnResponse(taskResult, id);
            }
        }
    }
}
