/*
 * Shows one trucker in the UI, with four states. Empty is a blank slot, ForHire is a freshly
 * rolled candidate, and Hired is an employee with job and truck buttons. The fourth state has no
 * case in SetState, so it changes nothing there. Every state change first hides all panels through
 * CloseAll, then shows only that state's panels. Buttons pass the slot's TruckerData to
 * EmployeeManager and JobManager, and a countdown coroutine shows how long the current job has
 * left.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TruckerSlot : MonoBehaviour
{
    public SlotState myState;
    public bool inEmployment;

    public RectTransform EmptyRect;
    public RectTransform FilledRect;
    public RectTransform ForHireRect;
    public RectTransform AssignJobRect;
    public Button assignTruckBtn;
    public RectTransform AssignTruckRect;
    public RectTransform popUp;

    public Image imgLoc;
    public Text nameLoc;
    public Text truckNameLoc;
    public Text PopupNameLoc;
    public Text wageLoc;
    public Text TimeLeftLoc;
    public Slider Xpbar;
    public Text levelLoc;

    public TruckerData myData;

    void Start()
    {
        // Applies the state set in the inspector when the slot first runs.
        SetState(myState);
    }

    public void SetState (SlotState slotstate)
    {
        myState = slotstate;
        switch (myState)
        {
            case SlotState.Empty:
                StateEmpty();
                break;
            case SlotState.Hired:
                StateHired();
                break;
            case SlotState.Forhire:
                StateForHire();
                break;
            default:
                break;
        }
    }

    public void setPopup ()
    {
        if (popUp)
        {
            // Passing false reparents without keeping the world position, so the next line sets
            // the anchored position explicitly.
            popUp.SetParent(UIManager.instance.PopupParent, false);
        }

        popUp.gameObject.SetActive(true);
        popUp.anchoredPosition = UIManager.instance.PopupParent.anchoredPosition;
    }

    /// <summary>
    /// Optional labels and the XP bar are filled only when they are assigned.
    /// </summary>
    public void SetData (TruckerData freshData)
    {
        myData = freshData;
        imgLoc.sprite = myData.truckerImage;
        nameLoc.text = myData.humanName;

        if (popUp)
        {
            PopupNameLoc.text = myData.humanName + "?";
        }

        levelLoc.text = myData.myLevel.ToString();

        if (wageLoc)
        {
            wageLoc.text = myData.truckerWage.ToString();
        }

        if (truckNameLoc)
        {
            // Placeholder text shown when the trucker has no truck.
            truckNameLoc.text = "Crappy old vehicle Bob has owned";
            if (myData.myTruck)
            {
                truckNameLoc.text = myData.myTruck.myStats.Name;
            }

        }

        if (Xpbar)
        {
            setXpBar();
        }
    }

    public IEnumerator UpdateTimeLeft(JobData newData)
    {
        bool Continue = true;
        // Ends when the slot is disabled, when the job's onJob returns to -1, or one second after
        // a time of zero or less has been displayed. After that it shows "Not on a job".
        while (isActiveAndEnabled && newData.onJob != -1 && Continue)
        {
            // Same seconds-from-day-of-year clock as timeEnd; for example, 3725 seconds left shows
            // as 1:02:05.
            int timeLeft = newData.timeEnd - ((System.DateTime.Now.DayOfYear * 86400) + (System.DateTime.Now.Hour * 3600) + (System.DateTime.Now.Minute * 60) + (System.DateTime.Now.Second));
            TimeLeftLoc.text = string.Format("{0:0}:{1:00}:{2:00}", Mathf.Floor(timeLeft / 3600), Mathf.Floor((timeLeft % 3600) / 60), Mathf.Floor((timeLeft % 3600) % 60));

            if (timeLeft <= 0)
                Continue = false;

            yield return new WaitForSeconds(1.0f);
        }
        TimeLeftLoc.text = "Not on a job";
        yield return null;

    }

    private void CloseAll()
    {
        // Each state method starts here, so inEmployment is true only after StateHired.
        inEmployment = false;

        if (FilledRect)
        {
            FilledRect.gameObject.SetActive(false);
        }

        if(EmptyRect)
        {
            EmptyRect.gameObject.SetActive(false);
        }

        if(AssignJobRect)
        {
            AssignJobRect.gameObject.SetActive(false);
        }

        if (AssignTruckRect)
        {
            AssignTruckRect.gameObject.SetActive(false);
        }

        if (ForHireRect)
        {
            ForHireRect.gameObject.SetActive(false);
        }

    }

    private void StateEmpty()
    {
        CloseAll();
        EmptyRect.gameObject.SetActive(true);
    }

    private void StateHired ()
    {
        CloseAll();

        inEmployment = true;

        if (FilledRect)
        {
            FilledRect.gameObject.SetActive(true);
        }

        if(AssignJobRect)
        {
            AssignJobRect.gameObject.SetActive(true);
        }

        // The truck-assignment panel is offered only while the trucker is not on a job; myData
        // must already be set.
        if (AssignTruckRect && myData.onJob == -1)
        {
            AssignTruckRect.gameObject.SetActive(true);
        }
    }

    private void StateForHire()
    {
        CloseAll();

        FilledRect.gameObject.SetActive(true);
        ForHireRect.gameObject.SetActive(true);

        // Each time the slot enters the for-hire state, a new candidate is rolled, and the
        // previous one is replaced.
        getRandomCandidate();
        SetData(myData);
    }

    private void getRandomCandidate ()
    {
        myData = new TruckerData();
        myData.randomize();
        myData.mySlot = this;
    }
    
    public void HireTrucker ()
    {
        myData.mySlot = EmployeeManager.instance.currSelectedSlot;
        // The coroutine runs on JobManager, so it is not tied to this slot's object being active.
        JobManager.instance.StartCoroutine(JobManager.instance.GiveThreeJobs(myData));
        EmployeeManager.instance.AddTrucker(myData);
        // Runs after AddTrucker, so the trucker is registered before this slot is removed.
        EmployeeManager.instance.RemoveTrucker(this, myState);
        EmpireManager.instance.SetEmpireBalance();
        TutorialManager.instance.HireATrucker();
    }

    public void ToJobs()
    {
        if(myData.myTruck == null)
        {
            // A trucker without a truck is equipped through EquipTruck with index -1 before their
            // jobs are shown.
            EmployeeManager.instance.EquipTruck(-1, myData);
        }

        EmployeeManager.instance.toMyJobs(this);
        JobManager.instance.ShowTheseJobs(myData.myCustomJobs);
    }

    public void setXpBar ()
    {
        int level = 0;
        // Same level search as TruckerData.getLevel.
        for (int i = 0; i <= level; i++)
        {
            if (myData.myXP > Mathf.Pow(1.2f, level) * 700)
                level++;
        }
        // Example: XP 900 at level 2 lies between 840 and 1008, so the bar shows 60 / 168, about
        // 0.36.
        float levelStartXp = Mathf.Pow(1.2f, level - 1) * 700;
        float levelEndXp = Mathf.Pow(1.2f, level) * 700;
        float levelMax = levelEndXp - levelStartXp;
        float oneperc = 1.0f / levelMax;

        Xpbar.value = (myData.myXP - levelStartXp) * oneperc;
    }
    
    public void toHire()
    {
        EmployeeManager.instance.toForHire(this);
    }

    public void toEmployees()
    {
        EmployeeManager.instance.toMyEmployees();
    }

    public void toTrucks()
    {
        EmployeeManager.instance.toMyTrucks(this);
    }
}
