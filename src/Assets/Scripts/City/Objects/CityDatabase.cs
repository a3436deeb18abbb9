/*
 * Holds a list of CityInfo entries behind a static instance that the first Awake sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class CityDatabase : MonoBehaviour
{
    public static CityDatabase instance;
    public List<CityInfo> cityDataList = new List<CityInfo>();

    void Awake()
    {
        if (instance)
            return;

        instance = this;
    }
}
