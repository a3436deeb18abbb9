/*
 * Finds the nearest road block by its pivot for this gas station, and opens the fuel shop through
 * the game manager.
 */
using UnityEngine;

public class GasStation : MonoBehaviour {
	public RoadBlock myBlock;
	
	public void OpenGasStation(){
		GameManager.instance.OpenFuelShop();
	}
	public void SetLocation(){
		RoadBlock closestBlock = null;
		
		foreach (RoadBlock block in FindObjectsOfType(typeof(RoadBlock)) as RoadBlock[]){
			if(closestBlock){
				// Squared distances are enough for comparing; on a tie the earlier block is kept.
				if((transform.position - block.Pivot.transform.position).sqrMagnitude >= (transform.position - closestBlock.Pivot.transform.position).sqrMagnitude){
					continue;
				}
			}
			closestBlock = block;
		}
		
		myBlock = closestBlock;
	}
}
