/*
 * Holds the player's saved profile as a singleton: currencies, progress counters, license, control
 * scheme and flags. Awake loads it from PlayerPrefs, and Save writes it back, which also runs when
 * the application quits. Start turns the saved location indices into LocationManager entries on
 * GameData, so both of those must be ready by then. Earning or spending soft currency also updates
 * the lifetime and monthly totals and refreshes the top bar. CheckExperience turns enough
 * experience into a level, hard currency, a save and a level-up popup.
 */
using UnityEngine;

public class Account : MonoBehaviour
{
    /// <summary>
    /// Set by the first Account to wake; a later copy returns early and does not load.
    /// </summary>
    public static Account instance;
    public LicenseType License = LicenseType.None;
    public ControlType myControlType = ControlType.Arrows;
    public int SoftCurrency;
    public int HardCurrency;
    public int Fuel;
    public int Experience;
    public int MaxLevel;
    public int NoAds;
    public int totalCashEarned;
    public int monthleyProfit;
    public int monthleyCosts;
    public int BusinessRange;
    public int LastLocation;
    public int PlayerLevel;
    public int CurrentTruck;
    public int BaseLocation;
    public int EmpireStage;
    public int empireUnlocked;
    public int TutorialCompleted;
    public int EmpireTutorialCompleted;
    /// <summary>
    /// Minutes since midnight, read from the "CurrentTime" key. Save does not write this field; it
    /// stores GameData's Hour and Minute under that key instead.
    /// </summary>
    public int lastRecordedTime;

    public int SoundMuted;
    private void Awake()
    {
        // Only the first instance loads, so a duplicate in a later scene cannot overwrite values
        // already in memory.
        if (instance != null)
            return;
        instance = this;
        Load();
    }

    void Start()
    {
        // The base location is always the first LocationManager entry; the saved BaseLocation
        // index is not used here.
        GameData.instance.BaseLocation = LocationManager.instance.Locations[0];
        // LastLocation is an index into LocationManager.Locations, so it must be inside that
        // list's range.
        GameData.instance.LastLocation = LocationManager.instance.Locations[LastLocation];
    }

    public void GainSoftCurrency(int amount)
    {
        instance.SoftCurrency += amount;
        // Earnings count toward both the lifetime total and the monthly profit; spending adds only
        // to monthly costs.
        totalCashEarned += amount;
        monthleyProfit += amount;
        TopBar.instance.UpdateTopBar();
    }

    public void LoseSoftCurrency(int amount)
    {
        instance.SoftCurrency -= amount;
        monthleyCosts += amount;
        TopBar.instance.UpdateTopBar();
    }

    /// <summary>
    /// Grants at most one level per call, even if Experience covers several targets. For example,
    /// Experience 150 with target 100 gives one level and leaves 50.
    /// </summary>
    public void CheckExperience(int target)
    {
        if (Experience >= target)
        {
            PlayerLevel++;
            Experience = Experience - target;
            // Reaching MaxLevel exactly pays 10 hard currency; any other level-up pays 2.
            int hardGain = PlayerLevel == MaxLevel ? 10 : 2;
            HardCurrency += hardGain;
            Save();
            MenuManager.instance.topBar.UpdateTopBar();
            MenuManager.instance.ShowLevelUp(PlayerLevel, hardGain);
            AnalyticsManager.instance.CreateEvent("Level", "Level up to " + PlayerLevel);
        }
    }

    public enum LicenseType
    {
        None = -1,
        ClassA,
        ClassB,
        ClassC
    }

    public enum ControlType
    {
        SteeringWheel,
        Arrows,
        Tilt
    }

    public void Save()
    {
        PlayerPrefs.SetInt("SoftCurrency", SoftCurrency);
        PlayerPrefs.SetInt("HardCurrency", HardCurrency);
        PlayerPrefs.SetInt("Fuel", Fuel);
        PlayerPrefs.SetInt("Experience", Experience);
        PlayerPrefs.SetInt("NoAds", NoAds);
        PlayerPrefs.SetInt("totalCashEarned", totalCashEarned);
        PlayerPrefs.SetInt("monthleyProfit", monthleyProfit);
        PlayerPrefs.SetInt("monthleyCosts", monthleyCosts);
        PlayerPrefs.SetInt("licenseType", (int)License);
        PlayerPrefs.SetInt("BusinessRange", BusinessRange);
        PlayerPrefs.SetInt("controlType", (int)myControlType);
        PlayerPrefs.SetInt("BaseLocation", BaseLocation);
        PlayerPrefs.SetInt("empireIsUnlocked", empireUnlocked);
        PlayerPrefs.SetInt("EmpireStageLevel", EmpireStage);
        // Stores the position of GameData's current location in the list, the reverse of the
        // lookup in Start.
        PlayerPrefs.SetInt("LastLocation", LocationManager.instance.Locations.IndexOf(GameData.instance.LastLocation));
        PlayerPrefs.SetInt("PlayerLevel", PlayerLevel);
        PlayerPrefs.SetInt("CurrentTruck", CurrentTruck);
        // Saves the in-game clock as minutes; for example, 14:30 is stored as 870.
        PlayerPrefs.SetInt("CurrentTime", (GameData.instance.Hour * 60) + GameData.instance.Minute);
        PlayerPrefs.SetInt("SoundMuted", SoundMuted);
        PlayerPrefs.SetInt("TutorialCompleted", TutorialCompleted);
        PlayerPrefs.SetInt("EmpTutorialCompleted", EmpireTutorialCompleted);
        PlayerPrefs.Save();
    }

    public void Load()
    {
        SoftCurrency = PlayerPrefs.GetInt("SoftCurrency", 0);
        HardCurrency = PlayerPrefs.GetInt("HardCurrency", 0);
        Fuel = PlayerPrefs.GetInt("Fuel", 0);
        Experience = PlayerPrefs.GetInt("Experience", 0);
        NoAds = PlayerPrefs.GetInt("NoAds", 0);
        totalCashEarned = PlayerPrefs.GetInt("totalCashEarned", 0);
        monthleyProfit = PlayerPrefs.GetInt("monthleyProfit", 0);
        monthleyCosts = PlayerPrefs.GetInt("monthleyCosts", 0);
        License = (LicenseType)PlayerPrefs.GetInt("licenseType", 0);
        BusinessRange = PlayerPrefs.GetInt("BusinessRange", 0);
        myControlType = (ControlType)PlayerPrefs.GetInt("controlType", 1);
        BaseLocation = PlayerPrefs.GetInt("BaseLocation", 0);
        empireUnlocked = PlayerPrefs.GetInt("empireIsUnlocked", 0);
        EmpireStage = PlayerPrefs.GetInt("EmpireStageLevel", 0);
        // If no location was ever saved, play resumes at the base location index.
        LastLocation = PlayerPrefs.GetInt("LastLocation", BaseLocation);
        PlayerLevel = PlayerPrefs.GetInt("PlayerLevel", 0);
        CurrentTruck = PlayerPrefs.GetInt("CurrentTruck", 0);
        // The default of 720 minutes is 12:00 on the in-game clock.
        lastRecordedTime = PlayerPrefs.GetInt("CurrentTime", 720);
        SoundMuted = PlayerPrefs.GetInt("SoundMuted", 0);
        TutorialCompleted = PlayerPrefs.GetInt("TutorialCompleted", 0);
        EmpireTutorialCompleted = PlayerPrefs.GetInt("EmpTutorialCompleted", 0);
    }

    void OnApplicationQuit()
    {
        Save();
    }
}
