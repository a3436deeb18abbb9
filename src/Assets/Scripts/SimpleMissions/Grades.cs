// Grade letters as GradeFactory makes them, in the order of MissionImages.GradeImages.
namespace WelbeVel.SimpleMissions
{
    public enum Grades
    {
        A,
        B,
        C,
        D,
        F
    }
}
