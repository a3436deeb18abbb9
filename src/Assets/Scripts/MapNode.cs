/*
 * Data only: a node's image, its neighbouring nodes and the roads that lead to them.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapNode : MonoBehaviour
{
    public RectTransform theImage;
    public List<MapNode> connections = new List<MapNode>();
    public List<MapConnection> roads = new List<MapConnection>();
}
