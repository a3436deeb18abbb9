/*
 * Holds a road block's references: its node network, pivot, props, connected blocks, GPS sprite,
 * gas stations, location and lights.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadBlock : MonoBehaviour {
	public Transform PropsParent;
	public NodeNetwork myNodeNetwork;
    public float NPCSpeed;
	public Transform Pivot;
	public List<GameObject> GeneratedProps = new List<GameObject>();
	public List<RoadBlock> RoadBlockConnections = new List<RoadBlock>();
	public Sprite GPSMap;
	public List<GasStation> myGasStations = new List<GasStation>();
	/// <summary>
	/// Set by Location.SetLocation when this is the nearest block.
	/// </summary>
	public Location myLocation;
	public List<GameObject> Lights = new List<GameObject>();
	public List<Destructible> DestructibleLights = new List<Destructible>();
	
	public void ResetDestructibles(){
	}
}
