/*
 * Ties a location to its nearest road block and that block's nearest path node, shows or hides the
 * drop-off marker, and lists connected destinations. SetLocation must run before anything reads
 * myBlock or closestNode, and it registers this location on the block. DropOffCargo completes the
 * mission when a trailer is present, otherwise hooks one only for truck 0, and hides the marker
 * either way.
 */
using UnityEngine;
using System.Collections.Generic;

public class Location : MonoBehaviour {
	[System.Serializable]
	public class LocationConnection{
		public List<Location> Connections = new List<Location>();
	}
	public Transform PlayerStart;
	public Transform CargoSpawn;
	public GameObject DropOffPoint;
	public RoadBlock myBlock;
	/// <summary>
	/// Outer index is a range tier; GetPossibleLocations reads the first businessRange tiers.
	/// </summary>
	public List<LocationConnection> Connections = new List<LocationConnection>(3);
	public Node closestNode;
	
	void Start(){
		DropOffPoint.SetActive(false);
	}
	
	public void SetLocation(){
		RoadBlock closestBlock = null;
		
		foreach (RoadBlock block in FindObjectsOfType(typeof(RoadBlock)) as RoadBlock[]){
			if(closestBlock){
				if((transform.position - block.transform.position).sqrMagnitude >= (transform.position - closestBlock.transform.position).sqrMagnitude){
					continue;
				}
			}
			closestBlock = block;
		}
		
		myBlock = closestBlock;
		myBlock.myLocation = this;
		
		Node closestNode = null;
		
		foreach(Node node in myBlock.myNodeNetwork.Nodes){
			if(closestNode){
				if((transform.position - node.transform.position).sqrMagnitude >= (transform.position - closestNode.transform.position).sqrMagnitude){
					continue;
				}
			}
			closestNode = node;
		}
		
		this.closestNode = closestNode;
	}
	
	public void SetDropOff(bool state){
		if(state){
			DropOffPoint.SetActive(true);
		}else{
			DropOffPoint.SetActive(false);	
		}
	}
	
	public void DropOffCargo(){
        if(GameData.instance.curTrailer){
			Debug.Log("Parked");
            MissionManager.instance.CompleteMission();
		}else{
			if (Account.instance.CurrentTruck == 0)
            {
				Debug.Log("Hook Trailer");
                GameManager.instance.HookTrailer();
			}
		}
		DropOffPoint.SetActive(false);
	}
	
	public List<Location> GetPossibleLocations(int businessRange){
		List<Location> possibleLocs = new List<Location>();
		// businessRange 2 merges tiers 0 and 1, keeping duplicates; it must not exceed
		// Connections.Count.
		for(int i = 0; i < businessRange; i++){
			possibleLocs.AddRange(Connections[i].Connections);
		}
		return possibleLocs;
	}
}
