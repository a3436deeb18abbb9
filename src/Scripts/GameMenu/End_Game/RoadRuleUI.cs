using UnityEngine;
using UnityEngine.UI;
using WelbeVel.RoadRules.Api;

namespace WelbeVel.RoadRules.UI {
    // One row of the end screen: a road rule's name and its grade
    public class RoadRuleUI : MonoBehaviour {
        public Text NameLabel;
        public Text GradeLabel;

        public void SetRoadRule(IRoadRule rule, IMissionScore score) {
            NameLabel.text = rule.UIName;
            GradeLabel.text = score.Grade.Value.ToString();
        }
    }
}
