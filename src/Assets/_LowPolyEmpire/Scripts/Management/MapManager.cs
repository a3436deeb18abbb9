/*
 * Holds the map window's MapType and acts on it. In work-progress mode a coroutine calls
 * ShowJobProgress on every running job in JobManager every two seconds until the window is
 * deactivated. DeSelectTruck turns off progress highlighting on all running jobs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapManager : MonoBehaviour
	{
	public static MapManager instance;
	public CityInspector mapInspector;
	public StandardWindow myWindow;
	public MapType myMap;


	void Awake()
		{
		Init();
		}

	void Init()
		{
		//static
		if (instance != null)
			{
			return;
			}
		instance = this;
		}

	public void FindType()
		{
		if (EmpireManager.instance.HeadquarterLocation == null)
			{
			myMap = MapType.SelectBase;
			}

		//preliminary 
		myMap = MapType.WorkProgress;

		MapContent();
		}
	private void MapContent()
		{
		switch (myMap)
			{
			case MapType.BaseMap:
				//none active
				break;
			case MapType.SelectBase:
				mapInspector.PlaceEmpireBtn.gameObject.SetActive(true);
				break;
			case MapType.WorldMap:
				//none active
				break;
			case MapType.WorkProgress:
				// Started by name, so the string must match the coroutine's method name.
				StartCoroutine("ShowWorkprogress");
				break;
			}
		}

	public void DeSelectTruck()
		{
		foreach (JobFunctions job in JobManager.instance.jobExecutions)
			{
			job.HighlightProgress(false);
			}
		}

	public IEnumerator ShowWorkprogress()
		{
		// The window state is checked only once per cycle, so one more refresh may run up to two
		// seconds after it closes.
		while (myWindow.gameObject.activeSelf)
			{
			if (Application.isEditor)
				{
				Debug.Log("updating Positions");
				}
			foreach (JobFunctions job in JobManager.instance.jobExecutions)
				{
				job.ShowJobProgress();
				}
			yield return new WaitForSeconds(2);
			}
		yield return null;
		}

	}
