/*
 * Runs the menu's top bar: it shows currency, fuel, license, level progress and the mute toggle
 * from Account, and routes the back button and Escape key to whichever menu screen is open.
 * UpdateTopBar refreshes all the texts on Start and on each enable once the Account, MenuManager
 * and Constants singletons exist. The other buttons forward to MenuManager, Garage and the
 * platform store.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TopBar : MonoBehaviour {

	public static TopBar instance;
    public Button EmpireBtn;
    public Button TruckgameBtn;
    public Button BackBtn;
    public Text SoftCurrency;
    public Text HardCurrency;
    public Text Fuel;
    public Text License;
    public Text Level;
    public Slider LevelFill;
    public Toggle MuteMusic;

    void Start () {
        UpdateTopBar();
	}

	public void Init()
    {
        if (instance != null)
        {
            return;
        }

        instance = this;
    }

    void OnEnable()
    {
        // On enable the other singletons may not be set up yet, so the refresh waits until all
        // three exist.
        if(Account.instance != null && MenuManager.instance != null && Constants.instance != null)
        {
            UpdateTopBar();
        }
    }

    public void ShowBackButton(bool state)
    {
        BackBtn.gameObject.SetActive(state);
    }

    void Update()
    {
        // Escape is ignored during the tutorial, so it cannot leave or quit the menus then.
        if(Input.GetKeyDown(KeyCode.Escape) && !GameData.instance.IsTutorial)
        {
            Back();
        }
    }

    public void UpdateTopBar()
    {
        SoftCurrency.text = MenuManager.instance.ConvertToMoney(Account.instance.SoftCurrency);
        HardCurrency.text = MenuManager.instance.ConvertToMoney(Account.instance.HardCurrency);
        Fuel.text = MenuManager.instance.ConvertToMoney(Account.instance.Fuel);

        // PlayerLevel counts from 0, so level 0 shows as "Level 1".
        Level.text = "Level " + (Account.instance.PlayerLevel + 1);
        // The slider's maximum is the experience needed for the current level, and its value is
        // the experience gathered so far.
        int levelRange = Constants.instance.ExperienceRequired[Account.instance.PlayerLevel];
        LevelFill.maxValue = levelRange;
        LevelFill.value = Account.instance.Experience;

        License.text = Account.instance.License + " License";

        // The toggle is on only when SoundMuted equals 1.
        MuteMusic.isOn = (Account.instance.SoundMuted == 1);

    }

    public void MutePressed(bool state)
    {
        MenuManager.instance.DisableSounds(state);
    }

    public void BackToGame()
    {
    }

    public void Back()
    {
        // Screens are checked from the innermost outward: license upgrade, customization, garage,
        // mission screen, and with none of these open a quit confirmation is asked.
        if (MenuManager.instance.licenseUpgrade.gameObject.activeSelf)
        {
            MenuManager.instance.licenseUpgrade.CloseLicenseUpgrade();
        }
        else if (CustomizationHandler.instance != null && CustomizationHandler.instance.gameObject.activeSelf)
        {
            // Customization is validated before it closes, and the garage is shown again behind
            // it.
            CustomizationHandler.instance.ValidateSetup();
            CustomizationHandler.instance.gameObject.SetActive(false);
            Garage.instance.gameObject.SetActive(true);
        }
        else if (Garage.instance.gameObject.activeSelf)
        {
            Garage.instance.CloseGarage();
            MenuManager.instance.CheckAskForRating();
        }
        else if (MissionScreen.instance.gameObject.activeSelf)
        {
            MissionScreen.instance.GoBack();
        }
        else
        {
            MenuManager.instance.OpenQuitConfirm();
        }

        // Runs after any branch so that MenuManager sees the screen that is open now.
        MenuManager.instance.CheckCurrentScreen();
    }

    public void UpgradeLicense()
    {
        MenuManager.instance.OpenUpgradeLicense();
    }

    public void MoreGames()
    {
        // Tries the store app's link scheme first and falls back to the store web page if that
        // throws; the analytics event is sent in both cases.
        try
        {
            //Open in playstore app
            Application.OpenURL("market://search?q=pub:ExampleStudio");
        }
        catch
        {
            Application.OpenURL("https://play.google.com/store/apps/developer?id=ExampleStudio");
        }

        AnalyticsManager.instance.CreateEvent("Social", "More Games");
    }

    public void OpenShop()
    {
        MenuManager.instance.OpenShop();
    }

    public void OpenGarage()
    {
        Garage.instance.OpenGarage();
    }

}
