// The main menu's own screens: the top bar's mute and back, the social buttons, the career popup, the rating and quit prompts, the level-up screen,
// the purchase confirmation and the license upgrade with its prices and locks; money shows as the game expects (en-US).
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        static partial void MenuUIContent(Transform root)
        {
            // Sets both the current thread's culture and the default for threads created later to
            // en-US, so culture-sensitive formatting done afterwards, such as of the prices below,
            // uses en-US separators whatever the device locale is.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("en-US");
            // Relies on Menu having already created the "MenuManager" child under root; if it has
            // not, Find returns null and GetComponent throws.
            var menu = root.Find("MenuManager").GetComponent<MenuManager>();
            Transform m = menu.transform;

            // Each part is a new child with a RectTransform made by Wire.Add; the chained
            // assignment makes the local and the menu's field the same component.
            var bar = menu.topBar = Wire.Add<TopBar>(m, "topBar");
            bar.MuteMusic = Wire.Add<Toggle>(bar.transform, "MuteMusic");
            // Toggle.onValueChanged passes the toggle's new bool, so MutePressed receives the new
            // mute state on each change.
            bar.MuteMusic.onValueChanged.AddListener(bar.MutePressed);
            bar.BackBtn = Wire.Add<Button>(bar.transform, "BackBtn");
            bar.BackBtn.onClick.AddListener(bar.Back);

            // These fields hold the GameObject, so the Button is fetched back with GetComponent to
            // attach its click handler.
            menu.FacebookButton = Wire.Add<Button>(m, "FacebookButton").gameObject;
            menu.FacebookButton.GetComponent<Button>().onClick.AddListener(menu.Facebook);
            menu.InstagramButton = Wire.Add<Button>(m, "InstagramButton").gameObject;
            menu.InstagramButton.GetComponent<Button>().onClick.AddListener(menu.Instagram);

            // Wire.Child creates the object with a RectTransform, so this GetComponent always
            // finds one to size to 600 by 300.
            menu.CareerPopup = Wire.Child(m, "CareerPopup").GetComponent<RectTransform>();
            menu.CareerPopup.sizeDelta = new Vector2(600, 300);
            menu.CareerTooltip = Screen(m, "CareerTooltip", "Pick a mode: Realistic, Arcade or Free Ride");
            menu.RateScreen = Screen(m, "RateScreen", "Enjoying the game? Rate us!");
            menu.QuitConfirm = Screen(m, "QuitConfirm", "Do you really want to quit?");

            // The level-up screen is not made by Screen, so it gets its CanvasGroup directly, and
            // it starts inactive.
            menu.levelUpScreen = Wire.Add<LevelUpScreen>(m, "LevelUpScreen");
            menu.levelUpScreen.gameObject.AddComponent<CanvasGroup>();
            menu.levelUpScreen.gameObject.SetActive(false);

            var pay = menu.confirmPurchase = Wire.Add<ConfirmPurchase>(m, "ConfirmPurchase");
            // A null label makes Screen skip the Label text; the two currency screens are its
            // children, so its CanvasGroup and active state also apply to them.
            pay.ConfirmPurchaseScreen = Screen(pay.transform, "ConfirmPurchaseScreen", null);
            pay.EnoughCurrencyScreen = Screen(pay.ConfirmPurchaseScreen.transform, "EnoughCurrency", "Buy for");
            pay.AmountLabel = Wire.Add<Text>(pay.EnoughCurrencyScreen.transform, "Amount");
            pay.NotEnoughCurrencyScreen = Screen(pay.ConfirmPurchaseScreen.transform, "NotEnoughCurrency", "Not enough currency!");

            var license = menu.licenseUpgrade = Wire.Add<LicenseUpgrade>(m, "LicenseUpgrade");
            license.gameObject.AddComponent<CanvasGroup>();
            // Costs are plain ints set here: 25000 soft and 250 hard for B, 100000 and 1000 for C,
            // a ratio of 100 to 1 in both classes.
            license.BSoftCost = 25000; license.BHardCost = 250;
            license.CSoftCost = 100000; license.CHardCost = 1000;
            // The lock texts name levels 5 and 15, but this code sets no level check; the texts
            // only describe.
            license.BLocked = Screen(license.transform, "BLocked", "ClassB: reach level 5");
            license.CLocked = Screen(license.transform, "CLocked", "ClassC: reach level 15");
            license.BPurchased = Screen(license.transform, "BPurchased", "ClassB owned");
            license.CPurchased = Screen(license.transform, "CPurchased", "ClassC owned");
        }

        /// <summary>A panel that fades (CanvasGroup), with a Text "Label" saying what it is.</summary>
        static GameObject Screen(Transform parent, string name, string label)
        {
            GameObject g = Wire.Child(parent, name);
            g.AddComponent<CanvasGroup>();
            // A null label leaves the panel with only its CanvasGroup and no Text child.
            if (label != null) Wire.Add<Text>(g.transform, "Label").text = label;
            return g;
        }
    }
}
