/*
 * A single grade letter, as IGradeFactory returns it for a score.
 */
namespace WelbeVel.RoadRules.Api {
    public struct Grade {
        public char Value { get; private set; }

        public Grade(char value) {
            Value = value;
        }
    }
}
