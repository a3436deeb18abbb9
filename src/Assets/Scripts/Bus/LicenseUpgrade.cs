/*
 * Drives the B and C license upgrade panel. Opening it sets the lock and purchased overlays from
 * the player's level and current license, fills in the price labels, then fades the panel in.
 * Buying picks the soft or hard cost and passes payment to ConfirmPurchase, with the matching
 * upgrade method as the callback. The upgrade method sets the license, saves, refreshes this panel
 * and regenerates missions.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Advertisements;
public class LicenseUpgrade : MonoBehaviour {

    public static LicenseUpgrade instance;

    [Header("B License")]
    public GameObject BLocked;
    public GameObject BPurchased;
    public int BSoftCost;
    public int BHardCost;
    public Text BSoftPrice;
    public Text BHardPrice;

    [Header("C License")]
    public GameObject CLocked;
    public GameObject CPurchased;
    public int CSoftCost;
    public int CHardCost;
    public Text CSoftPrice;
    public Text CHardPrice;

    /// <summary>
    /// The first caller becomes the shared instance and hides its panel; any later copy returns
    /// early and is left as it was.
    /// </summary>
    public void Init() {
        if (instance != null) {
            return;
        }
        instance = this;
        gameObject.SetActive(false);
    }

    public void OpenLicenseUpgrade() {
        SetLicenseUpgrade();
        // The refresh runs before the fade so the overlays and prices are current when the panel
        // fades in.
        FadeManager.instance.DoFade(null, gameObject.GetComponent<CanvasGroup>());
    }

    public void SetLicenseUpgrade() {
        if (Account.instance.PlayerLevel < 4)
            BLocked.SetActive(true);
        else
            BLocked.SetActive(false);

        if (Account.instance.PlayerLevel < 14)
            CLocked.SetActive(true);
        else
            CLocked.SetActive(false);

        // These checks rely on the declared order of LicenseType: any license ordered after ClassA
        // (for example ClassB) marks B as owned, and any license after ClassB marks C as owned.
        if (Account.instance.License > Account.LicenseType.ClassA)
            BPurchased.SetActive(true);
        else
            BPurchased.SetActive(false);

        if (Account.instance.License > Account.LicenseType.ClassB)
            CPurchased.SetActive(true);
        else
            CPurchased.SetActive(false);

        BSoftPrice.text = MenuManager.instance.ConvertToMoney(BSoftCost);
        BHardPrice.text = MenuManager.instance.ConvertToMoney(BHardCost);
        CSoftPrice.text = MenuManager.instance.ConvertToMoney(CSoftCost);
        CHardPrice.text = MenuManager.instance.ConvertToMoney(CHardCost);
    }

    public void CloseLicenseUpgrade() {
        FadeManager.instance.DoFade(gameObject.GetComponent<CanvasGroup>(), null);
    }

    public void BuyBLicense(bool withSoft) {
        // Passing true charges BSoftCost and false charges BHardCost. The same flag tells
        // ConfirmPurchase which currency to use, and UpgradeBLicense is passed as the callback.
        int cost = withSoft ? BSoftCost : BHardCost;
        ConfirmPurchase.instance.HandlePayment(cost, withSoft, UpgradeBLicense);
    }

    public void BuyCLicense(bool withSoft) {
        int cost = withSoft ? CSoftCost : CHardCost;
        ConfirmPurchase.instance.HandlePayment(cost, withSoft, UpgradeCLicense);
    }

    public void UpgradeBLicense() {
        Account.instance.License = Account.LicenseType.ClassB;
        MenuManager.instance.topBar.UpdateTopBar();
        // The account is saved and PlayerPrefs flushed right after the license changes. The panel
        // is then refreshed so the B purchased overlay turns on.
        Account.instance.Save();
        PlayerPrefs.Save();
        SetLicenseUpgrade();
        MissionManager.instance.GenerateMissions();
        MissionManager.instance.GenerateDailies();
        // The garage's truck selection is refreshed only while the garage is open.
        if (Garage.instance.gameObject.activeSelf)
            Garage.instance.SelectTruck();
        AchievementManager.instance.IncrementAchievement(AchievementManager.AchievementType.GetLicense, 1);
        AnalyticsManager.instance.CreateEvent("License", "Buy B");
    }

    public void UpgradeCLicense() {
        // Same steps as UpgradeBLicense, but it sets ClassC and logs the C purchase.
        Account.instance.License = Account.LicenseType.ClassC;
        MenuManager.instance.topBar.UpdateTopBar();
        Account.instance.Save();
        PlayerPrefs.Save();
        SetLicenseUpgrade();
        MissionManager.instance.GenerateMissions();
        MissionManager.instance.GenerateDailies();
        if (Garage.instance.gameObject.activeSelf)
            Garage.instance.SelectTruck();
        AchievementManager.instance.IncrementAchievement(AchievementManager.AchievementType.GetLicense, 1);
        AnalyticsManager.instance.CreateEvent("License", "Buy C");
    }
}
