/*
 * Holds one city's name, index, map node, three tiers of connected cities and the routes that
 * leave it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CityInfo : MonoBehaviour
{
    public string cityName;
    public int cityIndex;
    public MapNode myNode;
    public CityInfo[] lvl1connections;
    public CityInfo[] lvl2connections;
    public CityInfo[] lvl3connections;
    public List<Route> routes = new List<Route>();
}
