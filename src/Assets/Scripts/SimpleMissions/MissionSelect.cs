/*
 * Starts a mission when its button is clicked, passing the name that MissionCard set to the
 * scene's MissionSave.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace WelbeVel.SimpleMissions
{
    public class MissionSelect : MonoBehaviour
    {
        public MissionSave MissionSave;
        Button button;

        string missionName;
        
        void Awake()
        {
            button = GetComponent<Button>();

        }
        
        /// <summary>
        /// The listener is added on each enable and removed on each disable, so it never stacks;
        /// MissionSave is looked up in the scene again each time.
        /// </summary>
        void OnEnable()
        {
            if (button != null)
            {
                button.onClick.AddListener(StartMission);
            }
            MissionSave = FindObjectOfType<MissionSave>();
        }

        void OnDisable()
        {
            if (button != null)
            {
                button.onClick.RemoveListener(StartMission);
            }
        }
        
        public void StartMission()
        {
            // Fails loudly if no MissionSave was found in the scene when this was last enabled.
            if (MissionSave == null)
            {
                throw new NullReferenceException("MissionSave");
            }
            MissionSave.Load(missionName);
        }


        public void SetMissionName(string name)
        {
            missionName = name;
        }
    }
}
