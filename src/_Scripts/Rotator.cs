/*
 * Spins objectToRotate about one Euler axis at speed degrees per second, skipping frames while
 * this object's renderer is off camera; each frame rebuilds the angles from the current
 * eulerAngles.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {
	public Transform objectToRotate;
	private bool isVisible = true;
	public float speed = 5f;
	public enum Axis { X,Y,Z };
	public Axis myAxis;
	
	void OnBecameVisible () {
		isVisible = true;
	}
	void OnBecameInvisible () {
		isVisible = false;
	}
	
	void Update () {
		if (!isVisible) return;
		float rx = objectToRotate.eulerAngles.x;
		float ry = objectToRotate.eulerAngles.y;
		float rz = objectToRotate.eulerAngles.z;
		
		switch(myAxis){
		case Axis.X:
			rx += speed * Time.deltaTime;
			break;
		case Axis.Y:
			ry += speed * Time.deltaTime;
			break;
		case Axis.Z:
			rz += speed * Time.deltaTime;
			break;
		}
		
		objectToRotate.eulerAngles = new Vector3(rx,ry,rz);
	}
}
