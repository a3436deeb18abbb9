using UnityEngine;

public class Batcher : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Runs once. Combined children can no longer be moved individually afterwards.
		StaticBatchingUtility.Combine(gameObject);
	}
	
}
