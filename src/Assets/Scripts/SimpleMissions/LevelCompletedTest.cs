/*
 * Listens for a mission manager's completion event, logs the level name and result, and passes
 * both to the global mission save.
 */
using UnityEngine;

namespace WelbeVel.SimpleMissions
{
    public class LevelCompletedTest : MonoBehaviour
    {
        public MissionManager manager;
        public MissionSelect manager2;

        /// <summary>
        /// Paired with OnDisable so the handler is attached only while this component is enabled.
        /// </summary>
        void OnEnable()
        {
            manager.OnCompleted += CompletedTheLevel;
        }

        void OnDisable()
        {
            manager.OnCompleted -= CompletedTheLevel;
        }

        void CompletedTheLevel(string LevelName, bool Completed)
        {
            Debug.Log("Level is Completed Name : " + LevelName + "/ Completed: " + Completed);
            GameData.instance.MissionSave.Save(LevelName, Completed);
        }
    }
}
