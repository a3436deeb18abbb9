/*
 * Maps a score percentage to a letter grade in ten-point bands, for MissionScore.
 */
using WelbeVel.RoadRules.Api;

namespace WelbeVel.RoadRules.Impl {
	public class GradeFactory : IGradeFactory {
		private const float GradeA = 0.9f;
		private const float GradeB = 0.7f;
		private const float GradeC = 0.5f;
		private const float GradeD = 0.2f;

		/// <summary>
		/// 59.9 gives F, 60 gives D, 89.99 gives B and 100 gives A; values above 100 or NaN fall
		/// through to a default Grade.
		/// </summary>
		public virtual Grade GetGrade(float value) {
			if(value < 60F) {
				return new Grade('F');
			} else if(value >= 60F && value < 70F) {
				return new Grade('D');
			} else if(value >= 70F && value < 80F) {
				return new Grade('C');
			} else if(value >= 80F && value < 90F) {
				return new Grade('B');
			} else if(value >= 90F && value <= 100F) {
				return new Grade('A');
			}

			return new Grade();
		}
	}
}
