/*
 * Sells in-app packs through Unibiller and runs a rate-limited video reward for hard currency.
 * Awake initialises the store and then calls Init, which makes the first instance the shared
 * singleton and restores the video cooldown from PlayerPrefs. BuyPack stores the pack in curPack,
 * and onPurchased grants it only when the store event matches that pack. Each finished video adds
 * 5 currency and counts toward a limit of three per cooldown. The third video locks both video
 * buttons until CheckTime sees 10800 seconds pass or the day change.
 */
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UnibillManager : MonoBehaviour {

	/// <summary>
	/// Set only by the first Init call; UnibillPack reaches the manager through it.
	/// </summary>
	public static UnibillManager instance;
    private PurchasableItem[] items;
    private UnibillPack curPack;
    /// <summary>
    /// Set by OpenShop and CloseShop; while true, FixedUpdate keeps the countdown text current.
    /// </summary>
    private bool shopOpen;

    public GameObject VideoRewardDisabled;
    public Button VideoRewardButton;
    public Text LockedTime;

    public GameObject ShortOnFundsVideoRewardDisabled;
    public Button ShortOnFundsVideoRewardButton;
    public Text ShortOnFundsLockedTime;

    /// <summary>
    /// Mirrored to PlayerPrefs under the same key names so the cooldown survives restarts;
    /// cooldownStartTime holds seconds since midnight and cooldownStartDay the day of year.
    /// </summary>
    private bool cooldownStarted;
    private int cooldownStartTime;
    private int cooldownStartDay;
    private int clicksPerHourCounter;

	/// <summary>
	/// When on, BuyPack grants the pack directly without contacting the store.
	/// </summary>
	public bool TestMode;

	void Awake () {
        Unibiller.Initialise(null);
        items = Unibiller.AllPurchasableItems;
        Init();
	}

    void OnEnable()
    {
        Debug.Log("Unibill add Listener");
        // Subscribed on enable and removed in OnDisable, so a disabled manager misses store
        // completions.
        Unibiller.onPurchaseCompleteEvent += onPurchased;
    }

    void OnDisable()
    {
        Debug.Log("Unibill remove Listener");
        Unibiller.onPurchaseCompleteEvent -= onPurchased;
    }

    public void Init()
    {
        // A second manager leaves the existing singleton and its timer state untouched.
        if (instance != null)
        {
            return;
        }

        instance = this;

        //Init timer gui
        cooldownStarted = System.Convert.ToBoolean(PlayerPrefs.GetInt("cooldownStarted", 0));
        cooldownStartTime = PlayerPrefs.GetInt("cooldownStartTime", 0);
        cooldownStartDay = PlayerPrefs.GetInt("cooldownStartDay", 0);
        clicksPerHourCounter = PlayerPrefs.GetInt("clicksPerHourCounter", 0);

        if (cooldownStarted) //Get it from player data
        {
            //Check if time is up
            CheckTime();
            // CheckTime may have just ended the cooldown and reset the counter to 0; otherwise a
            // saved count of three starts the session with the buttons locked.
            if(clicksPerHourCounter >= 3)
            {
                LockButton();
            }
        }
    }

    void FixedUpdate()
    {
        if(cooldownStarted)
        {
            if (shopOpen || ConfirmPurchase.instance.NotEnoughCurrencyScreen.activeSelf)
            {
                CheckTime();
            }
        }
    }

    private void SetTime()
    {
        cooldownStartTime = (System.DateTime.Now.Hour * 3600) + (System.DateTime.Now.Minute * 60) + (System.DateTime.Now.Second);
        cooldownStartDay = System.DateTime.Now.DayOfYear;

        // The video that starts the cooldown counts as the first of three.
        clicksPerHourCounter = 1;
        cooldownStarted = true;

        PlayerPrefs.SetInt("cooldownStarted", System.Convert.ToInt32(cooldownStarted));
        PlayerPrefs.SetInt("cooldownStartTime", cooldownStartTime);
        PlayerPrefs.SetInt("cooldownStartDay", cooldownStartDay);
        PlayerPrefs.SetInt("clicksPerHourCounter", clicksPerHourCounter);
    }

    void CheckTime()
    {
        int days = System.DateTime.Now.DayOfYear;
        // Any change of day of year ends the cooldown, so one started late in the evening finishes
        // at midnight.
        if (Mathf.Abs(days - cooldownStartDay) > 0)
        {
            TimerCompleted();
        }
        else
        {
            int cooldownTimeInMinutes = 10800; //180 minutes = cooldown time.
            int currentTime = (System.DateTime.Now.Hour * 3600) + (System.DateTime.Now.Minute * 60) + (System.DateTime.Now.Second);
            // Example: a start at 10:00:00 is 36000 and now at 11:30:00 is 41400, so timeLeft is
            // 36000 + 10800 - 41400 = 5400 and the labels read 1:30:00.
            int timeLeft = (cooldownStartTime + cooldownTimeInMinutes) - currentTime;

            if (cooldownStartTime + cooldownTimeInMinutes <= currentTime)
            {
                //Cooldown completed
                TimerCompleted();
            }
            else
            {
                var hr = string.Format("{0:0}:{1:00}:{2:00}", Mathf.Floor(timeLeft / 3600), Mathf.Floor((timeLeft % 3600) / 60), Mathf.Floor(timeLeft % 3600 % 60));
                LockedTime.text = hr;
                ShortOnFundsLockedTime.text = hr;

            }
        }
    }

    void TimerCompleted()
    {
        // Resetting the counter to 0 lets the next video start a fresh cooldown through SetTime.
        cooldownStarted = false;
        VideoRewardDisabled.SetActive(false);
        VideoRewardButton.interactable = true;

        ShortOnFundsVideoRewardDisabled.SetActive(false);
        ShortOnFundsVideoRewardButton.interactable = true;
        clicksPerHourCounter = 0;

        PlayerPrefs.SetInt("cooldownStarted", System.Convert.ToInt32(cooldownStarted));
        PlayerPrefs.SetInt("clicksPerHourCounter", clicksPerHourCounter);
    }


    public void LockButton()
    {
        VideoRewardDisabled.SetActive(true);
        VideoRewardButton.interactable = false;

        ShortOnFundsVideoRewardDisabled.SetActive(true);
        ShortOnFundsVideoRewardButton.interactable = false;
    }
    public void OpenShop()
    {
        shopOpen = true;
        CheckTime();
    }

    public void CloseShop()
    {
        shopOpen = false;
    }

    public void BuyPack(UnibillPack pack)
    {
        // onPurchased compares the id of the store's purchased item against this pack.
        curPack = pack;

        if (!TestMode)
        {
            Unibiller.initiatePurchase(Unibiller.GetPurchasableItemById(pack.ID), string.Empty);
        }
        else
        {
            curPack.CompletePurchase();
        }        
    }

    public void WatchVideoForGold()
    {
        //Watching Video
        VideoAdHandler.instance.ShowAdvertisement(OnVideoCompleted);
    }

    public void OnVideoCompleted()
    {
        //Gained 5 gold
        Account.instance.HardCurrency += 5;
        Account.instance.Save();
        MenuManager.instance.topBar.UpdateTopBar();

        //Lock Button and show timer from here
        if (!cooldownStarted)
        {
            SetTime(); //Set current time in player data
        }
        else
        {
            // The second video makes the count 2 and the third makes it 3, which locks both
            // buttons.
            clicksPerHourCounter++;
            PlayerPrefs.SetInt("clicksPerHourCounter", clicksPerHourCounter);

            if (clicksPerHourCounter >= 3)
            {
                LockButton();
            }
        }

        AnalyticsManager.instance.CreateEvent("Video Reward", "Free Gold Shop");
    }


    private void onPurchased(PurchaseEvent e) {

        // Ignores completions for other items and any that arrive with no pending pack.
        if (curPack == null || e == null || e.PurchasedItem == null || e.PurchasedItem.Id != curPack.ID)
        {
            return;
        }

        if (MenuManager.instance != null)
        {
            MenuManager.instance.RefreshSpecialOffers(curPack);
        }        

        curPack.CompletePurchase();
        // Clearing curPack turns a repeated event for the same id into a no-op.
        curPack = null;

        AchievementManager.instance.IncrementAchievement(AchievementManager.AchievementType.BuyIAP, 1);
    }
}
