/*
 * Writes mission completion records to the MissionDatabase resource and, on completion, marks a
 * following regular mission as unlocked. Load reads a record by name and passes its level name to
 * MissionManager as the next mission to start.
 */
using UnityEngine;

namespace WelbeVel.SimpleMissions
{
    public class MissionSave : MonoBehaviour
    {
        public MissionSaveData SaveData;
        public MissionSaveData LoadData;
        public MissionSaveData MissionSaveData;

        public MissionDatabase Database;
        public MissionManager MissionManager;

        public void Save(string name, bool completed)
        {
            Database = (MissionDatabase)Resources.Load("MissionDatabase");
            MissionSaveData missionData = new MissionSaveData();
            missionData.Completed = completed;
            missionData.LevelName = name;
            // Completing a mission also flags its own record as unlocked before it is saved.
            if (completed)
            {
                SaveUnlocked(missionData.LevelName, new MissionSaveData { LevelName = name });
                missionData.Unlocked = true;
            }
            Database.Save(missionData);
            
            Debug.Log("Save: "+ missionData.LevelName + "Completed: " + missionData.Completed);
            
        }

        public void SaveUnlocked(string levelName, MissionSaveData saveData)
        {
            for (int i = 0; i < Database.RegularMissions.Length; i++)
            {
                if (Database.RegularMissions[i].name == levelName)
                {
                    // For the matching entry, the record of the next entry in RegularMissions is
                    // loaded and unlocked. When the passed name equals the entry at index 19, the
                    // passed record itself is unlocked and saved instead.
                    if (saveData.LevelName != Database.RegularMissions[19].name)
                    {
                        saveData = Database.Load(Database.RegularMissions[i + 1].name);
                    }
                        saveData.Unlocked = true;
                        Database.Save(saveData);
                }
            }
        }


        public void Load(string name)
        {

            LoadData = Database.Load(name);
            if (LoadData == null)
            {
                Debug.Log("LoadData name: " + LoadData.LevelName + " or  LoadData score: " + LoadData.Score + " is 0");
            }
            
            MissionManager.LoadCurrentMission(LoadData.LevelName);
        }
    }
}
