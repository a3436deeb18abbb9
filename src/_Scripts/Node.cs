/*
 * Stores a path node's links as three serialized lists of other nodes.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class Node : MonoBehaviour {
	/// <summary>
	/// Not serialized, so scenes never save it.
	/// </summary>
	[System.NonSerialized]
	public Node replacementNode; // used for runtime operations
	public List<Node> NodeConnections = new List<Node>();
	public List<Node> SwitchLaneNodes = new List<Node>();
	public List<Node> AStarNodes = new List<Node>();
}
