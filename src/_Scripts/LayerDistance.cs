/*
 * Sets this camera to cull one named layer beyond Objects distance.
 */
using UnityEngine;

public class LayerDistance : MonoBehaviour {
	public string Layer;
	public float Objects = 30f;
	// Use this for initialization
	void Start () {
		Camera cam = GetComponent<Camera>();
 
		// Other layers stay 0, using the far plane.
		float[] distances = new float [32];
		distances[LayerMask.NameToLayer(Layer)] = Objects;
		cam.layerCullDistances = distances;
	}
}
