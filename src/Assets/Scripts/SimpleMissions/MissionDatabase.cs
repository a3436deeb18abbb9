/*
 * Asset holding the regular and tutorial mission prefabs. It looks up missions by name in the
 * regular set and saves MissionSaveData as serialized strings in PlayerPrefs, one key per level.
 */
using UnityEngine;
using WelbeVel.RoadRules.Services;
using System;



namespace WelbeVel.SimpleMissions
{
    public class MissionDatabase : ScriptableObject
    {
        const string SaveKey = "MissionData";
        public GameObject[] RegularMissions;
        public GameObject[] TutorialMissions;
        SerializeService serializer = new SerializeService();

        /// <summary>
        /// Linear search over RegularMissions only; prefabs without a Missions component are
        /// skipped, and null is returned if no name matches.
        /// </summary>
        public GameObject GetPrefabByName(string name)
        {
            foreach (GameObject prefab in RegularMissions)
            {
                Missions missions = prefab.GetComponent<Missions>();
                if (missions != null && missions.Name.Equals(name))
                {
                    Debug.Log("equals");
                    return prefab;
                }
            }
            
            return null;
        }
        
        public Missions GetMissionByName(string name)
        {
            GameObject missionPrefab = GetPrefabByName(name);
            if (missionPrefab != null)
            {
                return missionPrefab.GetComponent<Missions>();
            }
            return null;
        }

        public void Save(MissionSaveData saveData)
        {

            if (saveData == null)
            {
                throw new ArgumentNullException("saveData");
            }

            string levelname = saveData.LevelName;
            
            if (levelname == null)
            {
                throw new ArgumentNullException("levelname");
            }
            
            // For a level named Level1 the key is Level1_MissionData, so each level's save is
            // stored under its own key.
            string key = GenerateKey(levelname);
            Debug.Log("Key: "+key + " / levelname: "+ levelname);

            string saveString = serializer.SerializeToString<MissionSaveData>(saveData);
            PlayerPrefs.SetString(key, saveString);
        }

        public MissionSaveData Load(string levelName)
        {
            if (levelName == string.Empty)
            {
                throw new ArgumentNullException("levelName");
            }

          

            MissionSaveData data = null;

            string key = GenerateKey(levelName);
            
            string loadString = PlayerPrefs.GetString(key);

            // PlayerPrefs returns an empty string for a missing key, and that case is reported as
            // an exception rather than as a null result.
            if (loadString == string.Empty)
            {
                throw new NullReferenceException("loadString - Maybe the mission with name : " +levelName + " is not saved yet");
            }

            data = serializer.DeserializeFromString<MissionSaveData>(loadString);
            return data;
        }

        /// <summary>
        /// Save and Load both build their keys here, so changing this format makes existing saves
        /// unreachable.
        /// </summary>
        string GenerateKey(string levelName)
        {
            return string.Format("{0}_{1}", levelName, SaveKey);
        }
    }
}
