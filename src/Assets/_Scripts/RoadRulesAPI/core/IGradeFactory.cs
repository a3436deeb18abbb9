/*
 * Turns a numeric score value into a Grade letter.
 */
namespace WelbeVel.RoadRules.Api {
    public interface IGradeFactory {
        Grade GetGrade(float value);
    }
}
