/*
 * Supplies grade sprites by index; GradeImages must follow the order of the Grades enum, because
 * MissionCard indexes it with enum values.
 */
using UnityEngine;
using System;

namespace WelbeVel.SimpleMissions
{
    [Serializable]
    public class MissionImages : MonoBehaviour
    {
        [SerializeField]
        public Sprite[] GradeImages;

        public Sprite GetGradeImage(int grade)
        {
            return GradeImages[grade];
        }
    }
}
