/*
 * The phases of a trigger contact: entering, staying in and leaving.
 */
namespace WelbeVel.RoadRules.Api {
    public enum TriggerResponse { Enter, Stay, Exit }
}
