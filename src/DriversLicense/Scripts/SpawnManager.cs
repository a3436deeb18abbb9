using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calling instantiate with a prefab can be really costly. Therefor a spawn manager is used to reuse previous spawned prefabs and limit instatiates even further.
/// </summary>
public class SpawnManager : MonoBehaviour
{
    public static SpawnManager instance;    // Singleton instance
    public GameObject ChristmasTrailer; // Contains a reference to the chistmas trailer prefab
	public List<TrafficCar> NPCs = new List<TrafficCar>();  // Contains a list of all the traffic cars and its pool

	[System.Serializable]
	public class TrafficCar
	{
		public GameObject Car;  // Contains a reference to the trafficcar prefab
		public List<GameObject> Pool = new List<GameObject>();  // Contains a pool of previously spawned trafficvars
	}

    /// <summary>
    /// Sets the singleton instance
    /// </summary>
    private void OnEnable()
    {
        if (instance != null) return;

        instance = this;
    }

    /// <summary>
    /// This function spawns the christmastruck
    /// </summary>
    /// <returns></returns>
    public GameObject SpawnChristmasTruck() {
        // Not pooled: every call creates a new instance.
        GameObject truck = Instantiate(ChristmasTrailer, Vector3.zero, Quaternion.identity);   // Spawn the trailer prefab normally, but at a different position
        return truck;   // Return spawned truck
    }

    /// <summary>
    /// This function spawns the mission trailer
    /// </summary>
    /// <returns></returns>
    public GameObject SpawnTrailer()
    {
        GameObject trailer = Instantiate(GameData.instance.curMission.curTrailer,Vector3.zero,Quaternion.identity);   // Spawn the trailer prefab normally, but at a different position
        return trailer; // Return spawned truck
    }

	/// <summary>
    /// This function spawns an NPC vehicle and returns it
    /// </summary>
	/// <returns></returns>
	public GameObject SpawnNPC()
	{
		// NPCs must be non-empty, or indexing the pool fails.
		int carIndex = Random.Range(0,NPCs.Count);  // Decide which car
		GameObject go = null;   // Contains the trafficcar
		foreach (GameObject obj in NPCs[carIndex].Pool)     // This loop looks for spawned cars which are not used anymore
		{
			// A pooled car counts as free when it is inactive. It is returned still inactive, so
			// the caller has to activate it.
			if(!obj.activeSelf)     // This determines wether the trafficcar is used
			{
				go = obj;   // Unused car found
				return go;
			}	
		}
		if(!go)     // No unused cars found
		{
			go = Instantiate(NPCs[carIndex].Car,Vector3.zero,Quaternion.identity);   // Spawn the car
            // Parenting new cars under the spawn manager keeps them together in the hierarchy.
            go.transform.parent = transform;    // Set its parent to be the spawnmanager
		}
		return go;  // Return spawned car
	}

    /// <summary>
    /// This function destroys NPC cars after being in the game for too long. It saves some computational power.
    /// </summary>
    /// <param name="carToDelete"></param>
    public void DespawnNPC(GameObject carToDelete)
    {
        // Unity's null check also catches objects that are already destroyed, so a second despawn
        // is ignored.
        if (carToDelete != null)
        {
            Destroy(carToDelete);  // Destroy the no longer used car
        }
    }
}
