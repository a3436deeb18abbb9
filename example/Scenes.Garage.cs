// The garage's content: the seven display spots and the garage screen (buy, equip, upgrades, stat blocks, IAP pack),
// the customization screen with its item prefab and the trucks' paint/decal/plate parts; and the achievements
// (three stages per event the jobs raise), their cards and popup, the daily mission cards and the Christmas mission.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Depends on MenuContent having run: the spot loop reads db.AllTrucks, and DailyContent
        /// reads mm.missionScreen and its daily cards. Built under the MenuManager child of the
        /// scene root.
        /// </summary>
        static partial void GarageContent(Transform root)
        {
            Transform menu = root.Find("MenuManager");
            var mm = menu.GetComponent<MenuManager>();
            var db = root.Find("Database").GetComponent<Database>();

            // The 3D display: a spot per truck and the camera that moves between them.
            mm.MenuTrucks = Wire.Child(menu, "MenuTrucks");
            // Wire.Add returns the new component, and Wire.Child returns the GameObject itself, as
            // the .transform uses show.
            var garage = Wire.Add<Garage>(menu, "Garage");
            mm.garage = garage;
            garage.TruckCamera = Wire.Child(mm.MenuTrucks.transform, "TruckCamera").transform;
            // One spot per database truck, in the same index order, 10 units apart on x; truck 3's
            // spot is at (30,0,0).
            for (int i = 0; i < db.AllTrucks.Count; i++)
            {
                Transform spot = Wire.Child(mm.MenuTrucks.transform, "TruckSpot" + i).transform;
                spot.position = new Vector3(10 * i, 0, 0);
                garage.Trucks.Add(spot);
            }

            Transform g = garage.transform;
            garage.Name = Wire.Add<Text>(g, "TruckName");
            // The garage's own ChangeTruck handles the step of -1 or +1.
            Wire.Add<Button>(g, "PreviousTruck").onClick.AddListener(() => garage.ChangeTruck(-1));
            Wire.Add<Button>(g, "NextTruck").onClick.AddListener(() => garage.ChangeTruck(1));
            // Not equipped: buy (or the license it needs), equip, or the store's pack; equipped: the upgrades.
            garage.Equipped = Wire.Child(g, "Equipped");
            garage.NotEquipped = Wire.Child(g, "NotEquipped");
            Transform not = garage.NotEquipped.transform;
            garage.BuyButton = Wire.Child(not, "BuyTruck");
            // true selects the soft price and false the hard price, the same convention as
            // upgrades and customization.
            garage.BuySoftPrice = PriceButton(garage.BuyButton.transform, "BuyTruckSoft", () => garage.BuyTruck(true));
            garage.BuyHardPrice = PriceButton(garage.BuyButton.transform, "BuyTruckHard", () => garage.BuyTruck(false));
            garage.LicenseRequired = Wire.Child(not, "LicenseRequired");
            garage.LicenseText = Wire.Add<Text>(garage.LicenseRequired.transform, "LicenseText");
            garage.EquipButton = Wire.Child(not, "EquipTruck");
            garage.EquipButton.AddComponent<Button>().onClick.AddListener(garage.EquipTruck);
            garage.IAPbutton = Wire.Child(not, "IAPButton");
            garage.IAPbutton.AddComponent<Button>().onClick.AddListener(mm.OpenShop);
            garage.IAPPack = Wire.Add<UnibillMenuItem>(not, "IAPPack");
            // The pack starts hidden; it becomes clickable only once something activates it.
            garage.IAPPack.gameObject.SetActive(false);
            garage.IAPPack.gameObject.AddComponent<Button>().onClick.AddListener(garage.IAPPack.OnClick);
            garage.GoldBonus = Wire.Child(g, "GoldBonus");
            garage.GoldTextBonus = Wire.Add<Text>(garage.GoldBonus.transform, "GoldBonusText");

            // Upgrades: engine, tires, exhaust; the buy buttons of the selected one.
            string[] upgrades = { "Engine", "Tires", "Exhaust" };
            for (int i = 0; i < 3; i++)
            {
                // Created in the order Engine, Tires, Exhaust, so index i matches upgrades[i] and
                // UpgradeButtons[i].
                var b = Wire.Add<UpgradeSelectButton>(g, upgrades[i]);
                b.Level = Wire.Add<Text>(b.transform, "Level");
                b.Selection = Wire.Child(b.transform, "Selected");
                // A per-iteration copy; the lambda would otherwise capture the shared i and see 3
                // after the loop.
                int index = i;
                b.gameObject.AddComponent<Button>().onClick.AddListener(() => garage.SelectUpgrade(index));
                garage.UpgradeButtons.Add(b);
            }
            // Placed under Equipped, so while Equipped is inactive these buttons fail click's
            // activeInHierarchy check.
            garage.BuyUpgradesButtons = Wire.Child(garage.Equipped.transform, "BuyUpgrade");
            garage.SoftPrice = PriceButton(garage.BuyUpgradesButtons.transform, "UpgradeSoft", () => garage.UpgradeSelected(true));
            garage.HardPrice = PriceButton(garage.BuyUpgradesButtons.transform, "UpgradeHard", () => garage.UpgradeSelected(false));

            // Stats: values and five blocks each.
            garage.StatBoughtSprite = new Sprite { name = "StatBought" };
            garage.StatAddedSprite = new Sprite { name = "StatAdded" };
            garage.StatEmptySprite = new Sprite { name = "StatEmpty" };
            // The assignment stores the new list on the garage and passes it in at once, so Stat
            // fills the garage's own list with five blocks.
            garage.HorsePowerAmount = Stat(g, "HorsePower", garage.HorsePowerBlocks = new List<Image>());
            garage.AccelerationAmount = Stat(g, "Acceleration", garage.AccelerationBlocks = new List<Image>());
            garage.BrakeAmount = Stat(g, "Brake", garage.BrakeBlocks = new List<Image>());
            // null means Fuel gets only its amount label and no blocks.
            garage.FuelAmount = Stat(g, "Fuel", null);

            // Customization: opened from the garage for the truck on display.
            var custom = Wire.Add<CustomizationHandler>(menu, "Customization");
            // Hidden until Customize is pressed, which activates it and then calls
            // SetCurrentVehicle in that order.
            custom.gameObject.SetActive(false);
            custom.gameObject.AddComponent<AudioSource>();
            mm.customization = custom;
            garage.CustomizeButton = Wire.Add<Button>(g, "Customize");
            garage.CustomizeButton.gameObject.AddComponent<CanvasGroup>();
            garage.CustomizeButton.onClick.AddListener(() => { custom.gameObject.SetActive(true); custom.SetCurrentVehicle(); });
            // Built once here; ItemLabel renames its copies afterwards.
            custom.BuyItemPrefab = BuyItemPrefab();
            custom.ItemDisplayContainer = Wire.Child(custom.transform, "Items");
            custom.LevelFiveLock = Wire.Child(custom.transform, "LevelFiveLock");
            // Only the level-five lock starts hidden; MetalLock keeps whatever state it was
            // created in.
            custom.LevelFiveLock.SetActive(false);
            custom.MetalLock = Wire.Child(custom.transform, "MetalLock");
            custom.TruckPositions = Wire.Child(custom.transform, "TruckPositions");
            custom.LicensePlateEditorText = Wire.Add<InputField>(custom.transform, "LicensePlateInput");
            custom.DecalOptions = Wire.Child(custom.transform, "DecalOptions");
            // i = -1 builds DecalNone, and 0 to 2 build DecalPosition0 to DecalPosition2; pos is
            // the per-iteration copy each listener passes on.
            for (int i = -1; i < 3; i++)
            {
                int pos = i;
                Wire.Add<Button>(custom.DecalOptions.transform, i < 0 ? "DecalNone" : "DecalPosition" + i).onClick.AddListener(() => custom.SetDecalPosition(pos));
            }
            Wire.Add<Button>(custom.transform, "MattePaint").onClick.AddListener(custom.ShowMattePaint);
            Wire.Add<Button>(custom.transform, "MetalPaint").onClick.AddListener(custom.ShowMetalPaint);
            Wire.Add<Button>(custom.transform, "Decals").onClick.AddListener(custom.ShowDecals);
            Wire.Add<Button>(custom.transform, "Horns").onClick.AddListener(custom.ShowHorns);
            Wire.Add<Button>(custom.transform, "LicensePlate").onClick.AddListener(custom.ShowLicensePlate);
            custom.Soft = PriceButton(custom.transform, "BuyItemSoft", () => custom.UpgradeSelected(true));
            custom.Hard = PriceButton(custom.transform, "BuyItemHard", () => custom.UpgradeSelected(false));
            db.HornImage = new Sprite { name = "Horn" };

            // Call order matters because of the dependency noted at the end.
            DailyContent(root, mm);   // before the shop's content, which hands the Christmas card and popup their pack
        }

        static partial void AchievementContent(Transform root)
        {
            Transform menu = root.Find("MenuManager");
            var mm = menu.GetComponent<MenuManager>();
            // Requires an AchievementManager child under the scene root.
            var manager = root.Find("AchievementManager").GetComponent<AchievementManager>();
            manager.CompletedColor = new Color(1f, 0.84f, 0f);
            // type, description ("%" = the goal), goals, titles; rewards grow with the stage.
            Achievement(manager, AchievementManager.AchievementType.BuyTruck, "Buy % trucks", new[] { 1, 3, 5 }, "Truck Owner", "Fleet Starter", "Fleet Owner");
            Achievement(manager, AchievementManager.AchievementType.GetLicense, "Get % new licenses", new[] { 1, 2 }, "Class B", "Class C");
            Achievement(manager, AchievementManager.AchievementType.SpendGold, "Buy % things with gold", new[] { 1, 5, 20 }, "Gold Spender", "Big Spender", "Gold Tycoon");
            Achievement(manager, AchievementManager.AchievementType.CompleteMission, "Complete % missions", new[] { 1, 10, 50 }, "Delivery Boy", "Trucker", "Road King");
            Achievement(manager, AchievementManager.AchievementType.DriveDistance, "Drive % km", new[] { 100, 1000, 10000 }, "Road Tripper", "Long Hauler", "Million Miler");
            Achievement(manager, AchievementManager.AchievementType.PlayTime, "Play for % hours", new[] { 1, 5, 20 }, "Rookie", "Regular", "Veteran");
            Achievement(manager, AchievementManager.AchievementType.FreeRide, "Start % free rides", new[] { 1, 5, 20 }, "Sightseer", "Explorer", "Free Spirit");
            Achievement(manager, AchievementManager.AchievementType.HireTrucker, "Hire % truckers", new[] { 1, 3, 6 }, "Boss", "Employer", "Tycoon");
            Achievement(manager, AchievementManager.AchievementType.EmpireUpgrade, "Upgrade your headquarters % times", new[] { 1, 3, 5 }, "Builder", "Developer", "Empire Builder");
            Achievement(manager, AchievementManager.AchievementType.TutorialComplete, "Complete the tutorial", new[] { 1 }, "Graduate");
            Achievement(manager, AchievementManager.AchievementType.FullyUpgradeTruck, "Fully upgrade % trucks", new[] { 1, 3, 5 }, "Tuner", "Mechanic", "Master Mechanic");
            Achievement(manager, AchievementManager.AchievementType.DailyMission, "Complete % daily missions", new[] { 1, 7, 30 }, "Early Bird", "Dedicated", "Every Day");
            Achievement(manager, AchievementManager.AchievementType.BuyIAP, "Buy % packs in the store", new[] { 1, 3, 5 }, "Supporter", "Patron", "Benefactor");

            // The cards: the mission screen's achievement tab is the achievement menu.
            var screen = mm.missionScreen;
            var achMenu = Wire.Add<AchievementMenu>(screen.transform, "AchievementSelection");
            achMenu.gameObject.AddComponent<CanvasGroup>();
            screen.AchievementSelection = achMenu.gameObject;
            mm.achievementMenu = achMenu;
            // One card per achievement, in registration order. The type in each name keeps objects
            // like ClaimBuyTruck unique for click.
            foreach (AchievementManager.Achievement a in manager.Achievements)
            {
                var card = Wire.Add<AchievementCard>(achMenu.transform, "Card" + a.achievementType);
                card.Title = Wire.Add<Text>(card.transform, "Title");
                card.Icon = Wire.Add<Image>(card.transform, "Icon");
                card.Goal = Wire.Add<Text>(card.transform, "Goal");
                card.GoalSlider = Wire.Add<Slider>(card.transform, "GoalSlider");
                card.Amount = Wire.Add<Text>(card.transform, "Amount");
                card.Reward = Wire.Add<Text>(Wire.Child(card.transform, "RewardBox").transform, "Reward");
                card.ClaimButton = Wire.Child(card.transform, "Claim" + a.achievementType);
                card.ClaimButton.AddComponent<Button>().onClick.AddListener(card.Claim);
                // Every card gets three stars, even for achievements with fewer stages.
                for (int i = 0; i < 3; i++) card.Stars.Add(Wire.Child(Wire.Child(card.transform, "StarSlot" + i).transform, "Star"));
                achMenu.AchievementCards.Add(card);
            }

            // The popup when a stage is reached, with its sound.
            mm.AchievementPopup = Wire.Child(menu, "AchievementPopup");
            mm.AchievementPopup.AddComponent<CanvasGroup>();
            Wire.Add<Text>(mm.AchievementPopup.transform, "Message").text = "Achievement completed!";
            // The popup's button goes straight to the achievement menu.
            Wire.Add<Button>(mm.AchievementPopup.transform, "ViewAchievements").onClick.AddListener(mm.OpenAchievementMenu);
            mm.AchievementSound = Wire.Add<AudioSource>(menu, "AchievementSound");
        }

        /// <summary>
        /// Builds one achievement and appends it to the manager. Name is the enum name and the icon
        /// sprite is named after it.
        /// </summary>
        static void Achievement(AchievementManager manager, AchievementManager.AchievementType type, string description, int[] goals, params string[] titles)
        {
            var a = new AchievementManager.Achievement { Name = type.ToString(), achievementType = type, Description = description, Stages = goals.Length };
            a.Icon = new Sprite { name = type + "Icon" };
            a.Goals.AddRange(goals);
            a.Titles.AddRange(titles);
            // Reward at stage i is 500·(i+1)²: 500, 2000 and 4500 for a three-stage achievement.
            for (int i = 0; i < goals.Length; i++) a.Rewards.Add(500 * (i + 1) * (i + 1));
            manager.Achievements.Add(a);
        }

        /// <summary>The daily cards (day marks, reward, lock; pressing one selects it), the Christmas mission card and the Christmas offer popup.</summary>
        static void DailyContent(Transform root, MenuManager mm)
        {
            var db = root.Find("Database").GetComponent<Database>();
            var screen = mm.missionScreen;
            // A CanvasGroup is added only where none exists, so no panel ends up with two.
            foreach (GameObject faded in new[] { screen.MissionSelection, screen.DailyMissionSelection, screen.MissionDescription })
                if (faded.GetComponent<CanvasGroup>() == null) faded.AddComponent<CanvasGroup>();
            var dayDone = new Sprite { name = "DayCompleted" };
            var dayNormal = new Sprite { name = "DayNormal" };
            // Card i is paired with db.AllDailies[i], so there must be at least as many dailies as
            // cards or the indexing throws.
            for (int i = 0; i < screen.dailyMissionCards.Count; i++)
            {
                DailyMissionCard card = screen.dailyMissionCards[i];
                card.curMission = db.AllDailies[i];
                card.Locked = Wire.Child(card.transform, "Locked");
                // The label shows the enum name of the daily's required license.
                Wire.Add<Text>(card.Locked.transform, "Label").text = db.AllDailies[i].licenseRequired + " License required";
                card.RewardText = Wire.Add<Text>(card.transform, "RewardText");
                card.RewardAmount = Wire.Add<Text>(card.transform, "RewardAmount");
                card.DayCompletedSprite = dayDone;
                card.DayNormalSprite = dayNormal;
                // Six day marks, named Day1 to Day6.
                for (int d = 0; d < 6; d++) card.DayButtons.Add(Wire.Add<Image>(card.transform, "Day" + (d + 1)));
                // A per-iteration copy so each card selects its own index.
                int index = i;
                card.gameObject.AddComponent<Button>().onClick.AddListener(() => screen.SelectDailyMission(index));
            }

            var christmas = Wire.Add<ChristmasMission>(screen.DailyMissionSelection.transform, "ChristmasMission");
            christmas.NotPurchased = Wire.Child(christmas.transform, "NotPurchased");
            christmas.Purchased = Wire.Child(christmas.transform, "Purchased");
            christmas.Locked = Wire.Child(christmas.transform, "Locked");
            christmas.Timer = Wire.Add<Text>(christmas.Locked.transform, "Timer");
            christmas.gameObject.AddComponent<Button>().onClick.AddListener(christmas.PlayMission);
            // The mission manager reaches the Christmas card through this reference.
            root.Find("MissionManager").GetComponent<MissionManager>().christmasMission = christmas;

            var popup = Wire.Add<ChristmasPopup>(mm.transform, "ChristmasPopup");
            // The popup starts hidden; Claim and Close are its only wired buttons.
            popup.gameObject.SetActive(false);
            Wire.Add<Text>(popup.transform, "Offer").text = "The Christmas truck and its mission!";
            Wire.Add<Button>(popup.transform, "ClaimChristmas").onClick.AddListener(popup.Claim);
            Wire.Add<Button>(popup.transform, "CloseChristmas").onClick.AddListener(popup.Close);
            mm.christmasPopup = popup;
        }

        /// <summary>A buy button with its price label; returns the label.</summary>
        static Text PriceButton(Transform parent, string name, UnityEngine.Events.UnityAction onClick)
        {
            var button = Wire.Add<Button>(parent, name);
            button.onClick.AddListener(onClick);
            return Wire.Add<Text>(button.transform, "Price");
        }

        static Text Stat(Transform parent, string name, List<Image> blocks)
        {
            Transform stat = Wire.Child(parent, name).transform;
            // Null blocks skips the loop and creates only the Amount label.
            for (int i = 0; blocks != null && i < 5; i++) blocks.Add(Wire.Add<Image>(stat, "Block" + i));
            return Wire.Add<Text>(stat, "Amount");
        }

        /// <summary>The customization list's item: face, title, price or bought mark, selected toggle.</summary>
        static GameObject BuyItemPrefab()
        {
            // Cloned when the customization list is filled.
            GameObject p = Wire.Prefab("BuyItemPrefab");
            p.AddComponent<CanvasGroup>();
            var item = p.AddComponent<BuyItem>();
            // The Button sits on the prefab root, so clicking a listed item clicks the root.
            item.ButtonComp = p.AddComponent<Button>();
            p.AddComponent<ItemLabel>();
            item.Face = Wire.Add<Image>(p.transform, "Face");
            item.Title = Wire.Add<Text>(p.transform, "Title");
            item.BoughtContainer = Wire.Child(p.transform, "Bought");
            Wire.Add<Text>(item.BoughtContainer.transform, "Label").text = "Bought";
            item.PriceContainer = Wire.Child(p.transform, "Price");
            item.SoftPrice = Wire.Add<Text>(item.PriceContainer.transform, "Soft");
            item.HardPrice = Wire.Add<Text>(item.PriceContainer.transform, "Hard");
            item.IsSelectedToggle = Wire.Add<Toggle>(p.transform, "Selected");
            return p;
        }

        /// <summary>The host's label for a listed item: names it "Item" + its id so `click Item2` points at the third one
        /// (the pool's copies all share the prefab's name).</summary>
        public class ItemLabel : MonoBehaviour
        {
            /// <summary>
            /// Renamed every frame, so a pooled copy follows its current id; before its first
            /// LateUpdate it keeps the prefab's name.
            /// </summary>
            void LateUpdate() { gameObject.name = "Item" + GetComponent<BuyItem>().id; }
        }
    }
}
