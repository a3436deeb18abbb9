/*
 * Pairs a Score with a grade computed once at construction from its Percentage; a null factory
 * throws there.
 */
using WelbeVel.RoadRules.Api;

namespace WelbeVel.RoadRules.Impl {
	public class MissionScore : IMissionScore {
		private IGradeFactory gradeFactory;

		public MissionScore(Score score, IGradeFactory factory) {
			gradeFactory = factory;

			Score = score;
			Grade = gradeFactory.GetGrade (Score.Percentage);
		}

		public Score Score { get; private set; }
		public Grade Grade { get; private set; }
	}
}
