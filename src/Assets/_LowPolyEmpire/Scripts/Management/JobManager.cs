/*
 * Keeps the list of job offers shown as UI slots and the list of running jobs, and moves a job
 * from the first list to the second when it starts. Offer slots are built from JobPrefab inside
 * jobContainer, and the container's width follows the slot count. StartJob removes the offer, tags
 * both trucker and job with a new id taken from jobCount, and spawns a JobEndPrefab object whose
 * JobFunctions runs the job. Save writes every running job to PlayerPrefs under an index suffix.
 * Load rebuilds those runners and relinks them to owned truckers by matching that id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class JobManager : MonoBehaviour 
{

	//static 
	public static JobManager instance;

	//publics
	public List<JobSlot> allJobs = new List<JobSlot>();
	/// <summary>
	/// Running jobs; the position in this list is the key suffix i that Save and Load use.
	/// </summary>
	public List<JobFunctions> jobExecutions = new List<JobFunctions>();
	//#### references ####
	public RectTransform jobContainer;
	public RectTransform MapContainer;
	//textures
	public Sprite ExecuteImage;
	public Sprite ExecuteActiveImage;
	//prefabs
	public GameObject JobPrefab;
	public GameObject JobEndPrefab;
	public float ExtraSpace;
	/// <summary>
	/// Last job id handed out, saved as "JobCount", so ids keep rising across sessions.
	/// </summary>
	public int jobCount;
	public Color selectedColor;

	void Awake()
		{
		Init();
		}

	public void Init()
	{
		//static
		if (instance != null)
			{
			return;
			}
		instance = this;
	}

	/// <summary>
	/// Creates a slot, grows the container, moves the slot to the front and returns freshly
	/// randomized JobData bound to that slot and trucker.
	/// </summary>
	public JobData AddJobSlot(TruckerData newTrucker)
		{
		JobSlot jobNew = CreateNewJob().GetComponent<JobSlot>();

		allJobs.Add(jobNew);
		resize();

		jobNew.transform.parent = jobContainer.transform;
		// CreateNewJob placed the slot last, so this moves the newest offer to the front of the
		// layout.
		jobNew.transform.SetAsFirstSibling();

		JobData tmpData = new JobData();
		tmpData.randomize(jobNew, newTrucker);
		return tmpData;
		}

	private GameObject CreateNewJob()
		{
		GameObject jobNew = Instantiate(JobPrefab,jobContainer.position, Quaternion.identity);
		jobNew.transform.parent = jobContainer.transform;
		// Assigning transform.parent keeps the world scale, so the local scale is reset to keep
		// the prefab's size inside the container.
		jobNew.transform.localScale = new Vector3(1, 1, 1);
		jobNew.transform.SetAsLastSibling();
		return jobNew;
		}

	private void resize()
		{
		// Width is slots times prefab width plus ExtraSpace, e.g. 3 slots of 200 with ExtraSpace
		// 50 give 650; height is kept.
		jobContainer.sizeDelta = new Vector2(allJobs.Count * JobPrefab.GetComponent<RectTransform>().sizeDelta.x + ExtraSpace, jobContainer.sizeDelta.y);
		}

	//INCREMENT INDEX OF JOB TO PREVENT BUGS WITH SAME ID
	public void StartJob(JobData myJob)
		{
		// Incremented before use, so starting from 0 the first job gets id 1 and no two started
		// jobs share an id.
		jobCount++;

		// The trucker comes from EmployeeManager's selected slot, not from myJob, so a slot must
		// be selected before this is called.
		TruckerSlot currentSlot = EmployeeManager.instance.currSelectedSlot;
		TruckerData truckerData = currentSlot.myData;
		// Removed from the list before resize so the new width counts one slot fewer; the popup is
		// a separate object and is destroyed on its own.
		allJobs.Remove(myJob.mySlot);
		Destroy(myJob.mySlot.popUp.gameObject);
		Destroy(myJob.mySlot.gameObject);
		resize();


		// The shared id links trucker and job; Load matches on it to reconnect them.
		truckerData.onJob = jobCount;
		myJob.onJob = jobCount;

		currentSlot.AssignJobRect.GetComponent<Button>().interactable = false;
		currentSlot.AssignTruckRect.gameObject.SetActive(false);

		//set Job-Indizes
		if (truckerData.truckIndex != -1)
			{
			EmployeeManager.instance.SetUnavailable(truckerData.truckIndex);
			}
		EmployeeManager.instance.toMyEmployees();

		// Parented under TruckerDatabase with worldPositionStays false; the EndJob coroutine is
		// started by name on that JobFunctions, so the name must match its method.
		GameObject tmpJobEnd = Instantiate(JobEndPrefab, transform.position, Quaternion.identity);
		tmpJobEnd.transform.SetParent(TruckerDatabase.instance.transform, false);
		jobExecutions.Add(tmpJobEnd.GetComponent<JobFunctions>());
		tmpJobEnd.GetComponent<JobFunctions>().truckerIndex = jobCount;
		tmpJobEnd.GetComponent<JobFunctions>().StartCoroutine("EndJob", myJob);
		
		//put time on job
		ShowTime();

		// Both managers save at once, so a restart finds the trucker state and the running job
		// together.
		EmployeeManager.instance.Save();
		Save();
		}

	public void ShowTime()
	{
		foreach (JobFunctions job in jobExecutions)
			{
			job.updateTime();
			}
	}

	//to refresh job List
	public void ShowTheseJobs(List<JobData> newJobList)
	{
		for (int i = 0; i < allJobs.Count; i++)
			{
			Destroy(allJobs[i].gameObject);
			}
		allJobs.Clear();
		for (int i = 0; i < newJobList.Count; i++)
			{
			JobSlot tmp = CreateNewJob().GetComponent<JobSlot>();
			allJobs.Add(tmp);
			tmp.SetValues(newJobList[i]);
			}
		jobContainer.sizeDelta = new Vector2(newJobList.Count * JobPrefab.GetComponent<RectTransform>().sizeDelta.x + ExtraSpace, jobContainer.sizeDelta.y);
	}

	//3 jobs per temporary trucker
	public IEnumerator GiveThreeJobs(TruckerData truckerData)
		{
		truckerData.mySlot.AssignJobRect.GetComponent<Button>().interactable = false;
		JobData j1 = AddJobSlot(truckerData);
		truckerData.myCustomJobs.Add(j1);
		JobData j2 = AddJobSlot(truckerData);
		truckerData.myCustomJobs.Add(j2);
		JobData j3 = AddJobSlot(truckerData);
		truckerData.myCustomJobs.Add(j3);
		//sets to null, if there is no possible route

		while (j1.myRoute == null || j2.myRoute == null || j3.myRoute == null)
			{
			// Yields one frame before checking the routes again.
			yield return 0;//wait until routes are calculated
			}
		truckerData.mySlot.AssignJobRect.GetComponent<Button>().interactable = true;
		yield return null;
		}

	public void Save()
	{
		Debug.Log("SAVE");
		Debug.Log(jobCount);
		PlayerPrefs.SetInt("JobCount", jobCount);
		// The count tells Load how many indexed entries to read; older keys with higher indexes
		// are ignored.
		PlayerPrefs.SetInt("ExecutionProgramCount", jobExecutions.Count);
		for (int i = 0; i < jobExecutions.Count; i++)
			{
			PlayerPrefs.SetInt("startDay" + i, jobExecutions[i].startDay);
			PlayerPrefs.SetInt("startTime" + i, jobExecutions[i].startTime);
			PlayerPrefs.SetInt("endDay" + i, jobExecutions[i].endDay);
			PlayerPrefs.SetInt("endTime" + i, jobExecutions[i].endTime);
			PlayerPrefs.SetInt("truckerID" + i, jobExecutions[i].truckerIndex);
			Debug.Log("Save Trucker Job Index: JobFunctions, Index: " + jobExecutions[i].truckerIndex);

			PlayerPrefs.SetString("Missionname" + i, jobExecutions[i].myJob.missionName);
			PlayerPrefs.SetFloat("myJobDistance" + i, jobExecutions[i].myJob.distanceAmount);
			PlayerPrefs.SetFloat("timeAmount" + i, jobExecutions[i].myJob.timeAmount);
			PlayerPrefs.SetInt("myJobendTimeAmount" + i, jobExecutions[i].myJob.timeEnd);
			PlayerPrefs.SetInt("jobDataID" + i, jobExecutions[i].myJob.onJob);
			PlayerPrefs.SetString("ALocname" + i, jobExecutions[i].myJob.AlocationName);
			PlayerPrefs.SetString("BLocname" + i, jobExecutions[i].myJob.BlocationName);
			PlayerPrefs.SetInt("myjobRewardXp" + i, jobExecutions[i].myJob.xpAmount);
			PlayerPrefs.SetInt("myjobRewardMoney" + i, jobExecutions[i].myJob.moneyAmount);
			// Locations are saved only as city indexes; Load resolves them through
			// CityDatabase.cityDataList.
			PlayerPrefs.SetInt("ACityLocIndex" + i, jobExecutions[i].myJob.locA.cityIndex);
			PlayerPrefs.SetInt("BCityLocIndex" + i, jobExecutions[i].myJob.locB.cityIndex);

			}
	}



	public void Load()
	{
		jobCount = PlayerPrefs.GetInt("JobCount", 0);
		int executionCount = PlayerPrefs.GetInt("ExecutionProgramCount", 0);


		// Every JobFunctions in the scene is destroyed before the saved ones are rebuilt.
		foreach (JobFunctions f in (JobFunctions[])GameObject.FindObjectsOfType(typeof(JobFunctions)))
			{
			Destroy(f.gameObject);
			}
		for (int i = 0; i < executionCount; i++)
			{

			GameObject jobEnd = Instantiate(JobEndPrefab, transform.position, Quaternion.identity);
			jobEnd.transform.SetParent(TruckerDatabase.instance.transform, false);
			JobFunctions tmpJobEnd = jobEnd.GetComponent<JobFunctions>();
			jobExecutions.Add(tmpJobEnd);
			tmpJobEnd.startDay = PlayerPrefs.GetInt("startDay" + i, 0);
			tmpJobEnd.startTime = PlayerPrefs.GetInt("startTime" + i, 0);
			tmpJobEnd.endDay = PlayerPrefs.GetInt("endDay" + i, 0);
			tmpJobEnd.endTime = PlayerPrefs.GetInt("endTime" + i, 0);
			tmpJobEnd.truckerIndex = PlayerPrefs.GetInt("truckerID" + i, 0);
			tmpJobEnd.myJob = new JobData();
			// First pass matches the saved truckerID, which is the id from StartJob; myTruckData
			// must be set here because the CurrentLocation check below dereferences it.
			foreach (TruckerSlot truckslot in EmployeeManager.instance.OwnedTruckers)
				{
				if (truckslot.myData != null)
				if (truckslot.myData.onJob == tmpJobEnd.truckerIndex)
					{

					//IMPORTANT!
					tmpJobEnd.myTruckData = truckslot.myData;
					tmpJobEnd.mySlot = truckslot;
					tmpJobEnd.myJob.myTrucker = truckslot.myData;
					
					Debug.Log(tmpJobEnd);
					Debug.Log(tmpJobEnd.myTruckData);
					Debug.Log(tmpJobEnd.myTruckData.myTruck);
					}

				}
			tmpJobEnd.myJob.missionName = PlayerPrefs.GetString("Missionname" + i, "deliver stuff to place");
			tmpJobEnd.myJob.distanceAmount = PlayerPrefs.GetFloat("myJobDistance" + i, 0f);
			tmpJobEnd.myJob.timeAmount = PlayerPrefs.GetFloat("timeAmount" + i, 0);
			tmpJobEnd.myJob.timeEnd = PlayerPrefs.GetInt("myJobendTimeAmount" + i, 0);
			tmpJobEnd.myJob.onJob = PlayerPrefs.GetInt("jobDataID" + i, 0);
			tmpJobEnd.myJob.AlocationName = PlayerPrefs.GetString("ALocname" + i, "location A");
			tmpJobEnd.myJob.BlocationName = PlayerPrefs.GetString("BLocname" + i, "location B");
			tmpJobEnd.myJob.xpAmount = PlayerPrefs.GetInt("myjobRewardXp" + i, 0);
			tmpJobEnd.myJob.moneyAmount = PlayerPrefs.GetInt("myjobRewardMoney" + i, 0);
			int loadingLocA = PlayerPrefs.GetInt("ACityLocIndex" + i, 0);
			int loadingLocB = PlayerPrefs.GetInt("BCityLocIndex" + i, 0);

			tmpJobEnd.myJob.locA = CityDatabase.instance.cityDataList[loadingLocA];
			tmpJobEnd.myJob.locB = CityDatabase.instance.cityDataList[loadingLocB];

			// A trucker with no current location is treated as starting from location A of its
			// job.
			if (tmpJobEnd.myTruckData.CurrentLocation == null)
				{
				tmpJobEnd.myTruckData.CurrentLocation = tmpJobEnd.myJob.locA;
				}

			// Second pass matches on jobDataID, the same id, and also locks that trucker's assign
			// controls as StartJob does.
			foreach (TruckerSlot truckslot in EmployeeManager.instance.OwnedTruckers)
				{
				if (truckslot.myData == null)
					{
					continue;
					}
				Debug.Log(truckslot.myData.onJob);
				Debug.Log(tmpJobEnd.myJob.onJob);
				if (truckslot.myData.onJob == tmpJobEnd.myJob.onJob)
					{

					tmpJobEnd.myTruckData = truckslot.myData;
					tmpJobEnd.mySlot = truckslot;
					truckslot.AssignTruckRect.gameObject.SetActive(false);
					truckslot.AssignJobRect.GetComponent<Button>().interactable = false;
					}
				}

			//####################
			//######	Route   #### SEARCH IN ROUTE
			//####################
			for (int j = 0; j < tmpJobEnd.myTruckData.CurrentLocation.routes.Count; j++)
				{
				if (tmpJobEnd.myTruckData.CurrentLocation.routes[j].endNode == tmpJobEnd.myJob.locB.myNode)
					{
					tmpJobEnd.myJob.myRoute = tmpJobEnd.myTruckData.CurrentLocation.routes[j];
					}
				}
			// Without a route no avatar is set, but GetChecked still runs.
			if (tmpJobEnd.myJob.myRoute == null)
				{
				Debug.LogError("no route");
				}
			else
				{
				Debug.Log("Set Avatar");
				tmpJobEnd.SetAvatar();
				}
			tmpJobEnd.GetChecked();

			}
		EmployeeManager.instance.CheckEmployees();
		
	}

}
