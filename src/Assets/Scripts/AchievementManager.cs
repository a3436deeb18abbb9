/*
 * Tracks staged achievements, advances them as gameplay reports progress by type, and stores each
 * one's progress in PlayerPrefs. Awake sets the shared instance and loads saved state. The by-type
 * IncrementAchievement hands each matching incomplete achievement to the per-achievement overload
 * and then saves everything. When a stage goal is met, that stage is marked unclaimed, the menu is
 * notified and an analytics event is sent.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager : MonoBehaviour
{
    public static AchievementManager instance;
    public Color CompletedColor;

    public List<Achievement> Achievements = new List<Achievement>();

    [System.Serializable]
    public class Achievement
    {
        public string Name;
        public AchievementType achievementType;
        public string Description;
        public Sprite Icon;
        public int Stages;
        public int curStage;
        public int curAmount;
        public bool Completed;
        public bool UnclaimedReward;
        public int UnclaimedStage;
        public List<int> Goals = new List<int>();
        public List<int> Rewards = new List<int>();
        public List<string> Titles = new List<string>();
    }

    public enum AchievementType
    {
        None = 0,
        DriveDistance,
        Refuel,
        CompleteMission,
        BuyTruck,
        BuyIAP,
        SpendGold,
        FullyUpgradeTruck,
        GetLicense,
        EmpireUpgrade,
        PlayTime,
        DailyMission,
        EmpireStart,
        HireTrucker,
        FreeRide,
        TutorialComplete,
    }

    private void Awake()
    {
        // A later manager leaves the existing instance in place and skips Load.
        if (instance != null)
            return;
        instance = this;
        Load();
    }

    

    public void IncrementAchievement(AchievementType type, int amount)
    {

        foreach (Achievement ach in Achievements)
        {
            if (!ach.Completed && ach.achievementType == type)
            {
                IncrementAchievement(ach, amount);
            }
        }

        // Saves every achievement once after all the matches are updated, not once per match.
        Save();
    }

    public void IncrementAchievement(Achievement ach, int amount)
    {
        if (ach.Completed)
            return;
        // Progress adds up across stages and is never reset when a stage is passed.
        ach.curAmount += amount;

        int amountToUse = ach.curAmount;

        if(ach.achievementType == AchievementType.PlayTime)
        {
            // PlayTime goals are compared in whole units of 60 because of integer division, e.g.
            // curAmount 125 becomes 2.
            amountToUse = amountToUse / 60;
        }

        // Only one stage can advance per call, even if the amount passes several goals. The early
        // return on Completed keeps curStage below Goals.Count, so this index stays in range.
        if (ach.Goals[ach.curStage] <= amountToUse)
        {
            ach.UnclaimedReward = true;
            // Only one unclaimed stage is kept, so a later stage overwrites an earlier one that
            // was never claimed.
            ach.UnclaimedStage = ach.curStage;
            ach.curStage++;
            // With three goals, the achievement completes when the third stage is reached.
            if (ach.curStage == ach.Goals.Count)
            {
                ach.Completed = true;
            }
            if (GameData.instance.GameStarted)
            {
                MenuManager.instance.NewAchievement = true;
            }
            else
            {
                MenuManager.instance.OpenAchievementPopup();
            }
            
            AnalyticsManager.instance.CreateEvent("Achievement", "Completed: " + ach.Name);
        }
    }

    public void Save()
    {
        foreach (Achievement ach in Achievements)
        {
            // Keys are the achievement Name plus the field name, so two achievements with the same
            // Name share saved values.
            PlayerPrefs.SetInt(ach.Name + "curStage", ach.curStage);
            PlayerPrefs.SetInt(ach.Name + "curAmount", ach.curAmount);
            PlayerPrefs.SetInt(ach.Name + "Completed", ach.Completed ? 1 : 0);
            PlayerPrefs.SetInt(ach.Name + "UnclaimedReward", ach.UnclaimedReward ? 1 : 0);
            PlayerPrefs.SetInt(ach.Name + "UnclaimedStage", ach.UnclaimedStage);
        }
    }

    public void Load()
    {
        foreach (Achievement ach in Achievements)
        {
            // Missing keys fall back to 0 or false, which gives a fresh achievement.
            ach.curStage = PlayerPrefs.GetInt(ach.Name + "curStage", 0);
            ach.curAmount = PlayerPrefs.GetInt(ach.Name + "curAmount", 0);
            ach.Completed = PlayerPrefs.GetInt(ach.Name + "Completed", 0) == 1;
            ach.UnclaimedReward = PlayerPrefs.GetInt(ach.Name + "UnclaimedReward", 0) == 1;
            ach.UnclaimedStage = PlayerPrefs.GetInt(ach.Name + "UnclaimedStage", 0);
        }
    }
}
