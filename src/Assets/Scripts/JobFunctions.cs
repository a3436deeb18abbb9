/*
 * Runs one trucker's timed job in real time, using the device clock's day of year and seconds of
 * the day. EndJob records the start and finish, saves, and schedules preEndingCall. After a
 * reload, GetChecked either finishes the job at once or reschedules it through ContinueJob.
 * preEndingCall shows the result popup, and EndingCall applies the rewards, frees the trucker,
 * saves and destroys this object. ShowJobProgress moves the map avatar along the route's nodes in
 * proportion to the elapsed time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JobFunctions : MonoBehaviour
{
    /// <summary>
    /// Start and end are kept as a day of the year plus seconds since midnight (0 to 86399).
    /// </summary>
    public int startDay;
    public int startTime;
    public int endDay;
    public int endTime;

    private RectTransform MapContainer;
    public RectTransform myAvatar;
    public RectTransform popUp;
    public Text truckerName;
    public int truckerIndex;
    public Text xpBonus;
    public Text moneyBonus;

    public Text xpReward;
    public Text moneyReward;
    public GameObject lvlUp;

    public TruckerData myTruckData;
    public TruckerSlot mySlot;
    public JobData myJob;

    public IEnumerator EndJob(JobData newJob)
    {
        Debug.Log("THIS IS THE END");
        myJob = newJob;
        myTruckData = myJob.myTrucker;
        mySlot = myTruckData.mySlot;
        startDay = DateTime.Now.DayOfYear;
        startTime = DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second;
        // Carries any overflow past midnight into later days. For example, a start of 82800
        // (23:00) and a job of 7200 seconds give endDay one day later and endTime 3600.
        endDay = DateTime.Now.DayOfYear + Mathf.FloorToInt((myJob.timeAmount + startTime) / 86400);
        endTime = (startTime + (int)myJob.timeAmount) % 86400;
        myJob.timeEnd = endDay * 86400 + endTime;

        SetAvatar();
        JobManager.instance.Save();
        EmployeeManager.instance.Save();

        // Rebuilds the job length across days; in the example above, 3600 - 82800 + 86400 = 7200
        // seconds.
        float waitFor = endTime - (startTime) + ((endDay - startDay) * 86400);
        Debug.Log(waitFor);
        yield return 0;
        
        Invoke("preEndingCall", waitFor);
    }

    public IEnumerator ContinueJob()
    {
        // Seconds still left until the stored finish, counted across days.
        float total = ((endDay - DateTime.Now.DayOfYear) * 86400) + (endTime - (DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second));
        // Skips scheduling when a call is already pending, so one job never ends twice.
        if (!IsInvoking("preEndingCall"))
        Invoke("preEndingCall", total);

        yield return 0;
    }

    public void SetAvatar()
    {
        MapContainer = JobManager.instance.MapContainer;
        myAvatar.SetParent(MapContainer, false);
        ShowJobProgress();
    }

    public void GetChecked()
    {
        int nowTime = DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second;
        // The job ends if its end day is already past.
        if (DateTime.Now.DayOfYear - endDay > 0)
        {
            Debug.Log(Mathf.Abs(DateTime.Now.DayOfYear - endDay));
            preEndingCall();
        }
        else if (DateTime.Now.DayOfYear - endDay >= 0 && nowTime >= endTime)
        {
            preEndingCall();
        }
        else
        {
            StartCoroutine("ContinueJob");
        }
    }

    private void preEndingCall()
    {
        if (popUp)
            popUp.SetParent(UIManager.instance.PopupParent, false);
        popUp.anchoredPosition = UIManager.instance.PopupParent.anchoredPosition;
        popUp.gameObject.SetActive(true);
        if (GameData.instance.GameStarted)
        {
            // Pauses the game behind the popup while a drive is in progress; EndingCall sets the
            // time scale back to 1.
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }

        truckerName.text = myTruckData.humanName;

        moneyReward.text = myJob.moneyAmount.ToString();
        xpReward.text = myJob.xpAmount.ToString();
        // Counts how many thresholds of 700 * 1.2^n the trucker's XP plus the job's XP exceeds.
        // For example, a total of 900 passes 700 and 840 but not 1008, giving 2. The loop keeps
        // going only while thresholds are being passed.
        int lFinal = 0;
        for (int i = 0; i <= lFinal; i++)
        {
            if (myTruckData.myXP + myJob.xpAmount > (Mathf.Pow(1.2f, lFinal) * 700))
            {
                lFinal++;
            }
        }
        // The level-up marker is shown only when that count is above the trucker's current level.
        if (lFinal > myTruckData.myLevel)
        {
            lvlUp.SetActive(true);
        }
    }

    public void updateTime()
    {
        GetChecked();
        if (mySlot.gameObject.activeInHierarchy)
            mySlot.StartCoroutine("UpdateTimeLeft", myJob);
    }

    public void startVideo()
    {
        VideoAdHandler.instance.ShowAdvertisement(VideoReward);
    }

    public void VideoReward()
    {
        // Sets a 1.5 multiplier on the trucker and shows half of each reward as the bonus; for
        // example, 30 XP shows "+ 15".
        myTruckData.multiplier = 1.5f;
        xpBonus.text = "+ " + (int)(myJob.xpAmount * 0.5f);
        moneyBonus.text = "+ " + (int)(myJob.moneyAmount * 0.5f);
        AnalyticsManager.instance.CreateEvent("Video Reward", "Truck Job");
    }

    public void EndingCall()
    {
        // Rewards are applied before the slot refresh so that the slot shows the updated trucker.
        myTruckData.ProcessJob(myJob);
        mySlot.SetData(myTruckData);
        JobManager.instance.StartCoroutine(JobManager.instance.GiveThreeJobs(myTruckData));
        mySlot.AssignJobRect.GetComponent<Button>().interactable = true;
        mySlot.AssignTruckRect.gameObject.SetActive(true);
        Debug.Log(myTruckData.truckIndex);
        updateTime();
        // Undoes the pause from preEndingCall.
        Time.timeScale = 1;
        EmployeeManager.instance.SetAvailable(myTruckData.truckIndex);
        // The execution leaves the job list before the saves, and the object is destroyed last,
        // after the saves.
        JobManager.instance.jobExecutions.Remove(this);
        Destroy(myAvatar.gameObject);
        Destroy(popUp.gameObject);
        JobManager.instance.Save();
        EmployeeManager.instance.Save();
        Destroy(gameObject);
    }

    public void ShowJobProgress()
    {
        if (myAvatar == null)
        {
            return;
        }
        /***** FORMULA PARA OBTENER POSICION EN EL MAPA POR EL TIEMPO *****/


        int nowTime = DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second;

        // Converts elapsed time into a distance along the route. For example, a 100-second job
        // after 40 seconds is 40%, which is 400 on a route of 1000.
        int fullLenght = (int)myJob.myRoute.totalLength;
        float percentByUnit = (100 / myJob.timeAmount);
        float percentElapsed = ((DateTime.Now.DayOfYear - startDay) * 86400 + nowTime - startTime) * percentByUnit; //How much has it passed
        float distanceElapsedBetweenAandB = fullLenght * (percentElapsed / 100);

        float distance = 0;
        // Adds up road lengths to find the first road whose end lies past the elapsed distance. If
        // the job is already past its end, no road matches and the avatar stays where it is.
        for (int i = 0; i < myJob.myRoute.routeRoad.Count; i++)
        {
            distance += myJob.myRoute.routeRoad[i].Length;

            if (distanceElapsedBetweenAandB < distance)
            {
                // Gives the progress within this road. For example, with roads of 300 and 300, an
                // elapsed 400 is (400 - 300) * (100 / 300), about 33% into the second road.
                float percentageBtNodeAnB = (distanceElapsedBetweenAandB - (distance - myJob.myRoute.routeRoad[i].Length)) * (100 / myJob.myRoute.routeRoad[i].Length);

                /* obtenemos los dos nodos que conecta esta distancia */
                MapNode FirstNode = null; MapNode nodeToLook = null;

                // The first road starts at the job's location A; each later road starts at the
                // previous route node.
                if (i == 0)
                {
                    FirstNode = myJob.locA.myNode;
                }
                else
                {
                    FirstNode = myJob.myRoute.routeNode[i - 1];
                }

                nodeToLook = myJob.myRoute.routeNode[i];

                // Interpolates between the world positions of the nodes, so the final assignment
                // places the avatar in world space.
                Vector2 newPos = Vector2.Lerp(FirstNode.GetComponent<RectTransform>().position, nodeToLook.GetComponent<RectTransform>().position, percentageBtNodeAnB / 100);
                myAvatar.anchoredPosition = newPos;
                myAvatar.position = newPos;
                break;
            }
        }
    }

    public void HighlightProgress(bool getHigh = true)
    {
        // Updates the avatar's position before it is highlighted or reset to white.
        ShowJobProgress();
        if (myAvatar != null)
        {
            if (getHigh)
            {
                MapManager.instance.mapInspector.SetTruckerJobInspector(myJob, myTruckData);
                myAvatar.GetComponent<Image>().color = JobManager.instance.selectedColor;
            }
            else
            {
                myAvatar.GetComponent<Image>().color = Color.white;
            }
        }
    }

    /// <summary>
    /// Switches to the empire view's employees window and shows only the truck-game button on the
    /// top bar. If a drive is in progress, it mutes the game.
    /// </summary>
    public void AssignNewMission()
    {
        MenuManager.instance.SetEmpire(true);
        UIManager.instance.CloseAll();
        UIManager.instance.OpenSpecific(UIManager.instance.EmployeesWindow);
        TopBar.instance.gameObject.SetActive(true);
        TopBar.instance.EmpireBtn.gameObject.SetActive(false);
        TopBar.instance.TruckgameBtn.gameObject.SetActive(true);
        if (GameData.instance.GameStarted)
            GameManager.instance.Mute(true);
    }
}
