using System;
using UnityEngine;

public class MissionReward : MonoBehaviour {
    [Serializable]
    public class Reward {
        public string Name;
        public float Value;
    }

    // [0] XP, [1] money, each paid by the mission's percentage
    public Reward[] Rewards = new Reward[0];
}
