/*
 * Pairs tags with prefabs in an inspector-editable list; it holds no logic.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropsGenerator : MonoBehaviour {
	[System.Serializable]
	public class Prop{
		public string Tag;
		public GameObject Prefab;
	}
		
    public List<Prop> Props = new List<Prop>();
}
