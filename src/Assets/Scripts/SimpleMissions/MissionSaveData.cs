/*
 * Per-level save record that MissionDatabase serializes to a string and stores in PlayerPrefs.
 */
using UnityEngine;
using System;

namespace WelbeVel.SimpleMissions
{
    [Serializable]
    public class MissionSaveData
    {
        public string LevelName;
        public bool Completed;
        public int Score;
        public bool Unlocked;
    }
}
