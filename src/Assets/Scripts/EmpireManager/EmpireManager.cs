/*
 * Runs the player's headquarters layer: it places or removes the headquarters on a city node,
 * tracks the empire stage and its stage art, and charges trucker wages once per day from a saved
 * timestamp. EmployeeManager.Start calls PreLoad after loading truckers. PreLoad then runs Load,
 * OverduePay and SetEmpireBalance in that order, so lastChecked is restored before overdue days
 * are counted. Persistent flags live on Account, while Save writes the last pay time and each
 * unlock button's state to PlayerPrefs. The displayed balance is rebuilt from
 * EmployeeManager.OwnedTruckers after every payout, after every upgrade and at start-up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class EmpireManager : MonoBehaviour {
    #region fields

    /// <summary>
    /// Singleton assigned by Init; the other managers reach this component through it.
    /// </summary>
    public static EmpireManager instance;

    public Canvas EmpireCanvas;
    private StandardWindow myWindow;
    public RectTransform lvlUpScreen;
    public RectTransform EmpireStats;

    // For Display
    public Text[] empireLevelDisplay;
    public Text amountEmployeesLoc;
    public Text totalCashEarnedLoc;
    public Text monthleyBalancePlusLoc;
    public Text monthleyBalanceMinLoc;
    public Text timeTillMonth;

    /// <summary>
    /// Time of the last payout; Load restores it and PayEmployees resets it, and the daily timer
    /// counts one day forward from it.
    /// </summary>
    public DateTime lastChecked;

    public Sprite resetImage;

    public CityInfo HeadquarterLocation;
    /// <summary>
    /// Indexed by EmpireStage - 1 clamped to 0..4, so five entries are read at most; stage 0 and
    /// stage 1 both show entry 0.
    /// </summary>
    public Texture[] StageSprite;
    public Sprite[] StageSpriteicon;

    [Header("UI")]
    public RawImage StageImage;
    public Image StageImageIcon;

    /// <summary>
    /// Each button's isGone flag is saved under its list position, so this order must stay the same
    /// between sessions.
    /// </summary>
    public List<UnlockButton> ToCheck = new List<UnlockButton>();

    #endregion

    #region Monobehaviour functions
    private void Awake() {
        Init();
    }
    #endregion

    #region Functions

    /// <summary>
    /// SetEmpireBalance reads EmployeeManager.instance, so that singleton must already exist when
    /// this Awake runs.
    /// </summary>
    public void Init() {
        // Check for an Instance
        if (instance != null) {
            Destroy(this.gameObject);
        } else {
            instance = this;
        }
        SetEmpireBalance();
    }

    /// <summary>
    /// With no empire unlocked, only the place-headquarters button is shown and nothing is loaded.
    /// Otherwise Load must come first, because OverduePay measures days from the restored
    /// lastChecked.
    /// </summary>
    public void PreLoad() {
        myWindow = UIManager.instance.MainMenuWindow;
        if (Account.instance.empireUnlocked == 0) {
            Debug.Log("LOCKED");
            MapManager.instance.mapInspector.PlaceEmpireBtn.gameObject.SetActive(true);
            return;
        }
        Load();
        foreach (Text txt in empireLevelDisplay) {
            txt.text = Account.instance.EmpireStage.ToString();
        }

        Debug.Log(Account.instance.empireUnlocked);


        OverduePay();

        SetEmpireBalance();

        MapManager.instance.mapInspector.PlaceEmpireBtn.gameObject.SetActive(false);
        SetEmpireLocation(Account.instance.BaseLocation);

        Debug.Log("UNLOCKED");

    }

    public void UnlockButtons() {
        foreach (UnlockButton button in ToCheck) {
            // Either condition is enough: a button unlocks once the player level or the empire
            // stage reaches its threshold.
            if(Account.instance.PlayerLevel >= button.UnlockLevel|| Account.instance.EmpireStage >= button.UnlockEmpireStage) {
                button.unlock();
            }
        }
    }
    
    public void OnLevelHq() {
        Account.instance.EmpireStage++;
        // Stage 1 maps to sprite 0, and stage 5 or higher maps to sprite 4.
        StageImage.texture = StageSprite[Mathf.Clamp(Account.instance.EmpireStage - 1, 0, 4)];
        StageImageIcon.sprite = StageSpriteicon[Mathf.Clamp(Account.instance.EmpireStage - 1, 0, 4)];
        foreach (Text txt in empireLevelDisplay) {
            txt.text = Account.instance.EmpireStage.ToString();
        }
        lvlUpScreen.gameObject.SetActive(true);

        // for trucker hire:
        EmpireStats.gameObject.SetActive(true);

        // for redundancy
        AchievementManager.instance.IncrementAchievement(AchievementManager.AchievementType.EmpireUpgrade, 1);
        AnalyticsManager.instance.CreateEvent("Empire", "Upgrade to " + Account.instance.EmpireStage);
        UnlockButtons();

        // update levelup menu
        SetEmpireBalance();

        // Both saves are needed: this one stores the button flags and pay time, and Account.Save
        // stores the new stage.
        Save();
        Account.instance.Save();
    }

    public void UpdateMonthTime() {
        StartCoroutine("updateMonth");
    }

    IEnumerator updateMonth() {
        // initialize timer
        int timeLeft = (int)(lastChecked.AddDays(1) - DateTime.Now).TotalSeconds;
        // Integer division runs before Mathf.Floor, so 3725 seconds shows as 1:02:05.
        timeTillMonth.text = string.Format("{0:0}:{1:00}:{2:00}", (Mathf.Floor(timeLeft / 3600)), (Mathf.Floor((timeLeft % 3600) / 60)), (Mathf.Floor((timeLeft % 3600) % 60)));
        // More than a day left means lastChecked lies in the future, and that also triggers a
        // payout.
        if (timeLeft > 86400) {
            PayEmployees();
            yield return null;
        }
        // Ticks once per second only while the main menu window is open and the empire canvas is
        // active; closing either one ends the loop.
        while (UIManager.instance.MainMenuWindow.windowOpend && EmpireCanvas.gameObject.activeInHierarchy) {
            timeLeft = (int)(lastChecked.AddDays(1) - DateTime.Now).TotalSeconds;
            timeTillMonth.text = string.Format("{0:0}:{1:00}:{2:00}", (Mathf.Floor(timeLeft / 3600)), (Mathf.Floor((timeLeft % 3600) / 60)), (Mathf.Floor((timeLeft % 3600) % 60)));


            yield return new WaitForSeconds(1.0f);
            // Once the day has run out, PayEmployees resets lastChecked and starts a fresh
            // updateMonth coroutine.
            if (timeLeft < 0) {
                PayEmployees();
                yield return null;
            }
        }
        yield return null;
    }

    private void SetEmpireLocation(int index) {
        HeadquarterLocation = CityDatabase.instance.cityDataList[index];
        EmpireStats.gameObject.SetActive(true);
        setHQ(HeadquarterLocation);
    }

    public void removeHeadquarters() {
        // Unity's object bool check treats both null and destroyed references as false.
        if (!HeadquarterLocation) {
            return;
        }
        Image newHQ_Image = HeadquarterLocation.myNode.theImage.GetComponent<Image>();
        HeadquarterLocation.myNode.theImage.sizeDelta = new Vector2(20, 20);
        newHQ_Image.sprite = resetImage;
        newHQ_Image.color = Color.white;
        // Only the first owned trucker slot is removed here.
        if (EmployeeManager.instance.OwnedTruckers.Count > 0) {
            EmployeeManager.instance.RemoveTrucker(EmployeeManager.instance.OwnedTruckers[0],EmployeeManager.instance.OwnedTruckers[0].myState);

        }
        EmpireStats.gameObject.SetActive(false);
        Debug.Log("EMPIRE disabeld");
        // Resetting these three Account fields sends PreLoad down its locked branch on the next
        // start.
        Account.instance.BaseLocation = 0;
        Account.instance.empireUnlocked = 0;
        Account.instance.EmpireStage = 0;
        StageImage.texture = StageSprite[0];
        HeadquarterLocation = null;
        MapManager.instance.mapInspector.PlaceEmpireBtn.gameObject.SetActive(true);

        foreach (Text txt in empireLevelDisplay) {
            txt.text = Account.instance.EmpireStage.ToString();
        }
        lvlUpScreen.gameObject.SetActive(false);


        Save();
        Account.instance.Save();
    }

    /// <summary>
    /// Records the city as the base and marks the empire unlocked. It also enlarges the city's map
    /// node from 20x20 to 50x50 and gives it the stage icon; removeHeadquarters puts the node back
    /// to 20x20.
    /// </summary>
    public void setHQ(CityInfo HQ) {
        Debug.Log("EMPIRE unlocked");
        HeadquarterLocation = HQ;
        Account.instance.BaseLocation = HQ.cityIndex;
        Account.instance.empireUnlocked = 1;
        StageImage.texture = StageSprite[Mathf.Clamp(Account.instance.EmpireStage - 1, 0, 4)];
        EmpireStats.gameObject.SetActive(true);
        Debug.Log(HQ);
        Debug.Log(HQ.myNode);
        Debug.Log(HQ.myNode.theImage.GetComponent<Image>());
        Image newHQ_Image = HQ.myNode.theImage.GetComponent<Image>();
        HQ.myNode.theImage.sizeDelta = new Vector2(50, 50);
        newHQ_Image.sprite = StageSpriteicon[Mathf.Clamp(Account.instance.EmpireStage - 1, 0, 4)];
        newHQ_Image.color = Color.white;
    }

    /// <summary>
    /// Charges each entry in OwnedTruckers its wage once, then restarts the one-day timer from now.
    /// </summary>
    public void PayEmployees() {
        foreach (TruckerSlot truck in EmployeeManager.instance.OwnedTruckers) {
            Account.instance.LoseSoftCurrency(truck.myData.truckerWage);
        }

        SetEmpireBalance();
        lastChecked = System.DateTime.Now;
        UpdateMonthTime();
    }

    /// <summary>
    /// Only Hired slots count toward the employee number and the monthly cost shown; the earned and
    /// profit figures come straight from Account.
    /// </summary>
    public void SetEmpireBalance() {
        // set local variables
        int EmployeeCount = 0;
        int MonthleyPayrise = 0;

        // loop through the employees to check on their drive
        foreach (TruckerSlot t in EmployeeManager.instance.OwnedTruckers) {
            if (t.myState == SlotState.Hired) {
                EmployeeCount++;
                MonthleyPayrise += t.myData.truckerWage;
            }
        }

        // now set to the correct texts
        amountEmployeesLoc.text = EmployeeCount.ToString();
        totalCashEarnedLoc.text = Account.instance.totalCashEarned.ToString();
        monthleyBalancePlusLoc.text = Account.instance.monthleyProfit.ToString();
        monthleyBalanceMinLoc.text = MonthleyPayrise.ToString();
    }

    public void OverduePay() {
        // start by getting the time spent
        int daysPassed = (int)(DateTime.Now - lastChecked).TotalDays;
        Debug.Log(daysPassed);
        // NOW PAY FOR THE SPOT THAT THAT HAS PASSED
        for (int i = 0; i < daysPassed; i++) {
            PayEmployees();
            Debug.Log("paying employees");
        }
    }

    void OnApplicationQuit() {
        Save();
    }

    public void Save() {
        // DateTime.ToBinary keeps the value exactly. It is stored as a string because PlayerPrefs
        // has no long type.
        PlayerPrefs.SetString("lastPayDay", lastChecked.ToBinary().ToString());
        for (int i = 0; i < this.ToCheck.Count; i++) {
            PlayerPrefs.SetInt("beingAButton" + i, ToCheck[i].isGone ? 1 : 0);
        }
    }

    void Load() {
        // LOAD THE TIME PREF
        long lastPayDay = Convert.ToInt64(PlayerPrefs.GetString("lastPayDay", "0"));
        Debug.Log(lastPayDay);
        lastChecked = DateTime.FromBinary(lastPayDay);
        Debug.Log(lastChecked);

        // A missing key reads as 0, so a first run starts the timer from now and saves it at once.
        if (lastPayDay == 0) { // so that it will reset at the beginning
            lastChecked = System.DateTime.Now;
            Save();
        }

        if (Account.instance.empireUnlocked == 1) {
            HeadquarterLocation = CityDatabase.instance.cityDataList[Account.instance.BaseLocation];
        }
        for (int i = 0; i < this.ToCheck.Count; i++) {
            // A missing key reads as 0, meaning not gone; unlock is then called on every button.
            this.ToCheck[i].isGone = (PlayerPrefs.GetInt("beingAButton" + i) != 0);
            this.ToCheck[i].unlock();
        }
    }
    #endregion
}
