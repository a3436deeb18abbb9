/*
 * A named float value, marked [Serializable] so Unity serializes it.
 */
using System;

namespace WelbeVel.Weights {
    [Serializable]
    public class Weight {
        public string Name;
        public float Value;
    }
}
