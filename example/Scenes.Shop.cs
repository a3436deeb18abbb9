// The shop's content: the store's packs (their ids are the store's catalogue), the shop screen with its pack buttons,
// restore and free-gold video, the main menu's special offer and the free-gold popup; and the HeyzapTest scene.
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Reads objects that earlier builders made, namely the purchase confirmation from
        /// MenuUIContent, the Garage and the Christmas screens, so Menu must run it after them.
        /// </summary>
        static partial void ShopContent(Transform root)
        {
            // The packs (active, so the garage finds the truck's pack); Unibill's catalogue knows their ids.
            Transform packs = Wire.Child(root.Find("UnibillManager"), "Packs").transform;
            // Arguments are id, price, reward, call to action, promotion and description; each
            // pack is a child of Packs named by its own id.
            UnibillPack gold1 = Pack(packs, "e34_pack_gold1", 0.99f, 50, "Handful of gold", "", "50 gold");
            UnibillPack gold2 = Pack(packs, "e34_pack_gold2", 4.99f, 300, "Bag of gold", "Popular", "300 gold");
            UnibillPack gold3 = Pack(packs, "e34_pack_gold3", 9.99f, 700, "Chest of gold", "Best value", "700 gold");
            UnibillPack noAds = Pack(packs, "e34_pack_noads", 2.99f, 0, "No ads", "", "Removes the ads");
            // The no-ads pack gives no reward and is flagged both non-consumable and ad-removing.
            noAds.NonConsumable = noAds.RemovesAds = true;
            UnibillPack truck = Pack(packs, TruckPack, 4.99f, 100, "Goliath", "Special offer", "Unlocks the Goliath truckNEWLINE+100 gold");
            truck.NonConsumable = true;
            truck.UnlockThisTruck = 5;
            UnibillPack santa = Pack(packs, "e34_pack_santahelper", 3.99f, 0, "Santa's help", "Ho ho ho", "Santa Claus joins your truckers");
            santa.NonConsumable = santa.GetASantaHelper = true;
            UnibillPack santaTruck = Pack(packs, SantaTruckPack, 4.99f, 0, "Christmas truck", "Christmas", "Unlocks the Christmas truckNEWLINEand the Christmas mission");
            santaTruck.NonConsumable = true;
            santaTruck.UnlockThisTruck = 6;

            // The shop screen: a button per pack, restore, and the free-gold video with its lock and timer.
            Transform menu = root.Find("MenuManager");
            var mm = menu.GetComponent<MenuManager>();
            GameObject shop = Wire.Child(menu, "Shop");
            shop.AddComponent<CanvasGroup>();
            shop.SetActive(false);
            mm.Shop = shop;
            // The array's order sets the order of the buy buttons; each one is named "Buy_" plus
            // the id, e.g. "Buy_e34_pack_gold1".
            foreach (UnibillPack p in new[] { gold1, gold2, gold3, noAds, truck, santa, santaTruck })
                MenuItem(shop.transform, "Buy_" + p.ID, p);
            var restore = Wire.Add<RestoreButton>(shop.transform, "RestoreButton");
            // The Button sits on the RestoreButton's own object, so a click calls
            // RestorePurchases; its result popup starts hidden.
            restore.gameObject.AddComponent<Button>().onClick.AddListener(restore.RestorePurchases);
            restore._resultPopup = Wire.Child(shop.transform, "RestorePopup");
            restore._resultPopup.SetActive(false);
            restore._result = Wire.Add<Text>(restore._resultPopup.transform, "Result");

            var store = root.Find("UnibillManager").GetComponent<UnibillManager>();
            // VideoButton returns the button and writes the lock overlay and its timer text
            // straight into the store's fields through the out parameters.
            store.VideoRewardButton = VideoButton(shop.transform, "WatchVideoForGold", store, out store.VideoRewardDisabled, out store.LockedTime);
            // The same video offered where a payment is short of funds (the purchase confirmation, when built).
            GameObject shortOnFunds = mm.confirmPurchase != null ? mm.confirmPurchase.NotEnoughCurrencyScreen : null;
            // With no purchase confirmation built, this second button is parented to the store
            // object instead, so its fields are still set.
            store.ShortOnFundsVideoRewardButton = VideoButton(shortOnFunds != null ? shortOnFunds.transform : store.transform, "ShortOnFundsWatchVideo",
                store, out store.ShortOnFundsVideoRewardDisabled, out store.ShortOnFundsLockedTime);
            Wire.Add<Button>(shop.transform, "CloseShop").onClick.AddListener(mm.CloseShop);

            // The main menu's special offer: one of the packs not yet bought.
            mm.SpecialOffers = new[] { noAds, truck, santa, santaTruck };
            // Parented to the menu rather than the shop, so this item does not share the shop's
            // inactive start.
            mm.SpecialTruckOffer = MenuItem(menu, "SpecialOffer", truck);

            // The free-gold popup (once a day from the second start): its video gives 10 gold.
            var freeGold = Wire.Add<FreeGoldPopup>(root, "FreeGoldPopup");
            freeGold.Canvas = Wire.Child(freeGold.transform, "Canvas");
            freeGold.Canvas.SetActive(false);
            Wire.Add<Button>(freeGold.Canvas.transform, "WatchFreeGold").onClick.AddListener(freeGold.ShowVideo);
            Wire.Add<Button>(freeGold.Canvas.transform, "CloseFreeGold").onClick.AddListener(freeGold.Close);

            // Screens of other areas that sell a pack (built before this).
            root.GetComponentInChildren<Garage>(true).IAPPack.myPack = truck;
            // With no Christmas missions or popups found, these loops do nothing; with several,
            // each one gets the same pack.
            foreach (ChristmasMission m in root.GetComponentsInChildren<ChristmasMission>(true)) m.myPack = santaTruck;
            foreach (ChristmasPopup p in root.GetComponentsInChildren<ChristmasPopup>(true)) p.TruckPack = santaTruck;
        }

        static UnibillPack Pack(Transform parent, string id, float price, int reward, string callToAction, string promotion, string description)
        {
            var p = Wire.Add<UnibillPack>(parent, id);
            p.ID = id; p.Price = price; p.Reward = reward;
            p.CallToActionText = callToAction; p.PromotionalText = promotion; p.DescriptionText = description;
            Unibiller.GetPurchasableItemById(id);
            return p;
        }

        /// <summary>
        /// Both video buttons call the same WatchVideoForGold handler; the Locked overlay is a
        /// child of the button and starts hidden.
        /// </summary>
        static Button VideoButton(Transform parent, string name, UnibillManager store, out GameObject locked, out Text lockedTime)
        {
            var button = Wire.Add<Button>(parent, name);
            button.onClick.AddListener(store.WatchVideoForGold);
            locked = Wire.Child(button.transform, "Locked");
            locked.SetActive(false);
            lockedTime = Wire.Add<Text>(locked.transform, "LockedTime");
            return button;
        }

        /// <summary>
        /// The Purchased marker starts hidden; the Button is added to the item's own object, so a
        /// click calls the item's OnClick.
        /// </summary>
        static UnibillMenuItem MenuItem(Transform parent, string name, UnibillPack pack)
        {
            var item = Wire.Add<UnibillMenuItem>(parent, name);
            item.myPack = pack;
            item.Purchased = Wire.Child(item.transform, "Purchased");
            item.Purchased.SetActive(false);
            item.gameObject.AddComponent<Button>().onClick.AddListener(item.OnClick);
            return item;
        }

        static partial void HeyzapContent(Transform root)
        {
            var test = Wire.Add<HeyzapTest>(root, "HeyzapTest");
            // Wire.Prefab makes the label while the engine's asset flag is set, so it is built as
            // an asset rather than a child of the scene.
            GameObject label = Wire.Prefab("LabelPrefab");
            label.AddComponent<Text>();
            Set(test, "_labelPrefab", label);
            Set(test, "_contentParent", Wire.Child(test.transform, "Messages").transform);
            foreach (string b in new[] { "ShowInterstitial", "ShowRewardedVideo", "ShowBanner", "HideBanner", "PreloadInterstitial",
                "PreloadRewardedVideo", "IsInterstitialAvailable", "IsRewardedVideoAvailable" })
                Set(test, "_" + char.ToLower(b[0]) + b.Substring(1) + (b == "IsRewardedVideoAvailable" ? "lButton" : "Button"), Wire.Add<Button>(test.transform, b));
            Wire.Add<HeyzapDebugger>(root, "HeyzapDebugger").SetDebugMode(HeyzapDebugger.DebugMode.All);
        }

        // A private serialized field, set as the Inspector does.
        static void Set(object target, string field, object value)
        {
            // GetField returns null when no private instance field has that name, and SetValue
            // then throws; a value of the wrong type makes SetValue throw ArgumentException.
            target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
