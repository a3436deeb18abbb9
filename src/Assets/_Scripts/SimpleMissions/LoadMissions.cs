/*
 * Prepares the mission selection menu on enable. On the first run it writes a default save with
 * false for every child mission card. It then loads each card's save and sets the card's unlocked
 * state. The FirstSave PlayerPrefs flag stops those default saves from being written again on
 * later runs.
 */
using UnityEngine;

namespace WelbeVel.SimpleMissions
{
    public class LoadMissions : MonoBehaviour
    {
        MissionCard[] MissionCards;
        public MissionSave MissionsSave;
        
        MissionDatabase MissionDatabase;

        void OnEnable()
        {
            MissionDatabase = (MissionDatabase)Resources.Load("MissionDatabase");
            MissionCards = GetComponentsInChildren<MissionCard>();
            SaveMissions();
            CheckIfUnlocked();
            
        }

        void Update()
        {
            
           
        }

        void SaveMissions()
        {
            
            foreach (MissionCard MissionCard in MissionCards)
            {
                // The flag is read for each card but only set after the loop, so every card gets
                // its default save on the first run.
                if (PlayerPrefs.GetInt("FirstSave") != 1)
                {
                    Debug.Log("Missionname: " + MissionCard.MissionName);
                    MissionsSave.Save(MissionCard.MissionName, false);
                }
            }
            PlayerPrefs.SetInt("FirstSave", 1);
            
        }


        [ContextMenu("SetNewMissionNames")]
        void SetNewMissionNames()
        {
            foreach (MissionCard MissionCard in MissionCards)
            {
                MissionsSave.Save(MissionCard.MissionName, false);
            }
            PlayerPrefs.SetInt("FirstSave", 1);
        }
        /// <summary>
        /// The card named Shopping in Amsterdam is always unlocked; every other card takes Unlocked
        /// from the data that MissionsSave.Load has just read into LoadData.
        /// </summary>
        void CheckIfUnlocked()
        {
            foreach(MissionCard MissionCard in MissionCards)
            {
                MissionsSave.Load(MissionCard.MissionName);
                if(MissionCard.MissionName == "Shopping in Amsterdam")
                {
                    MissionCard.SetUnlockedState(true);
                }
                
                if (MissionCard.MissionName != "Shopping in Amsterdam")
                {
                    bool unlocked = MissionsSave.LoadData.Unlocked;
                    MissionCard.SetUnlockedState(unlocked);
                }
            }
        }
    }
}
