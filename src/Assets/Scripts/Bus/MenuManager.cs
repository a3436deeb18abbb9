/*
 * Drives the main menu scene: it shows and hides the menu panels, special-offer packs, social
 * reward buttons, the rating prompt and the achievement popup, and it starts the game modes. Awake
 * sets up the child panels and hides the popups, and Start then builds the menu through SetMenu.
 * Most popups fade through FadeManager. Screen names go to AnalyticsManager whenever the visible
 * panel changes. Player state lives in Account, GameData and PlayerPrefs, and several methods both
 * read and write the same PlayerPrefs flags. The static instance gives other scripts a way to
 * reach this object, and the first instance to wake claims it.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using System;
using SidarLoadingScreen;
using WelbeVel.Rateme;
using WelbeVel.Common;

public class MenuManager : MonoBehaviour
{
    public static MenuManager instance;

    public GameObject Background;
    public GameObject MainMenu;
    public MissionScreen missionScreen;
    public TopBar topBar;
    public Garage garage;
    public ConfirmPurchase confirmPurchase;
    public GameObject Shop;
    public GameObject QuitConfirm;
    public GameObject RateScreen;
    public LevelUpScreen levelUpScreen;
    public LicenseUpgrade licenseUpgrade;
    public AchievementMenu achievementMenu;
    public GameObject AchievementPopup;
    public CustomizationHandler customization;
    public TutorialManager tutorialManager;
    public GameObject VideoError;
    public ChristmasPopup christmasPopup;

    public Canvas topCanvas;
    public Canvas mainCanvas;

    public GameObject MenuCamera;
    public GameObject MenuTrucks;
    public GameObject MenuAudio;

    public GameObject FacebookButton;
    public GameObject InstagramButton;
    public UnibillMenuItem SpecialTruckOffer;
    public UnibillPack[] SpecialOffers = new UnibillPack[0];
    public Toggle CareerToggle;
    public RectTransform CareerPopup;
    Tween careerTween;
    public GameObject CareerTooltip;
    public int AdAfterGarageClicks = 3;
    /// <summary>
    /// Starts at 3 and is reset to 3 by every SetMenu. With the default AdAfterGarageClicks of 3,
    /// the first OpenGarage after the menu is shown raises it to 4, which takes the GarageAfterAd
    /// path.
    /// </summary>
    int garageAdCounter = 3;
    public bool AskToRate;
    public bool NewAchievement;
    public Color MenuAmbientLight;
    public Color GameAmbientLight;
    bool toEmpire = false;

    public AudioSource AchievementSound;

    #region Unity Methods

    /// <summary>
    /// A later instance returns early, so only the first one initializes the panels and claims the
    /// static instance. The panels are set up here so they are ready before any Start code touches
    /// them.
    /// </summary>
    void Awake()
    {
        if (instance != null) {
            return;
        }
        instance = this;
        missionScreen.Init();
        topBar.Init();
        garage.Init();
        confirmPurchase.Init();
        licenseUpgrade.Init();
        achievementMenu.Init();
        RateScreen.SetActive(false);
        AchievementPopup.SetActive(false);
        VideoError.SetActive(false);
        MenuTrucks.SetActive(false);

        FindObjectOfType<FadeManager>().Init();
    }

    // Use this for initialization
    void Start() {
        SetMenu();
        // Stores 0 when the key did not exist yet, as on the first launch, and 1 on every later
        // launch.
        PlayerPrefs.SetInt("vginstsecondtime", PlayerPrefs.HasKey("vginstsecondtime") ? 1 : 0);
        christmasPopup.CheckPopup();
    }

#endregion

    #region Background

    /// <summary>
    /// Restores the menu to its resting state each time it is shown: the career popup is closed,
    /// the rating prompt and level-up are checked, liked social buttons are hidden, a special offer
    /// is picked, and any pending achievement popup is opened.
    /// </summary>
    public void SetMenu() {
        MainMenu.SetActive(true);
        topBar.gameObject.SetActive(true);
        QuitConfirm.SetActive(false);

        CareerTooltip.SetActive(false);
        // The hidden position is one popup height below its open position at Y = 0, where
        // ToggleCareer slides it.
        CareerPopup.transform.localPosition = new Vector3(0, -CareerPopup.sizeDelta.y, 0);
        CareerToggle.isOn = false;
        CheckAskForRating();

        CheckLevelUp();
        MenuAudio.SetActive(true);
        if (PlayerPrefs.GetInt("LikedOnFacebook", 0) == 1)
            FacebookButton.SetActive(false);
        if (PlayerPrefs.GetInt("LikedOnInstagram", 0) == 1)
            InstagramButton.SetActive(false);
        SetSpecialOffers();
        if (NewAchievement)
            OpenAchievementPopup();
        AnalyticsManager.instance.CreateScreen("Main Menu");

        garageAdCounter = 3;
    }

    public void StartGame() {
        RenderSettings.ambientSkyColor = GameAmbientLight;
        LoadingScreen.Instance.Load("CityScene");
    }

    /// <summary>
    /// Picks a new offer after a purchase. A pack counts if it is consumable or not yet owned,
    /// meaning its ID key in PlayerPrefs is 0. The pack just bought is left out so the offer
    /// changes. If nothing else qualifies, the bought pack comes back when it still qualifies. For
    /// example, with A just bought as a consumable and B owned and non-consumable, the list is
    /// empty at first, then A is added back.
    /// </summary>
    public void RefreshSpecialOffers(UnibillPack packLastBought) {
        List<UnibillPack> unboughtPacks = new List<UnibillPack>();
        foreach (UnibillPack pack in SpecialOffers) {
            if (PlayerPrefs.GetInt(pack.ID, 0) == 0 || !pack.NonConsumable)
                if (pack != packLastBought)
                    unboughtPacks.Add(pack);
        }
        if (unboughtPacks.Count == 0) {
            if (PlayerPrefs.GetInt(packLastBought.ID, 0) == 0 || !packLastBought.NonConsumable)
                unboughtPacks.Add(packLastBought);
        }
        if (unboughtPacks.Count != 0) {
            SpecialTruckOffer.myPack = unboughtPacks[UnityEngine.Random.Range(0, unboughtPacks.Count)];
            SpecialTruckOffer.SetPack();
            SpecialTruckOffer.gameObject.SetActive(true);
        }
        else
            SpecialTruckOffer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses the same qualifying rule as RefreshSpecialOffers but excludes nothing, and hides the
    /// offer button when no pack qualifies.
    /// </summary>
    public void SetSpecialOffers() {
        List<UnibillPack> unboughtPacks = new List<UnibillPack>();
        foreach (UnibillPack pack in SpecialOffers) {
            if (PlayerPrefs.GetInt(pack.ID, 0) == 0 || !pack.NonConsumable)
                unboughtPacks.Add(pack);
        }
        if (SpecialTruckOffer != null) {
            if (unboughtPacks.Count == 0)
                SpecialTruckOffer.gameObject.SetActive(false);
            else {
                SpecialTruckOffer.myPack = unboughtPacks[UnityEngine.Random.Range(0, unboughtPacks.Count)];
                SpecialTruckOffer.SetPack();
                SpecialTruckOffer.gameObject.SetActive(true);
            }
		}
    }

    public void SetEmpire(bool state) {
        toEmpire = state;
        CallbackSetEmpire();
    }

    /// <summary>
    /// Showing the empire screen during a started game sets the time scale to 0, which pauses
    /// gameplay, and leaving it sets the scale back to 1 and swaps the top bar buttons. Outside a
    /// game, leaving only reports the current menu screen to analytics.
    /// </summary>
    void CallbackSetEmpire() {
        topCanvas.gameObject.SetActive(true);
        mainCanvas.gameObject.SetActive(toEmpire);
        if (toEmpire) {
            EmpireManager.instance.UpdateMonthTime();
            AnalyticsManager.instance.CreateScreen("Empire");
            if (GameData.instance.GameStarted)
                Time.timeScale = 0;
            else
                Time.timeScale = 1;
        }
        else {
            if (GameData.instance.GameStarted) {
                topBar.EmpireBtn.gameObject.SetActive(true);
                topBar.TruckgameBtn.gameObject.SetActive(false);
                Time.timeScale = 1;
                topBar.gameObject.SetActive(false);
            }
            else {
                instance.CheckCurrentScreen();
            }
        }
    }

    public void SetGame() {
        MainMenu.SetActive(false);
        topBar.gameObject.SetActive(false);
        MenuAudio.SetActive(false);
        GameManager.instance.Mute(false);
        RenderSettings.ambientSkyColor = GameAmbientLight;
    }

    public void DisableSounds(bool state)
    {
        Account.instance.SoundMuted = state ? 1 : 0;
        Account.instance.Save();
        Mute(state);
    }

    /// <summary>
    /// A request to unpause is ignored while the saved SoundMuted setting is 1, so only
    /// DisableSounds can turn sound back on once the player has muted it.
    /// </summary>
    public void Mute(bool state) {
        if(!state && Account.instance.SoundMuted == 1) return;
        AudioListener.pause = state;
    }

    public void OpenAchievementPopup() {
        NewAchievement = false;
        FadeManager.instance.DoFade(null, AchievementPopup.GetComponent<CanvasGroup>());
        Debug.Log("Play");
        AchievementSound.Play();
        // The popup closes after 5 seconds. Invoke uses the method name as a string, so renaming
        // CloseAchievementPopup breaks this timer silently.
        Invoke("CloseAchievementPopup", 5);
    }

    public void CloseAchievementPopup() {
        FadeManager.instance.DoFade(AchievementPopup.GetComponent<CanvasGroup>(), null);
    }

    public void OpenAchievementMenu() {
        // Cancels the pending auto-close so it cannot fade the popup after it has already been
        // hidden here.
        this.CancelInvoke("CloseAchievementPopup");
        AchievementPopup.SetActive(false);
        missionScreen.OpenMissionSelection(1);
    }

    #endregion

    #region Mission Selection

    public void PlayCareer() {
        missionScreen.OpenMissionSelection(0);
        CareerTooltip.SetActive(false);
        CareerPopup.transform.localPosition = new Vector3(0, -CareerPopup.sizeDelta.y, 0);
        CareerToggle.isOn = false;
    }

    /// <summary>
    /// While the tutorial is unfinished, switching the toggle on starts the tutorial instead of
    /// opening the popup. Any running slide is killed first so two tweens never move the popup's Y
    /// at once. Opening takes 1 second and fades in the tooltip when it ends, while closing hides
    /// the tooltip at once.
    /// </summary>
    public void ToggleCareer(bool state) {
        if (state && Account.instance.TutorialCompleted == 0) {
            TutorialManager.instance.StartTutorial();
        }
        else {
            if (careerTween != null)
                careerTween.Kill();
            if (state) {
                careerTween = CareerPopup.DOLocalMoveY(0, 1).OnComplete(SetCareerTooltip);
            }
            else {
                careerTween = CareerPopup.DOLocalMoveY(-CareerPopup.sizeDelta.y, 1);
                CareerTooltip.SetActive(false);
            }
        }
    }

    public void SetCareerTooltip() {
        FadeManager.instance.DoFade(null, CareerTooltip.GetComponent<CanvasGroup>());
    }

    /// <summary>
    /// Realistic mode requires a finished tutorial, whereas PlayArcade goes straight to mission
    /// selection.
    /// </summary>
    public void PlayRealistic() {
        if (Account.instance.TutorialCompleted == 0) {
            TutorialManager.instance.StartTutorial();
        }
        else {
            GameData.instance.gameState = GameData.GameState.Realistic;
            PlayCareer();
        }
    }

    public void PlayArcade() {
        GameData.instance.gameState = GameData.GameState.Arcade;
        PlayCareer();
    }

    /// <summary>
    /// Free ride skips mission selection: an empty mission is stored and the city scene loads
    /// directly.
    /// </summary>
    public void PlayFreeRide() {
        GameData.instance.gameState = GameData.GameState.FreeRide;
        GameData.instance.UpdateMission(new MissionManager.Mission());
        StartGame();
    }

    public void OpenVideoError() {
        FadeManager.instance.DoFade(null, VideoError.GetComponent<CanvasGroup>());
    }

    public void CloseVideoError() {
        FadeManager.instance.DoFade(VideoError.GetComponent<CanvasGroup>(), null);
    }

#endregion

    #region Upgrade

    public void OpenUpgradeLicense() {
        licenseUpgrade.OpenLicenseUpgrade();
    }

    #endregion


    #region Experience and Level

    /// <summary>
    /// The guard keeps ExperienceRequired from being indexed at or beyond MaxLevel. Below it, the
    /// experience needed for the current level is passed to Account to test for a level-up.
    /// </summary>
    public void CheckLevelUp() {
        if (Account.instance.PlayerLevel >= Account.instance.MaxLevel) return;
        int next = Constants.instance.ExperienceRequired[Account.instance.PlayerLevel];
        Account.instance.CheckExperience(next);
    }

    public void ShowLevelUp(int level, int reward) {
        levelUpScreen.ShowLevelUp(level, reward);
    }

#endregion

    #region Garage

    /// <summary>
    /// Counts garage visits. When the count reaches AdAfterGarageClicks, the garage opens through
    /// GarageAfterAd and the count goes back to 0. Otherwise it opens directly.
    /// </summary>
    public void OpenGarage() {
        garageAdCounter++;
        if (garageAdCounter >= AdAfterGarageClicks) {
            GarageAfterAd();
            garageAdCounter = 0;
        }
        else {
            garage.OpenGarage();
        }
    }

    public void GarageAfterAd()
    {
        Debug.Log("Garage open!");
        garage.OpenGarage();
    }

    public void OpenShop() {
        if (Shop.activeSelf)
            return;
        FadeManager.instance.DoFade(null, Shop.GetComponent<CanvasGroup>());
        UnibillManager.instance.OpenShop();
        AnalyticsManager.instance.CreateScreen("Shop");
    }

    /// <summary>
    /// Checks the panels in priority order, so customization wins over garage, and garage wins over
    /// the mission screen. A mission screen showing neither selection panel is reported as
    /// Achievements, and Main Menu is the fallback.
    /// </summary>
    public void CheckCurrentScreen() {
        string value;
        if (customization.gameObject.activeSelf) {
            value = "Customization";
        }
        else if (garage.gameObject.activeSelf) {
            value = "Garage";
        }
        else if (missionScreen.gameObject.activeSelf) {
            if (missionScreen.MissionSelection.activeSelf)
                value = "Missions";
            else if (missionScreen.DailyMissionSelection.activeSelf)
                value = "Daily Missions";
            else
                value = "Achievements";
        }
        else {
            value = "Main Menu";
        }
        AnalyticsManager.instance.CreateScreen(value);
    }

    public void CloseShop() {
        FadeManager.instance.DoFade(Shop.GetComponent<CanvasGroup>(), null);
        UnibillManager.instance.CloseShop();
        CheckCurrentScreen();
    }

#endregion

    #region Quit

    /// <summary>
    /// Sends a quit analytics event for the tutorial or for a mission, but not for free ride. A
    /// daily mission is labelled by its day and required license, and any other mission by its
    /// category. The rent ends and the game quits in every case.
    /// </summary>
    public void CloseToMenu() {
        if (GameData.instance.IsTutorial) {
            AnalyticsManager.instance.CreateEvent("Tutorial", "Quit");
            TutorialManager.instance.QuitTutorial();
        }
        else if (GameData.instance.gameState != GameData.GameState.FreeRide) {
            AnalyticsManager.instance.CreateEvent("Mission", "Quit: " +
                (GameData.instance.curMission.isDaily ? "Daily: " + GameData.instance.curMission.curDaily.CurrentDay + ", Class: " + GameData.instance.curMission.curDaily.licenseRequired : GameData.instance.curMission.curCategory.ToString()));
        }
        MissionManager.instance.endRent();
        GameManager.instance.QuitGame();
    }

    public void OpenQuitConfirm() {
        FadeManager.instance.DoFade(null, QuitConfirm.GetComponent<CanvasGroup>());
    }

    public void CloseQuitConfirm() {
        FadeManager.instance.DoFade(QuitConfirm.GetComponent<CanvasGroup>(), null);
    }

    public void Quit() {
        // Saves both stores before the application exits so progress is kept.
        Database.instance.Save();
        Account.instance.Save();
        Application.Quit();
    }

    #endregion

    #region Facebook Reward

    /// <summary>
    /// Opens the social page, grants 2 hard currency and saves it. The persisted flag makes SetMenu
    /// hide this button on every later visit, so the reward is granted once from the menu.
    /// </summary>
    public void Facebook()
    {
        Application.OpenURL("https://www.facebook.com/WelbeVel");
        Account.instance.HardCurrency += 2;
        Account.instance.Save();
        PlayerPrefs.SetInt("LikedOnFacebook", 1);
        FacebookButton.SetActive(false);
        instance.topBar.UpdateTopBar();
        AnalyticsManager.instance.CreateEvent("Social", "Facebook");
    }

    /// <summary>
    /// Works like Facebook: it grants 2 hard currency once and then hides the button for good
    /// through the LikedOnInstagram flag.
    /// </summary>
    public void Instagram() {
        Application.OpenURL("https://instagram.com/welbevel/");
        Account.instance.HardCurrency += 2;
        Account.instance.Save();
        PlayerPrefs.SetInt("LikedOnInstagram", 1);
        InstagramButton.SetActive(false);
        instance.topBar.UpdateTopBar();
        AnalyticsManager.instance.CreateEvent("Social", "Instagram");
    }

    #endregion

    #region Rating

    /// <summary>
    /// The prompt opens only while AskToRate is set and the player has never rated, since Rate
    /// stores NoRate = 1 permanently.
    /// </summary>
    public void CheckAskForRating() {
        if (PlayerPrefs.GetInt("NoRate", 0) == 0 && AskToRate) {
            OpenRate();
        }
    }

    public void OpenRate() {
        RatemeHandler.Instance.SecureShowNow();
    }

    public void Rate() {
        // Opens the store listing for this app's bundle ID, then stores NoRate so
        // CheckAskForRating never prompts again.
        Application.OpenURL("market://details?id=" + vg_interstitial.GBundleId);
        PlayerPrefs.SetInt("NoRate", 1);
        AskToRate = false;
        AnalyticsManager.instance.CreateEvent("RateGame", "");
        CloseRate();
        AnalyticsManager.instance.CreateEvent("Social", "RateF");
    }

    public void CloseRate() {
        AskToRate = false;
        FadeManager.instance.DoFade(RateScreen.GetComponent<CanvasGroup>(), null);
    }

    #endregion

    /// <summary>
    /// Formats with the current culture's currency format and then strips the cents, the dollar
    /// sign, and commas, which it turns into dots. In a culture that writes 1234 as "$1,234.00",
    /// the steps give "$1,234", then "$1.234", then "1.234".
    /// </summary>
    public string ConvertToMoney(int money)
    {
        string value = money.ToString("C");
        value = value.Replace(".00", "");
        value = value.Replace(",",".");
        value = value.Replace("$", "");
        return value;
    }
}
