/*
 * One road rule: its ids, the results recorded for it, and its score.
 */
namespace WelbeVel.RoadRules.Api {
    public interface IRoadRule {
        string ID { get; }
        string UIName { get; }
        void AddSituation(TaskResult taskResult);
        Score GetScore();
        void SetScore(Score score);
    }
}
