using UnityEngine;

namespace WelbeVel.Weights{
	public class WeightCalculator : MonoBehaviour {
		public Weight[] Weights;
		public const float MIN = 0f;
		public const float MAX =	100f;
		[Range(0, 100f)] public float Scalar;
		
		public float GetWeightValue (string name) {
			float value = 0;
			// Every entry is scanned, so the last one with a matching name wins; if none match,
			// the result is 0.
			foreach (Weight w in Weights) {
				if (w.Name.Equals (name)) {
					value = w.Value;
				}
			}
			
			// Scalar works as a percentage of MAX: Scalar 50 and a weight value of 8 give 50 / 100
			// * 8 = 4.
			return Scalar / MAX * value;
		}
	}
}
