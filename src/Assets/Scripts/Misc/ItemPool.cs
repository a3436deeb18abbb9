/*
 * Reuses GameObjects: Get pops a returned object, or instantiates Prefab when the stack is empty,
 * and Set pushes an object back unchanged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeVel.Weights;
public class ItemPool {

	public GameObject Prefab;
	Stack<GameObject> pool = new Stack<GameObject> ();

	public GameObject Get ()
	{
		if (pool.Count > 0) {
			return pool.Pop();
		} else {
			return MonoBehaviour.Instantiate (Prefab); 
		}
	}

	public void Set(GameObject obj) {
		pool.Push (obj);
	}
}
