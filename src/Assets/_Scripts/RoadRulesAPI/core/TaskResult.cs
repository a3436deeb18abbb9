/*
 * The outcome reported for one road rule situation, passed or failed.
 */
namespace WelbeVel.RoadRules.Api {
    public enum TaskResult { Succes, Failed }
}
