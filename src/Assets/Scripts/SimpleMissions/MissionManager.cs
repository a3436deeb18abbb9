/*
 * Loads a mission prefab named by Name from the MissionDatabase resource, spawns it, and reports
 * completion when its end point fires. LoadCurrentMission sets Name, and then StartMission fetches
 * the database, instantiates the prefab at the world origin, keeps its Missions component,
 * subscribes onTrigger to the end point and raises OnLoaded. When the end point fires, onTrigger
 * saves completion through GameData's MissionSave, raises OnCompleted, unsubscribes and shows the
 * GameOverScreen.
 */
using System;
using UnityEngine;
using WelbeVel.RoadRules.Services;

namespace WelbeVel.SimpleMissions
{
    [Serializable]
    public class MissionManager : MonoBehaviour
    {
        public MissionDatabase Database;
        public Missions currentMission;
        
        GameObject currentPrefab;

        public event Action OnLoaded;
        public event Action<string,bool> OnCompleted;

        
        GameObject GetPrefab(string name)
        {
            if (Database == null)
            {
                throw new NullReferenceException("database");
            }
            return Database.GetPrefabByName(name);
        }

        public string Name;
        public void StartMission()
        {
            // The database is reloaded from Resources on every start, replacing any value assigned
            // in the Inspector.
            Database = (MissionDatabase)Resources.Load("MissionDatabase");
            Debug.Log("Name: " + this.Name);
            currentPrefab = GetPrefab(this.Name);
            if (currentPrefab == null)
            {
                throw new NullReferenceException("currentPrefab");
            }
            Debug.Log("Loaded");
            GameObject go =  Instantiate(currentPrefab, Vector3.zero, currentPrefab.transform.rotation);
            go.SetActive(true);
            currentMission = go.GetComponent<Missions>();
            currentMission.Name = Name;
            // onTrigger removes this subscription, so each started mission runs the completion
            // handler once.
            currentMission.GetEndPoint.OnTrigger += onTrigger;
            onLoaded();
        }

        public void LoadCurrentMission(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            this.Name = name;
        }


        public Missions CurrentMission
        {
            get { return currentMission; }
        }

        public Transform GetStartPoint
        {
            get { return currentMission.GetStartPoint; }
        }
        
        void onTrigger()
        {
            Debug.Log("OnTrigger");
            // Saving and the OnCompleted call both sit inside this check. With no subscribers, the
            // mission is not saved, but the game over screen still shows.
            if (OnCompleted != null)
            {
                // Falls back to an empty name when no mission component was stored.
                string missionName = string.Empty;

                if (currentMission != null)
                {
                    missionName = currentMission.Name;
                }
                MissionSaveData completedData = new MissionSaveData();
                missionData(missionName, true, completedData);
                GameData.instance.MissionSave.Save(missionName, true);
                OnCompleted(completedData.LevelName, completedData.Completed);
                
            }
            currentMission.GetEndPoint.OnTrigger -= onTrigger;
            FindObjectOfType<GameOverScreen>().Show();
        }

        void missionData(string name, bool completed, MissionSaveData MissionData)
        {
            MissionData.LevelName = name;
            MissionData.Completed = completed;
        }
        void onLoaded()
        {
            if (OnLoaded != null)
            {
                OnLoaded();
            }
        }

       
        
        
        
    }
}
