/*
 * Keeps a list of Location objects reachable through a static instance, and calls SetLocation on
 * each in list order.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocationManager : MonoBehaviour {
	public static LocationManager instance;
	public List<Location> Locations = new List<Location>();

	void Awake () {
		// A later copy leaves the first one as instance and stays alive.
		if (instance != null) return;
		instance = this;
	}

	public void SetLocations(){
		foreach (Location l in Locations){
			l.SetLocation();
		}
	}
}
