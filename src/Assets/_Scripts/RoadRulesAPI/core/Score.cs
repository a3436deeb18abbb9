using System;

namespace WelbeVel.RoadRules.Api {
    [Serializable]
    public struct Score {
        public float Minimum;
        public float Maximum;
        public float Value;

        public Score(float minimum, float maximum, float value) {
            Minimum = minimum;
            Maximum = maximum;
            Value = value;
        }

        // Share of the range reached, 0-1 (0 while the range is empty)
        public float ScoreValue {
            get { return Maximum - Minimum <= 0 ? 0f : Math.Min(1f, Math.Max(0f, (Value - Minimum) / (Maximum - Minimum))); }
        }

        // Whole percent 0-100, as GradeFactory's bands read it
        public float Percentage {
            get { return (float)Math.Round(ScoreValue * 100f, MidpointRounding.AwayFromZero); }
        }
    }
}
