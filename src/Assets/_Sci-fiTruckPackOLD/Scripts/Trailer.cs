using UnityEngine;

// A mission trailer: the cargo's health and where the truck parks to hook it; knocks on it hurt the drive once hooked.
public class Trailer : MonoBehaviour {
	public float Health = 100f;
	public Transform ParkingSpotLocation;

	void OnCollisionEnter(Collision collision) {
		if (GameData.instance.curTrailer == this && GameData.instance.curPlayer != null)
			GameData.instance.curPlayer.Crash(collision.relativeVelocity.magnitude);
	}
}
