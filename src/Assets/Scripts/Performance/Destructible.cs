/*
 * Holds DestrObject frozen at this transform on enable. A trigger entry by any other collider
 * drops it under physics and switches its light off, and after that SetLight refuses to turn the
 * light back on.
 */
using UnityEngine;

public class Destructible : MonoBehaviour {

	public Transform DestrObject;
	public Rigidbody rigidBody;
	public GameObject myLight;

	bool isDestroyed;

	void OnEnable() {
		ResetDestructibles ();
	}

	public void ResetDestructibles() {

		rigidBody.isKinematic = true;
		rigidBody.useGravity = false;
		isDestroyed = false;

		DestrObject.transform.position = transform.position;
		DestrObject.transform.localEulerAngles = new Vector3 (-90, 0, 0);
	}

	public void SetLight(bool state) {

		if (isDestroyed && state)
			return;

		if (myLight != null)
			myLight.SetActive (state);
	}

	public void Destroy() {

		rigidBody.isKinematic = false;
		rigidBody.useGravity = true;

		SetLight (false);

		isDestroyed = true;

	}
	void OnTriggerEnter(Collider other) {
		// Entries by DestrObject's own collider are ignored.
		if(other.transform == DestrObject)
			return;

		Destroy ();
 	}
}
