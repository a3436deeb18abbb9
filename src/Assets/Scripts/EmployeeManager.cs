/*
 * Owns the trucker slots the player employs, the list of hire offers and the vehicle slots, and
 * points one shared ScrollRect at one of four panels: employees, hire, job board or trucks. Start
 * fixes the start-up order: three offers are made, unlocked trucks are shown and saved truckers
 * are loaded. Only then do EmpireManager.PreLoad and JobManager.Load run, and both rely on
 * OwnedTruckers being filled. currSelectedSlot carries the trucker picked on one panel to the
 * action taken on the next, such as AddTrucker after toForHire, and toMyEmployees clears it.
 * Trucker data is saved to PlayerPrefs under keys suffixed with the slot's list position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class EmployeeManager : MonoBehaviour {
    #region Variables

    // Instance
    public static EmployeeManager instance;

    // Lists
    public List<TruckerSlot> OwnedTruckers = new List<TruckerSlot>();
    public List<TruckerSlot> truckerOffer = new List<TruckerSlot>();
    public List<VehicleSlot> Vehicles = new List<VehicleSlot>();

    // Prefab references
    public GameObject SlotPrefab;
    public GameObject slotPlus;
    public float ExtraSpace;
    /// <summary>
    /// Width of one slot prefab, read in Init; resize multiplies it by the slot count.
    /// </summary>
    private float prefabWidth;
    public RectTransform myEmployeesContainer;
    public RectTransform forHireContainer;
    public RectTransform jobBoardContainer;
    public RectTransform truckContainer;
    public RectTransform thatScrollrect;
    public TruckerSlot currSelectedSlot;
    public Color TruckBusy;
    public Color TrucknotBusy;
    // POp up variables
    public RectTransform popUpAssignTruck;
    public RectTransform popUp;
    public Text TruckName;
    public Text DudeName;

    #endregion

    #region Monobehaviour calls
    private void Awake() {
        Init();
    }
    #endregion

    #region Functions

    /// <summary>
    /// A later instance returns early and keeps its component; only the first instance sets
    /// prefabWidth, which resize depends on.
    /// </summary>
    void Init() {
        // Check for an Instance
        if (instance != null) {
            return;
        }
        else {
            instance = this;
        }

        // get prefab width
        prefabWidth = this.SlotPrefab.GetComponent<RectTransform>().sizeDelta.x;

        resize(forHireContainer, truckerOffer.Count);
    }

    void Start() {
        MakeNewOffer();
        MakeNewOffer();
        MakeNewOffer();

        // Starts at 1 for the default truck, so with two unlocked trucks in the database the truck
        // panel is sized for three slots.
        int vehicleCount = 1; // start at 1 because of the default starting truck
        for (int i = 0; i < Database.instance.AllTrucks.Count; i++) {
            if (Database.instance.AllTrucks[i].myStats.Unlocked) {
                UnlockTruck(i);
                vehicleCount++;
            }
        }

        // Load must run before PreLoad, because PreLoad's overdue pay and balance read
        // OwnedTruckers.
        Load();
        EmpireManager.instance.PreLoad();

        // ADD JOBS
        JobManager.instance.Load();

        // resize job container
        resize(truckContainer, vehicleCount);
    }

    /// <summary>
    /// Shifts the container left by the prefab width divided by 1.66 so the new slot comes into
    /// view; a 200-wide prefab moves it about 120 units.
    /// </summary>
    public void AddEployeeSlots() {
        // set the placement of the new visuals
        myEmployeesContainer.anchoredPosition = new Vector2(myEmployeesContainer.anchoredPosition.x - (SlotPrefab.GetComponent<RectTransform>().sizeDelta.x / 1.66f), 0);

        // Create the object
        TruckerSlot newSlot = CreateNewTrucker(myEmployeesContainer).GetComponent<TruckerSlot>();

        // add to the list
        OwnedTruckers.Add(newSlot);

        // resize the holding RectTransform
        resize(myEmployeesContainer, OwnedTruckers.Count + 1);
        // The container was sized for the slot count plus one to leave room for the (+) button.
        // The new slot starts Empty, so Save writes no trucker data for it.
        newSlot.SetState(SlotState.Empty);

        // Move the (+) button to the end
        slotPlus.transform.SetAsLastSibling();

        EmpireManager.instance.UnlockButtons();
        Save();
    }

    /// <summary>
    /// Setting transform.parent keeps the world transform, so the local scale is reset to 1
    /// afterwards to undo any canvas scaling.
    /// </summary>
    GameObject CreateNewTrucker(RectTransform parent) {
        // Create the object
        GameObject newSlot = Instantiate(SlotPrefab, parent.position, Quaternion.identity);
        newSlot.transform.parent = parent.transform;
        newSlot.transform.localScale = new Vector3(1, 1, 1);
        // Move the new slot to the end
        newSlot.transform.SetAsLastSibling();
        
        return newSlot;
    }

    // Add one new trucker offer to the offer panel
    public void MakeNewOffer() {
        forHireContainer.sizeDelta = new Vector2(0, forHireContainer.sizeDelta.y);
        TruckerSlot newSlot = CreateNewTrucker(forHireContainer).GetComponent<TruckerSlot>();
        newSlot.SetState(SlotState.Forhire);
        truckerOffer.Add(newSlot);
        resize(forHireContainer, truckerOffer.Count);
    }

    /// <summary>
    /// Destroys every offer and empties the list. AddTrucker calls this after a hire, so toForHire
    /// has to create fresh offers the next time.
    /// </summary>
    void RemoveOffer() {
        foreach (TruckerSlot truck in truckerOffer) {
            Destroy(truck.gameObject);
        }
        truckerOffer.Clear();
    }

    // PRIVATE CALLS
    // Set the size of a RectTransform based on the amount of transforms
    void resize(RectTransform parent, float amount) {
        // Width is the slot count times the prefab width plus padding: 3 slots of 200 with
        // ExtraSpace 50 give 650. The height is kept.
        parent.sizeDelta = new Vector2((amount * prefabWidth) + ExtraSpace, parent.sizeDelta.y);
    }

    // Sorts employees based on the state enum
    void SortEmployees() {
        // Sorts ascending by the enum's numeric value and then reverses, so higher state values
        // come first. Sibling order is then matched to the list, and the (+) button is moved last.
        OwnedTruckers.Sort(delegate (TruckerSlot x, TruckerSlot y)
        {
            return x.myState.CompareTo(y.myState);
        });
        OwnedTruckers.Reverse();
        for (int i = 0; i < OwnedTruckers.Count; i++) {
            OwnedTruckers[i].GetComponent<RectTransform>().SetSiblingIndex(i);
        }

        slotPlus.transform.SetAsLastSibling();
    }
    #endregion

    #region moving trucker panel
    // tweening to different panels

    public void RemoveTrucker(TruckerSlot mySlot, SlotState myState) {
        RectTransform parentContainer = null;
        // Captured before removal, so for owned slots the container keeps width for the remaining
        // slots plus the (+) button: with 3 owned, removing one still leaves width for 3.
        int amount = OwnedTruckers.Count;
        switch (myState) {
            case SlotState.Empty:
                OwnedTruckers.Remove(mySlot);
                parentContainer = myEmployeesContainer;
                break;
            case SlotState.Hired:
                OwnedTruckers.Remove(mySlot);
                parentContainer = myEmployeesContainer;
                break;
            // The offer panel has no (+) button, so it is sized to the count after removal.
            case SlotState.Forhire:
                truckerOffer.Remove(mySlot);
                parentContainer = forHireContainer;

                amount = truckerOffer.Count;
                break;
            default:
                break;
        }
        resize(parentContainer, amount);

        Destroy(mySlot.gameObject);
    }
    // ADD TO MY EMPLOYEES
    public void AddTrucker(TruckerData myData) {
        // currSelectedSlot must have been set by toForHire; the chosen offer's data is copied into
        // it, and the slot becomes Hired.
        currSelectedSlot.SetData(myData);
        currSelectedSlot.SetState(SlotState.Hired);
        RemoveOffer();
        SortEmployees();
        toMyEmployees();

        AchievementManager.instance.IncrementAchievement(AchievementManager.AchievementType.HireTrucker, 1);
        AnalyticsManager.instance.CreateEvent("Empire", "Hire Trucker " + OwnedTruckers.Count);
    }

    // move panel to hire
    public void toForHire(TruckerSlot mySlot) {
        UIManager.instance.CloseSpecific(myEmployeesContainer.GetComponent<StandardWindow>());
        UIManager.instance.OpenSpecific(forHireContainer.GetComponent<StandardWindow>());
        // Tops up to five only when fewer than four offers remain: 3 offers gain 2, 0 offers gain
        // 5, and 4 offers gain none.
        if (truckerOffer.Count < 4) {
            int need = 5 - truckerOffer.Count;

            for (int i = 0; i < need; i++) {
                MakeNewOffer();
            }
        }
        
        // The one ScrollRect is pointed at whichever container is open; the other panel methods do
        // the same.
        thatScrollrect.GetComponent<ScrollRect>().content = forHireContainer;

        currSelectedSlot = mySlot;
    }

    // move panel to employees
    public void toMyEmployees() {
        UIManager.instance.CloseSpecific(forHireContainer.GetComponent<StandardWindow>());
        UIManager.instance.CloseSpecific(jobBoardContainer.GetComponent<StandardWindow>());
        UIManager.instance.CloseSpecific(truckContainer.GetComponent<StandardWindow>());

        JobManager.instance.ShowTime();
        UIManager.instance.OpenSpecific(myEmployeesContainer.GetComponent<StandardWindow>());

        thatScrollrect.GetComponent<ScrollRect>().content = myEmployeesContainer;

        // Clearing the selection ends the current hire, job or truck choice, and the save then
        // stores any change made on the other panel.
        currSelectedSlot = null;
        Save();

    }

    // move panel from employees to joblist
    public void toMyJobs(TruckerSlot mySlot) {
        UIManager.instance.CloseSpecific(myEmployeesContainer.GetComponent<StandardWindow>());
        UIManager.instance.OpenSpecific(jobBoardContainer.GetComponent<StandardWindow>());


        thatScrollrect.GetComponent<ScrollRect>().content = jobBoardContainer;

        currSelectedSlot = mySlot;
        
        // Fresh jobs are generated only when this trucker has none. The coroutine is started by
        // name on JobManager, so it runs there.
        if (currSelectedSlot.myData.myCustomJobs.Count == 0) {
            JobManager.instance.StartCoroutine("GiveThreeJobs", currSelectedSlot.myData);
        }
    }

    // move panel from employees to trucketowned
    public void toMyTrucks(TruckerSlot mySlot) {
        UIManager.instance.CloseSpecific(myEmployeesContainer.GetComponent<StandardWindow>());
        UIManager.instance.OpenSpecific(truckContainer.GetComponent<StandardWindow>());

        thatScrollrect.GetComponent<ScrollRect>().content = truckContainer;

        currSelectedSlot = mySlot;
    }
    #endregion

    /// <summary>
    /// -1 means no vehicle. The same index addresses both Vehicles and Database.AllTrucks, so the
    /// two lists must line up.
    /// </summary>
    public void SetUnavailable(int index) {
        if (index == -1) {
            return;
        }
        Vehicles[index].Background.color = TruckBusy;
        Database.instance.AllTrucks[index].myStats.inUse = true;
    }

    public void SetAvailable(int index) {
        if (index == -1) {
            return;
        }
        Debug.Log(index);
        Vehicles[index].Background.color = TrucknotBusy;
        Database.instance.AllTrucks[index].myStats.inUse = false;
    }

    /// <summary>
    /// Puts the trucker back on the default vehicle: speed 22, truckIndex -1 and no truck
    /// reference, with both name labels reset.
    /// </summary>
    public void unEquip(TruckerData recivedData) {
        recivedData.averageSpeed = 22;
        recivedData.SetSpeed(22);
        recivedData.truckIndex = -1;
        recivedData.myTruck = null;
        TruckName.text = "Crappy old vehicle Bob has owned";

        recivedData.mySlot.truckNameLoc.text = "Crappy old vehicle Bob has owned";
    }

    public void EquipTruck(int index, TruckerData recivedData) {
        // -1 stands for the default vehicle: it gets the same reset as unEquip, then returns
        // straight to the employees panel without the pop-up.
        if (index == -1) {
            recivedData.averageSpeed = 22;
            recivedData.SetSpeed(22);
            recivedData.truckIndex = index;
            recivedData.myTruck = null;
            TruckName.text = "Crappy Old Vehicle Bob Has Owned";
            recivedData.mySlot.truckNameLoc.text = "Crappy old vehicle Bob has owned";
            toMyEmployees();
            return;
        }

        // changed jobvalue if needed
        foreach (JobData job in recivedData.myCustomJobs) {
            // Job pay is recomputed from getMoney times the truck's multiplier and truncated: 150
            // at 1.5 becomes 225, and 101 at 1.25 becomes 126.
            job.moneyAmount = (int)(job.getMoney() * Database.instance.AllTrucks[index].myStats.GoldMultiplier);
        }

        // unequip trucks if they have them
        foreach (TruckerSlot trucker in OwnedTruckers) {
            if (trucker.myData != null && trucker.myData.truckIndex == index) {
                unEquip(trucker.myData);
            }
        }

        // equip trucks
        recivedData.averageSpeed = Vehicles[index].avrgSpeed;
        recivedData.SetSpeed(recivedData.averageSpeed);
        recivedData.truckIndex = index;
        recivedData.myTruck = Database.instance.AllTrucks[index];
        recivedData.mySlot.truckNameLoc.text = Database.instance.AllTrucks[index].myStats.Name;
        // show equip stuff
        TruckName.text = recivedData.myTruck.myStats.Name;
        popUp.gameObject.SetActive(true);
        DudeName.text = recivedData.humanName;
    }

    /// <summary>
    /// Shows every vehicle slot with this truck index, then recounts all unlocked trucks from
    /// scratch to size the truck panel. Repeated calls therefore give the same width.
    /// </summary>
    public void UnlockTruck(int index) {
        foreach (VehicleSlot truck in Vehicles) {
            if (truck.truckIndex == index) {
                truck.gameObject.SetActive(true);
            }
        }

        int vehicleCount = 1; // start at 1 because of the default starting truck
        for (int i = 0; i < Database.instance.AllTrucks.Count; i++) {
            if (Database.instance.AllTrucks[i].myStats.Unlocked) {
                vehicleCount++;
            }
        }
        resize(truckContainer, vehicleCount);
    }

    #region saveLoad
    // Save and Load
    public void Save() {
        // set the amount
        PlayerPrefs.SetInt("CustomTruckerSlotAmount", OwnedTruckers.Count);

        // for each trucker slot save the following items
        for (int i = 0; i < OwnedTruckers.Count; i++) {
            // State is saved for every slot, empty ones included, so Load recreates the same
            // number of slots in the same order.
            PlayerPrefs.SetInt("SlotState" + i, (int)OwnedTruckers[i].myState);
            // for save state minus the reference state 0 && not saving empty
            if ((int)OwnedTruckers[i].myState != 0) {
                // Only slots with a non-zero state carry trucker data; state 0 slots save nothing
                // more.
                PlayerPrefs.SetInt("MyTruck" + i, OwnedTruckers[i].myData.truckIndex);
                PlayerPrefs.SetInt("truckerImgIndex" + i, OwnedTruckers[i].myData.imgIndex);
                PlayerPrefs.SetString("humanName" + i, OwnedTruckers[i].myData.humanName);
                PlayerPrefs.SetInt("truckerWage" + i, OwnedTruckers[i].myData.truckerWage);
                // The current city is written only while an empire exists; otherwise the key keeps
                // whatever was stored earlier.
                if (Account.instance.empireUnlocked == 1) {
                    PlayerPrefs.SetInt("truckerCurLocIndex" + i, OwnedTruckers[i].myData.CurrentLocation.cityIndex);
                }

                PlayerPrefs.SetInt("truckerJobIndex" + i, OwnedTruckers[i].myData.onJob);
                Debug.Log("Save Trucker Job Index: " + OwnedTruckers[i].myData.humanName + ", Index: " + OwnedTruckers[i].myData.onJob);

                PlayerPrefs.SetInt("truckermyLevel" + i, OwnedTruckers[i].myData.myLevel);
                PlayerPrefs.SetInt("truckermyXP" + i, OwnedTruckers[i].myData.myXP);
                // the speed stuff
                PlayerPrefs.SetFloat("truckerTruckSpeed" + i, OwnedTruckers[i].myData.averageSpeed);
                // PlayerPrefs has no bool type, so the flag is stored as 1 or 0.
                PlayerPrefs.SetInt("truckerGender" + i, OwnedTruckers[i].myData.hasPenis ? 1 : 0);
            }
        }

    }

    /// <summary>
    /// Appends to OwnedTruckers without clearing it. Start runs it once, before
    /// EmpireManager.PreLoad and JobManager.Load.
    /// </summary>
    public void Load() {
        // Load the amount to be loaded.
        int truckerSlotAmount = PlayerPrefs.GetInt("CustomTruckerSlotAmount", 0);
        for (int i = 0; i < truckerSlotAmount; i++) {

            // Create new slot of current trucker
            TruckerSlot loadedSlot = CreateNewTrucker(myEmployeesContainer).GetComponent<TruckerSlot>();

            // retrieve the slots enum
            int state = PlayerPrefs.GetInt("SlotState" + i, 0);
            loadedSlot.myState = (SlotState)state;

            // make sure to not retrieve data if empty
            if ((int)loadedSlot.myState != 0) {
                // initialize trucker
                TruckerData loadedData = new TruckerData();

                // link instance
                loadedData.mySlot = loadedSlot;
                loadedSlot.myData = loadedData;

                // retrieve the human data
                loadedData.truckIndex = PlayerPrefs.GetInt("MyTruck" + i, -1);
                // A missing key means no truck (-1); a saved truck index marks that vehicle as
                // busy in the vehicle panel.
                if (loadedData.truckIndex != -1) {
                    loadedData.myTruck = Database.instance.AllTrucks[loadedData.truckIndex];
                    Vehicles[loadedData.truckIndex].Background.color = TruckBusy;
                }

                loadedData.imgIndex = PlayerPrefs.GetInt("truckerImgIndex" + i, 0);
                loadedData.humanName = PlayerPrefs.GetString("humanName" + i, string.Empty);
                loadedData.truckerWage = PlayerPrefs.GetInt("truckerWage" + i, 0);
                // Holds a cityIndex value; below it is matched by scanning the cities, not used as
                // a list position.
                int loadedCityIndex = PlayerPrefs.GetInt("truckerCurLocIndex" + i, 0);
                


                // the jobsetting stuff
                loadedData.onJob = PlayerPrefs.GetInt("truckerJobIndex" + i, -1);
                Debug.Log("Load Trucker Job Index: " + loadedData.humanName + ", Index: " + loadedData.onJob);



                // code to disable jobs for the trucker
                if (loadedData.onJob == -1) {
                    // A trucker with no saved job can be given one again.
                    loadedSlot.AssignJobRect.GetComponent<Button>().interactable = true;
                }

                // If no city has that index, CurrentLocation keeps the TruckerData default.
                foreach (CityInfo city in CityDatabase.instance.cityDataList) {
                    if(city.cityIndex == loadedCityIndex) {
                        loadedData.CurrentLocation = city;
                    }
                }


                //load custom data
                loadedData.myLevel = PlayerPrefs.GetInt("truckermyLevel" + i, 0);
                loadedData.myXP = PlayerPrefs.GetInt("truckermyXP" + i, 0);

                // the speed stuff
                loadedData.averageSpeed = PlayerPrefs.GetFloat("truckerTruckSpeed" + i, 0f);
                loadedData.hasPenis = (PlayerPrefs.GetInt("truckerGender" + i) != 0);
                // after inputting all values in the slot (exept job since it doesnt exist yet) set it as the same as a random person
                loadedData.SetAs();

                // input all values in the slot
                loadedSlot.SetData(loadedData);
            }
            // Add to the list once at the end
            OwnedTruckers.Add(loadedSlot);
        }

        // resize to incorporate all truckers
        resize(myEmployeesContainer, OwnedTruckers.Count + 1);

        // Move the (+) button to the end
        slotPlus.transform.SetAsLastSibling();
        // load rest in jobmanager
    }
    #endregion

    public void CheckEmployees() {
        // jobExecutions is read as the list of running jobs; a trucker whose onJob matches no
        // entry's truckerIndex is released.
        List<JobFunctions> list = JobManager.instance.jobExecutions;
        Debug.Log("check employees");
        foreach(TruckerSlot trucker in OwnedTruckers) {
            if(trucker.myData.onJob != -1) {
                // Breaks on the first match. Reaching the last index with no match releases the
                // trucker: its truck is freed, onJob and myTruck are cleared, and the assign
                // button is enabled again.
                for (int i = 0; i < list.Count; i++) { 
                    Debug.Log(i);
                    if(trucker.myData.onJob == list[i].truckerIndex) {
                        Debug.Log("has a job"); 
                        break;
                    }
                    
                    if (i == list.Count -1) {
                        if(trucker.myData.myTruck != null) {
                            trucker.myData.myTruck.myStats.inUse = false;
                        }
                        
                        Debug.Log("has no job -- release");
                        Debug.Log("Set Trucker Job Index: " + trucker.myData.humanName + ", Index: " + -1);
                        trucker.myData.onJob = -1;
                        trucker.myData.myTruck = null;
                        trucker.AssignJobRect.GetComponent<Button>().interactable = true;
                    }
                }
                // With no executions the loop above never runs, so this branch does the same
                // release for each trucker still marked as on a job.
                if(list.Count == 0) {
                    if(trucker.myData.myTruck != null) {
                        trucker.myData.myTruck.myStats.inUse = false;
                    }
                    Debug.Log("Set Trucker Job Index: " + trucker.myData.humanName + ", Index: " + -1);
                    trucker.myData.onJob = -1;
                    trucker.myData.myTruck = null;
                    trucker.AssignJobRect.GetComponent<Button>().interactable = true;
                }
            }
        }
    }
}
