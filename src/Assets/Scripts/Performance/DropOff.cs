using UnityEngine;

public class DropOff : MonoBehaviour {

	public Location myLocation;
	public GasStation myGasStation;
	public int HelpersRequired = 2;
	int ParkingHelperCounter = 0;
	int maxHelpers = 2;
	bool inZone;

	void OnEnable() {
		inZone = false;
		ParkingHelperCounter = 0;
		maxHelpers = HelpersRequired;
	}
	void FixedUpdate () {
		//checking the right condition on certain scene setup.
		if (inZone) {
			// Acts once speed drops below 5. Clearing inZone limits this to a single action.
			if (GameData.instance.Speed < 5f) {
				if (myLocation) {
					myLocation.DropOffCargo ();
					inZone = false;
				} else if (myGasStation) {
					//GasStation apply
					myGasStation.OpenGasStation ();
					inZone = false;
				} else {
					GameManager.instance.HookTrailer ();
					inZone = false;
				}

			}

		} else if(ParkingHelperCounter == maxHelpers){
			inZone = true;
		}
		
		
	}

	void OnTriggerEnter() {
		// Counts helper triggers entered, clamped to 0..maxHelpers. With 2 required, a third enter
		// stays at 2.
		ParkingHelperCounter = Mathf.Clamp ((ParkingHelperCounter + 1), 0, maxHelpers);

		if (ParkingHelperCounter == maxHelpers) {
			//enter drop zone 
			inZone = true;
			//let player drop off the cargo
		}
	}

	void OnTriggerExit() {
		ParkingHelperCounter = Mathf.Clamp ((ParkingHelperCounter - 1), 0, maxHelpers);
		inZone = false;
		//don't allow to drop off cargo
	}
}
