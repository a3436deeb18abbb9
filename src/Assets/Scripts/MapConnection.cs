/*
 * Data only: a road's length and the map nodes it touches.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapConnection : MonoBehaviour
{
    public float Length;
    public List<MapNode> nodes = new List<MapNode>();
}
