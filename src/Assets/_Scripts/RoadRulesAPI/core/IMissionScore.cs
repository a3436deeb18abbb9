/*
 * Pairs a rule's Score with the Grade derived from it.
 */
namespace WelbeVel.RoadRules.Api {
    public interface IMissionScore {
        Score Score { get; }
        Grade Grade { get; }
    }
}
