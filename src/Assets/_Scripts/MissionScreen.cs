/*
 * Drives the mission menu: a category bar switches between the missions, achievements and
 * daily-missions panels, and choosing a mission fills a shared description panel before the game
 * starts. OpenMissionSelection is the entry point; it generates missions when none exist, sets the
 * day/night locks and opens a category. The selection methods each set curMission and curCard, and
 * then call SelectMission(Mission) to fill the goal and reward texts. RentTruck and AcceptMission
 * hand that curMission to GameData and start the game. While the daily panel is visible,
 * FixedUpdate counts down each daily mission's one-hour cooldown.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MissionScreen : MonoBehaviour
{
	/// <summary>
	/// Set by the first call to Init; later instances keep the existing one and leave themselves
	/// active.
	/// </summary>
	public static MissionScreen instance;
	
    public GameObject CategoryBar;
    public Sprite selectedCategoryImage;
    public Sprite normalCategoryImage;
    /// <summary>
    /// The panel currently shown under the category bar, or null after GoBack, which makes the next
    /// SelectCategory hide all three panels first.
    /// </summary>
    private GameObject curCategoryScreen;
    /// <summary>
    /// Indexed the same way as SelectCategory: 0 missions, 1 achievements, 2 dailies.
    /// </summary>
    public List<Image> CategoryButtons = new List<Image>();

    [Header("Mission Selection:")]
    public GameObject MissionSelection;
    /// <summary>
    /// Entry 0 is the daytime mission type and entry 1 the night type; OpenMissionSelection locks
    /// whichever does not match isDay.
    /// </summary>
    public List<MissionCard> missionCards = new List<MissionCard>();
    public Button MissionsButton;
    public GameObject MissionDescription;

    [Header("Daily Mission Selection:")]
    public GameObject DailyMissionSelection;
    /// <summary>
    /// Filled in order by SelectMissionType, so it needs at least as many cards as there are
    /// generated missions in one category.
    /// </summary>
    public List<MissionCard> categoryCards = new List<MissionCard>();
    /// <summary>
    /// Read with the same index as Database.instance.AllDailies, so both lists must be in the same
    /// order.
    /// </summary>
    public List<DailyMissionCard> dailyMissionCards = new List<DailyMissionCard>();
    public MissionCard curDailyCard;
    public List<Sprite> ClassSprites = new List<Sprite>();
    public List<Sprite> CategorySprites = new List<Sprite>();

    [Header("Achievement Selection:")]
    public GameObject AchievementSelection;

    [Space(10)]
    public Text Title;
    public Text Description;
    public Text StartGoal;
    public Text PickupGoal;
    public Text DeliverGoal;
    public Text CashReward;
    public Text XPReward;
    public Text CashBonusReward;
    public GameObject BonusObject;

    private MissionManager.Mission curMission;
    private MissionCard curCard;
    /// <summary>
    /// Written by OpenMissionSelection and read by SelectMissionType to refuse the mission type
    /// that is locked at this time of day.
    /// </summary>
    private bool isDay = true;

    public GameObject RentATruck;

    public void Init()
    {
        if (instance != null)
        {
            return;
        }

        instance = this;
        gameObject.SetActive(false);
    }

    void FixedUpdate()
    {
        // The countdown only runs while the daily panel is visible; cooldowns that expire while it
        // is hidden are cleared the next time it is shown.
        if (DailyMissionSelection.activeSelf)
        {
            for (int i = 0; i < Database.instance.AllDailies.Count; i++)
            {
                if (Database.instance.AllDailies[i].cooldownStarted)
                {
                    DailyMission daily = Database.instance.AllDailies[i];
                    int days = System.DateTime.Now.DayOfYear;
                    // Any change of day of year ends the cooldown outright, even if less than an
                    // hour has passed across midnight.
                    if (Mathf.Abs(days - daily.cooldownStartDay) > 0)
                    {
                        TimerCompleted(daily,i);
                    }
                    else
                    {
                        int cooldownTimeInSeconds = 3600; //60 minutes = cooldown time.
                        // Seconds since midnight, comparable with cooldownStartTime. Example: a
                        // cooldown started at 10:00:00 (36000) and checked at 10:20:00 (37200)
                        // leaves 36000 + 3600 - 37200 = 2400 seconds, shown as 0:40:00.
                        int currentTime = (System.DateTime.Now.Hour * 3600) + (System.DateTime.Now.Minute * 60) + (System.DateTime.Now.Second);
                        int timeLeft = (daily.cooldownStartTime + cooldownTimeInSeconds) - currentTime;
                        if (daily.cooldownStartTime + cooldownTimeInSeconds <= currentTime)
                        {
                            //Cooldown completed
                            TimerCompleted(daily, i);
                        }
                        else
                        {
                            dailyMissionCards[i].Timer.gameObject.SetActive(true);
                            dailyMissionCards[i].Timer.text = "New reward in: \n " + string.Format("{0:0}:{1:00}:{2:00}", Mathf.Floor(timeLeft / 3600), Mathf.Floor((timeLeft % 3600) / 60), Mathf.Floor(timeLeft % 3600 % 60));
                        }
                    }                
                }
            }
        }
    }

    void TimerCompleted(DailyMission mission, int index)
    {
        // Clearing the flag and saving lets SelectDailyMission accept this daily again, including
        // after a restart.
        mission.cooldownStarted = false;
        dailyMissionCards[index].Timer.gameObject.SetActive(false);
        Database.instance.SaveDailies();
    }

    public void OpenMissionSelection(int toCategory = 1)
    {
        // A value of -1 only logs and returns, before any missions are generated or panels
        // changed.
        if (toCategory == -1)
        {
            //Christmas
            Debug.Log("CHristmas!");
            return;
        }


        Debug.Log("OpenMissionSelection - toCategory : " + toCategory);
        // Missions and dailies are generated only when the list is empty, so reopening the screen
        // keeps the same set.
        if (GameData.instance.GeneratedMissions.Count == 0)
        {
            MissionManager.instance.GenerateMissions();
            MissionManager.instance.GenerateDailies();
        }
        SetLabels();
        MissionSelection.SetActive(false);
        MissionsButton.interactable = true;
        DailyMissionSelection.SetActive(true);
        AchievementSelection.SetActive(false);
        CategoryBar.SetActive(true);

        // The default of 1 opens the achievements panel, not the missions panel.
        SelectCategory(toCategory);

        // The value divided by 60 must be 6 to 18 to count as day; 5 and 19 and beyond count as
        // night.
        int time = Account.instance.lastRecordedTime / 60;
        if(time > 5 && time < 19)
        {
            //Normal day
            isDay = true;
        }
        else
        {
            //Night
            isDay = false;
        }
        missionCards[0].SetLocked(!isDay);
        missionCards[1].SetLocked(isDay);

        MissionDescription.SetActive(false);
        FadeManager.instance.DoFade(null, GetComponent<CanvasGroup>() ,null);
    }

    public void SetLabels()
    {
        //Generate labels
        int totalTypesOfCategories = System.Enum.GetValues(typeof(MissionManager.MissionCategory)).Length;
        for (int i = 0; i < totalTypesOfCategories; i++)
        {
            MissionManager.MissionCategory cat = (MissionManager.MissionCategory) i;

            string catName = cat.ToString();
            char[] arr = catName.ToCharArray();

            int extraLength = 0;
            for (int x = 1; x < arr.Length; x++)
            {
                if (char.IsUpper(arr[x]))
                {
                    catName = catName.Insert(x + extraLength, " ");
                    extraLength++;
                }
            }
        }
    }

    public void SelectCategory(int index)
    {
        // Every button is reset first, so exactly one button shows the selected sprite at the end.
        foreach(Image b in CategoryButtons)
        {
            b.sprite = normalCategoryImage;
        }

        GameObject enableCategoryScreen = null;
        Debug.Log("SelectCategory - Index : " + index);

        // With no current panel, all three are hidden so that only the chosen one stays visible.
        if (!curCategoryScreen)
        {
            MissionSelection.SetActive(false);
            DailyMissionSelection.SetActive(false);
            AchievementSelection.SetActive(false);
        }

        //Missions
        if(index == 0)
        {
            enableCategoryScreen = MissionSelection;
        }
        else if(index == 1)
        {
            enableCategoryScreen = AchievementSelection;
            AchievementMenu.instance.OpenAchievementMenu();
        }
        else if(index == 2)
        {
            enableCategoryScreen = DailyMissionSelection;
        }

        // index must be 0, 1 or 2 and valid for CategoryButtons; other values leave
        // enableCategoryScreen null.
        if (curCategoryScreen)
        {
            curCategoryScreen.SetActive(false);
        }

        enableCategoryScreen.SetActive(true);
        curCategoryScreen = enableCategoryScreen;

        CategoryButtons[index].sprite = selectedCategoryImage;
    }

    public void SelectMissionType(int index)
    {
        MissionManager.MissionCategory selectedType = (MissionManager.MissionCategory)index;

        //Check if locked
        if(selectedType == 0 && !isDay)
        {
            return;
        }
        else
        {
            if (selectedType == MissionManager.MissionCategory.DeliveryMissionNight && isDay)
            {
                return;
            }
        }

        List<MissionManager.Mission> temp = new List<MissionManager.Mission>();
        foreach (MissionManager.Mission m in GameData.instance.GeneratedMissions)
        {
            if (m.curCategory == selectedType)
            {
                temp.Add(m);
            }
        }

        // Cards are filled in the order of GeneratedMissions, and the first match becomes curCard
        // and curMission before SelectMission(0) runs.
        for (int i = 0; i < temp.Count; i++)
        {
            categoryCards[i].SetMission(temp[i]);

            if (i == 0)
            {
                curCard = categoryCards[i];
                curMission = temp[i];
            }
        }

        //Set description
        Title.text = Constants.instance.CategoryTitles[index];
        Description.text = Constants.instance.CategoryDescriptions[index];

        //Enable Cards - Disable Daily Mission card
        foreach(MissionCard m in categoryCards)
        {
            m.gameObject.SetActive(true);
            m.SetSelected(false);
        }
        curDailyCard.gameObject.SetActive(false);

        SelectMission(0);
        CategoryBar.SetActive(false);

        // Fades the selection panel out and the description panel in, and hides the category bar
        // while a mission is shown.
        FadeManager.instance.DoFade(MissionSelection.GetComponent<CanvasGroup>(), MissionDescription.GetComponent<CanvasGroup>(), null);
    }

    public void GoBack()
    {
        //Go back to the Selected category menu 
        if (curCategoryScreen == DailyMissionSelection && MissionDescription.gameObject.activeSelf)
        {
            CategoryBar.SetActive(true);
            FadeManager.instance.DoFade(MissionDescription.GetComponent<CanvasGroup>() ,DailyMissionSelection.GetComponent<CanvasGroup>(), null);
        }
        //Mission selection
        else if (MissionDescription.activeSelf)
        {
            CategoryBar.SetActive(true);
            FadeManager.instance.DoFade(MissionDescription.GetComponent<CanvasGroup>(), MissionSelection.GetComponent<CanvasGroup>(), null);
        }
        else
        {
            FadeManager.instance.DoFade(gameObject.GetComponent<CanvasGroup>(), null, null);
        }

        // Clearing it makes the next SelectCategory hide every panel before showing one.
        curCategoryScreen = null;

    }

    public void SelectMission(int index)
    {
        //Set selected
        curCard.SetSelected(false);
        curCard = categoryCards[index];
        curCard.SetSelected(true);
        curMission = curCard.curMission;
        SelectMission(curMission);
    }

    public void SelectDailyMission(int index)
    {
        // A daily still cooling down or above the player's license level is ignored without
        // feedback.
        if(Database.instance.AllDailies[index].cooldownStarted)
        {
            return;
        }

        curMission = GameData.instance.GeneratedDailyMissions[index];
        if(Account.instance.License < curMission.curDaily.licenseRequired)
        {
            return;
        }

        //Enable Cards - Disable Daily Mission card

        foreach (MissionCard m in categoryCards)
        {
            m.gameObject.SetActive(false);
        }
        curDailyCard.gameObject.SetActive(true);

        //Set description
        Title.text = Constants.instance.CategoryTitles[0];
        Description.text = Constants.instance.CategoryDescriptions[0];
        curDailyCard.SetMission(curMission);

        SelectMission(curMission);
        CategoryBar.SetActive(false);

        FadeManager.instance.DoFade(DailyMissionSelection.GetComponent<CanvasGroup>(), MissionDescription.GetComponent<CanvasGroup>(), null);
    }

    public void SelectMission(MissionManager.Mission curMission)
    {
        StartGoal.text = "Start in <color=orange>" + curMission.startLocation.gameObject.name + "</color>";
        PickupGoal.text = "Pick up the cargo in <color=orange>" + curMission.cargoLocation.gameObject.name + "</color>";
        DeliverGoal.text = "Deliver the cargo to <color=orange>" + curMission.endLocation.gameObject.name + "</color>";

        Debug.Log("SELECT MISSION");

        if (BonusObject != null)
        {
            BonusObject.SetActive(false);
        }

        // The bonus is the extra share above 1x, truncated to an int: a reward of 1000 with a
        // multiplier of 1.5 shows "+ 500 Bonus cash!".
        if (Database.instance.AllTrucks[Account.instance.CurrentTruck].myStats.GoldMultiplier > 1.0f)
        {
            BonusObject.SetActive(true);
            CashBonusReward.text = "+ " + ((int) (curMission.Reward * (Database.instance.AllTrucks[Account.instance.CurrentTruck].myStats.GoldMultiplier - 1))).ToString() + " Bonus cash!" ;
        }

        XPReward.text = curMission.XPReward.ToString() + " XP";
        CashReward.text = curMission.Reward.ToString() + ",-";
  
    }

    public void RentTruck()
    {
        // Renting switches to truck 1 and halves both rewards of the current mission before it is
        // accepted.
        MissionManager.instance.truckRented = true;

        Account.instance.CurrentTruck = 1;
        curMission.Reward = curMission.Reward/2;
        curMission.VideoReward = curMission.VideoReward / 2;

        Debug.Log("renttruck called");
        AcceptMission();
    }

	public void AcceptMission()
	{
        // The chosen mission is stored before the game starts, so the game reads the values as
        // changed here (e.g. by RentTruck).
        GameData.instance.UpdateMission(curMission);
        MenuManager.instance.StartGame();
		gameObject.SetActive (false);
	}
}
