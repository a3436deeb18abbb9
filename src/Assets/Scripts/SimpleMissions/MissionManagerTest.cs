/*
 * Inspector context-menu helpers that write a fixed save record to a MissionDatabase and read one
 * back by name, logging the result.
 */
using UnityEngine;

public class MissionManagerTest : MonoBehaviour {
	public WelbeVel.SimpleMissions.MissionSaveData SaveData;
    public WelbeVel.SimpleMissions.MissionSaveData LoadData;
	public WelbeVel.SimpleMissions.MissionDatabase Database;


    [ContextMenu("Save")]
    public void Save()
    {
		WelbeVel.SimpleMissions.MissionSaveData thisData = new WelbeVel.SimpleMissions.MissionSaveData();
		thisData.Completed = false;
		thisData.LevelName = "Bus Line 1";
		thisData.Score = 20;

        Database.Save(thisData);
       
		Debug.Log("Saved: ");
    }
	
	[ContextMenu("Load")]
	public void Load(string test)
	{      
		LoadData = Database.Load(test);
		// A missing record prints placeholder completion and grade lines instead of the level
		// data.
		if (LoadData == null)
		{
			print("Is Completed : false");
			print("Grade : ");
			return;
		}
		Debug.Log (LoadData.LevelName);
        Debug.Log(LoadData.Score);
	}
}
