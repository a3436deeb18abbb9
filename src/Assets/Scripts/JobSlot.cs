/*
 * Shows one job offer's values in UI texts and links the job back to this slot. Its buttons open
 * the detail popup or start the job through JobManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class JobSlot : MonoBehaviour
{
    public Text titleLoc;
    public Text distanceLoc;
    public Text timeLoc;
    public Text locALoc;
    public Text locBLoc;

    public Text XPLoc;
    public Text moneyLoc;

    public Button assignJobLoc;

    public RectTransform popUp;

    private JobData myData;

    public void SetValues(JobData jobdata)
    {
        myData = jobdata;
        titleLoc.text = myData.missionName;
        distanceLoc.text = myData.distanceAmount.ToString();
        
        if (timeLoc)
        {
            // Formats timeAmount seconds as H:MM:SS; for example, 3725 shows as 1:02:05.
            timeLoc.text = string.Format("{0:0}:{1:00}:{2:00}", Mathf.Floor(myData.timeAmount / 3600), Mathf.Floor((myData.timeAmount % 3600) / 60), Mathf.Floor((myData.timeAmount % 3600) % 60));
            
        }
        locALoc.text = myData.AlocationName;
        locBLoc.text = myData.BlocationName;
        XPLoc.text = myData.xpAmount.ToString();
        moneyLoc.text = myData.moneyAmount.ToString();

         if (assignJobLoc)
        {
            assignJobLoc.interactable = true;
        }

        // Registers this slot on the job so the job can refer back to the card that displays it.
        myData.SetSlot(this);
    }
    public void setPopUp()
    {
        if (popUp)
            popUp.SetParent(UIManager.instance.PopupParent, false);
        popUp.gameObject.SetActive(true);
    }

    public void AssignTrucker()
    {
        // Starts the job before notifying the tutorial that a trucker was sent.
        JobManager.instance.StartJob(myData);
        TutorialManager.instance.SendOnMission();
    }
}
