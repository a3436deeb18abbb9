/*
 * Weights a road rule's score by the value WeightCalculator holds for that rule, then grades the
 * result.
 */
using UnityEngine;
using WelbeVel.RoadRules.Api;
using WelbeVel.RoadRules.Impl;
using WelbeVel.Weights;

public class RoadRuleWeightCalculator : MonoBehaviour {
    public WeightCalculator Calculator;

    private readonly GradeFactory gradeFactory = new GradeFactory();

    private void Awake() {
        // Falls back to a WeightCalculator on the same object.
        if (Calculator == null) {
            Calculator = GetComponent<WeightCalculator>();
        }
    }

    // The rule's score with its reached part scaled by the rule's weight
    public IMissionScore GetWeightedMissionScore(string ruleID, Score score) {
        float weight = Calculator.GetWeightValue(ruleID);
        // Min 0, max 10, value 8 and weight 0.5 give a value of 4, which is 40%, while a weight of
        // 1 keeps the score unchanged.
        Score weighted = new Score(score.Minimum, score.Maximum, score.Minimum + (score.Value - score.Minimum) * weight);

        return new MissionScore(weighted, gradeFactory);
    }
}
