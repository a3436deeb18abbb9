/*
 * Holds a route between two nodes, its road list and the summed road length.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Route
{
    public MapNode lastNode;
    public MapNode endNode;
    public float totalLength = 0;
    public List<MapConnection> routeRoad = new List<MapConnection>();
    public List<MapNode> routeNode = new List<MapNode>();

    public Route(MapNode _lastNode, MapNode _endNode)
    {
        lastNode = _lastNode;
        endNode = _endNode;
        // routeRoad is still empty here, so this gives 0 until TotalDistance is called again after
        // roads are added.
        totalLength = TotalDistance();
    }

    public float TotalDistance()
    {
        float total = 0;
        foreach (var road in routeRoad)
        {
            total += road.Length;
        }
        // Also refreshes the cached totalLength.
        totalLength = total;
        return total;
    }
}
