/*
 * Drives the game the way a player would and checks the result. Each test sends typed commands
 * (run, call, click, texts, type, trigger) through the base class's Do. It then checks two things:
 * the printed text, and the live singletons such as Account.instance, Garage.instance,
 * Database.instance and AchievementManager.instance. Purchases go through Buy, which pays the
 * confirmation that the last command opened. Persistence is checked with Restart, which quits and
 * starts a new run on the same PlayerPrefs file. The test then reads the reloaded state from the
 * new run.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>J7 garage, J8 customization, J9 achievements, J10 daily and Christmas missions.</summary>
    public class GarageTests : GameTest
    {
        /// <summary>
        /// The command that completes the pending purchase once the confirmation screen is up.
        /// </summary>
        const string Pay = "call ConfirmPurchase.ProcessPayment";

        /// <summary>
        /// Appends "run 1", Pay and "run 1" after the caller's commands. This pays the confirmation
        /// that the last given command opened. Returns everything printed by the whole sequence as
        /// one string.
        /// </summary>
        string Buy(params string[] commands) { return Do(commands.Concat(new[] { "run 1", Pay, "run 1" }).ToArray()); }

        /// <summary>
        /// Reads the shared material of the child named Body. The tests compare only its name, such
        /// as "Matte Red".
        /// </summary>
        static Material Paint(GameObject truck) { return truck.transform.Find("Body").GetComponent<MeshRenderer>().sharedMaterial; }

        [Fact]
        public void GarageBuysEquipsAndUpgradesTrucks()
        {
            // 20000 covers the 8000 truck and the 500 first engine upgrade, leaving the 11500
            // checked below.
            Do("run 0.1", "call Account.GainSoftCurrency 20000", "call MenuManager.OpenGarage");
            // Truck browsing wraps around. The index steps traced are: 0, then -1 to Santa
            // Express, -5 to Hauler, +1 to a ClassB truck, and -1 back to Hauler. Hauler turns out
            // to be index 1 after the purchase.
            Assert.Contains("TruckName: Santa Express", Do("call Garage.ChangeTruck -1", "texts Garage"));
            string hauler = Do("call Garage.ChangeTruck -5", "texts Garage");
            Assert.Contains("TruckName: Hauler", hauler);
            Assert.Contains("BuyTruckSoft/Price: ", hauler);
            // The price text renders 8000 with a dot separator, so the label and the number are
            // checked apart.
            Assert.Contains("8.000", hauler);
            Assert.Contains("GoldBonusText: 50% more Cash!", hauler);
            Assert.Contains("LicenseText: ClassB License required", Do("call Garage.ChangeTruck 1", "texts Garage"));

            Buy("call Garage.ChangeTruck -1", "call Garage.BuyTruck true");
            Assert.Equal(1, Account.instance.CurrentTruck);
            // Upgrade slot 0 is the engine. Going from level 1 to 2 shows 460 horsepower and marks
            // the second horsepower block as bought.
            string upgraded = Buy("call Garage.SelectUpgrade 0", "call Garage.UpgradeSelected true") + Do("texts Garage");
            Assert.Contains("Engine/Level: LEVEL 2", upgraded);
            Assert.Contains("HorsePower/Amount: 460", upgraded);
            Assert.Equal(Garage.instance.StatBoughtSprite, Garage.instance.HorsePowerBlocks[1].sprite);
            // Start money minus the 8000 truck and the 500 engine upgrade.
            Assert.Equal(20000 - 8000 - 500, Account.instance.SoftCurrency);

            // Stepping back to index 0 and equipping it puts the starting truck back in use.
            // Closing the garage then returns to the main menu.
            Do("call Garage.ChangeTruck -1", "click EquipTruck", "call Garage.CloseGarage");
            Assert.Equal(0, Account.instance.CurrentTruck);
            Assert.True(MenuManager.instance.MainMenu.activeSelf);
            // After the restart, the unlock and the engine counter must come back from the same
            // prefs file.
            Restart();
            Assert.True(Database.instance.AllTrucks[1].myStats.Unlocked);
            Assert.Equal(1, Database.instance.AllTrucks[1].myStats.EngineUpgradeCounter);
        }

        [Fact]
        public void StoreTruckShowsItsPackInsteadOfAPrice()
        {
            // Index 5 is sold only as a store pack, so neither the buy nor the equip button shows.
            // The test accepts either layout: if a scene UnibillPack carries the TruckPack ID, the
            // pack view is shown; otherwise the plain IAP button is shown.
            Do("run 0.1", "call MenuManager.OpenGarage", "call Garage.ChangeTruck 5");
            Assert.False(Garage.instance.BuyButton.activeSelf);
            Assert.False(Garage.instance.EquipButton.activeSelf);
            bool packInScene = UnityEngine.Object.FindObjectsOfType<UnibillPack>().Any(p => p.ID == Scenes.TruckPack);
            Assert.Equal(packInScene, Garage.instance.IAPPack.gameObject.activeSelf);
            Assert.Equal(!packInScene, Garage.instance.IAPbutton.activeSelf);
            if (packInScene) Assert.Equal(Scenes.TruckPack, Garage.instance.IAPPack.myPack.ID);
        }

        [Fact]
        public void UpgradePriceGrowsWithTheSquareOfTheLevelUpToFour()
        {
            // The four levels of a part cost base × (1 + 4 + 9 + 16) = base × 30. That is 15000 +
            // 9000 + 12000 = 36000 in all, which fits inside 40000.
            Do("run 0.1", "call Account.GainSoftCurrency 40000", "call MenuManager.OpenGarage");
            for (int part = 0; part < 3; part++)
            {
                int basePrice = new[] { 500, 300, 400 }[part];
                for (int level = 0; level < 4; level++)
                {
                    int before = Account.instance.SoftCurrency;
                    Buy("call Garage.SelectUpgrade " + part, "call Garage.UpgradeSelected true");
                    // For example, the third engine upgrade (level 2) costs 500 × 3 × 3 = 4500.
                    Assert.Equal(basePrice * (level + 1) * (level + 1), before - Account.instance.SoftCurrency);
                }
                // After the fourth upgrade of a part, the upgrade buy buttons are hidden.
                Assert.False(Garage.instance.BuyUpgradesButtons.activeSelf);
            }
            Stats stats = Database.instance.AllTrucks[0].myStats;
            Assert.Equal(new[] { 4, 4, 4 }, new[] { stats.EngineUpgradeCounter, stats.TiresUpgradeCounter, stats.ExhaustUpgradeCounter });
            // Maxing all three parts counts once toward FullyUpgradeTruck.
            Assert.Equal(1, AchievementManager.instance.Achievements.First(a => a.achievementType == AchievementManager.AchievementType.FullyUpgradeTruck).curAmount);
        }

        [Fact]
        public void CustomizationPreviewsBuysAndDressesTheTruck()
        {
            // The trailing "run 0.1" lets the customization screen spawn its preview model before
            // it is read.
            Do("run 0.1", "call Account.GainSoftCurrency 20000", "call MenuManager.OpenGarage", "click Customize", "run 0.1");
            GameObject preview = Garage.instance.CurrentPreviewModel;
            Assert.Contains("Item1/Price/Soft: 500", Do("texts Customization"));
            // Clicking an item previews it on the model before anything is paid. Here Item1 paints
            // the preview Matte Red.
            Assert.Contains("BuyItemSoft/Price: 500", Do("click Item1", "texts Customization"));
            Assert.Equal("Matte Red", Paint(preview).name);
            string bought = Buy("call CustomizationHandler.UpgradeSelected true") + Do("texts Customization");
            Assert.Contains("Item1/Bought/Label: Bought", bought);

            // Item2 from the Decals tab is bought, then placed on decal face index 1 by
            // DecalPosition1.
            Buy("click Decals", "run 0.5", "click Item2", "call CustomizationHandler.UpgradeSelected true");
            Do("click DecalPosition1");
            Assert.Equal("Decal2", preview.GetComponent<DecalModifier>().DecalFaces[1].sprite.name);
            // A horn is only previewed, not bought. The clip name is read back from the handler's
            // AudioSource.
            Do("click Horns", "run 0.5", "click Item1");
            Assert.Equal("Horn1", CustomizationHandler.instance.GetComponent<AudioSource>().lastOneShot.name);
            Do("click LicensePlate", "run 0.5");
            // The typed plate text is bought with the soft-currency button rather than through
            // UpgradeSelected.
            Buy("type LicensePlateInput TRUCK 1", "click BuyItemSoft");
            Assert.Equal("TRUCK 1", preview.transform.Find("Plate").GetComponent<TextMesh>().text);

            // Leaving customization returns to the garage. The bought paint is now on the
            // database's truck 0 object, not just on the preview.
            Do("call TopBar.Back");
            Assert.True(Garage.instance.gameObject.activeSelf);
            Assert.Equal("Matte Red", Paint(Database.instance.AllTrucks[0].gameObject).name);
            // After the restart, the freshly spawned preview and the in-game player truck must
            // both rebuild the saved paint, decal and plate.
            Restart();
            Do("run 0.1", "call MenuManager.OpenGarage", "run 0.1");
            GameObject spawned = Garage.instance.CurrentPreviewModel;
            Assert.Equal("Matte Red", Paint(spawned).name);
            Assert.Equal("Decal2", spawned.GetComponent<DecalModifier>().DecalFaces[1].sprite.name);
            Assert.Equal("TRUCK 1", spawned.transform.Find("Plate").GetComponent<TextMesh>().text);
            Do("call Garage.CloseGarage", "call MenuManager.PlayFreeRide", "run 0.1");
            Assert.Equal("TRUCK 1", GameData.instance.curPlayer.transform.Find("Plate").GetComponent<TextMesh>().text);
            Do("call GameManager.QuitGame", "run 1", "call MenuManager.OpenGarage", "run 0.1");

            Database.instance.AllTrucks[1].myStats.Unlocked = true;   // truck 0 stays equipped
            // NextTruck shows truck 1. The plate and matte tabs are visited in turn before Item2
            // is picked.
            Do("click NextTruck", "click Customize", "run 0.1", "click LicensePlate", "run 0.5", "click MattePaint", "run 0.5", "click Item2");
            Buy("call CustomizationHandler.UpgradeSelected true");
            // MatteMaterial holds the bought item's index, 2 for Item2.
            Assert.Equal(2, Database.instance.AllTrucks[1].myStats.MatteMaterial);   // after the plate tab, still the truck shown
        }

        [Fact]
        public void MetalPaintIsLockedBelowLevelFive()
        {
            // A new player is below level five, so the metal tab shows LevelFiveLock.
            Do("run 0.1", "call Account.GainSoftCurrency 20000", "call MenuManager.OpenGarage", "click Customize", "run 0.1", "click MetalPaint", "run 0.5");
            Assert.True(CustomizationHandler.instance.LevelFiveLock.activeSelf);
            // While the tab is locked, the price reads "-". UpgradeSelected then opens no
            // confirmation screen.
            Assert.Contains("BuyItemSoft/Price: -", Do("click Item0", "texts Customization"));
            Do("call CustomizationHandler.UpgradeSelected true", "run 1");
            Assert.False(ConfirmPurchase.instance.ConfirmPurchaseScreen.activeSelf);

            // Five calls of CheckExperience with 0 are what this test uses to reach level five.
            // The tab is then left and reopened before the lock is checked again.
            for (int i = 0; i < 5; i++) Do("call Account.CheckExperience 0");
            Do("click MattePaint", "run 0.5", "click MetalPaint", "run 0.5");
            Assert.False(CustomizationHandler.instance.LevelFiveLock.activeSelf);
            Buy("click Item0", "call CustomizationHandler.UpgradeSelected true");
            // The first metal paint costs 2000.
            Assert.Equal(20000 - 2000, Account.instance.SoftCurrency);
            Assert.Equal("Metal White", Paint(Garage.instance.CurrentPreviewModel).name);
        }
    

        /// <summary>
        /// Returns the first achievement of the given type. LINQ First throws if none exists.
        /// </summary>
        static AchievementManager.Achievement Achievement(AchievementManager.AchievementType type)
        {
            return AchievementManager.instance.Achievements.First(a => a.achievementType == type);
        }

        [Fact]
        public void BuyingATruckCompletesAnAchievementStageToClaim()
        {
            // Buying Hauler (index 1 from the start) completes the first BuyTruck stage. That
            // shows the popup and plays its sound. After "run 6" the popup is gone.
            Buy("call Account.GainSoftCurrency 20000", "call MenuManager.OpenGarage", "call Garage.ChangeTruck 1", "call Garage.BuyTruck true");
            Assert.True(MenuManager.instance.AchievementPopup.activeSelf);
            Assert.True(MenuManager.instance.AchievementSound.isPlaying);
            Do("run 6");
            Assert.False(MenuManager.instance.AchievementPopup.activeSelf);

            // The goal text is checked in pieces because the count sits in its own formatted part.
            // A slider value of 1 means the stage is full.
            string card = Do("call TopBar.Back", "call MenuManager.OpenAchievementMenu", "run 1", "texts CardBuyTruck");
            Assert.Contains("Title: Truck Owner", card);
            Assert.Contains("Goal: Buy ", card);
            Assert.Contains("1 trucks", card);
            Assert.Contains("Amount: ", card);
            Assert.Contains("Reward: ", card);
            Assert.Equal(1f, Host.Find("CardBuyTruck/GoalSlider").GetComponent<Slider>().value);
            int money = Account.instance.SoftCurrency;

            // Claiming pays 500 and moves the card to the next stage, whose goal is 3 trucks. The
            // first star slot is filled. The claim button hides, because 1 of 3 is not yet
            // reached.
            card = Do("click ClaimBuyTruck", "texts CardBuyTruck");
            Assert.Equal(money + 500, Account.instance.SoftCurrency);
            Assert.Contains("Title: Fleet Starter", card);
            Assert.Contains("3 trucks", card);
            Assert.True(Host.Find("CardBuyTruck/StarSlot0/Star").activeSelf);
            Assert.False(Host.Find("CardBuyTruck/ClaimBuyTruck").activeSelf);
            // The claimed stage and the cleared unclaimed flag must both survive the restart.
            Restart();
            Assert.Equal(1, Achievement(AchievementManager.AchievementType.BuyTruck).curStage);
            Assert.False(Achievement(AchievementManager.AchievementType.BuyTruck).UnclaimedReward);
        }

        [Fact]
        public void AStageIsReachedOneAtATimeAndClaimingChecksTheNext()
        {
            AchievementManager.Achievement distance = Achievement(AchievementManager.AchievementType.DriveDistance);
            // Adding 1500 at once reaches only the first stage: curStage becomes 1 and
            // UnclaimedStage stays 0.
            AchievementManager.instance.IncrementAchievement(AchievementManager.AchievementType.DriveDistance, 1500);
            Assert.Equal(new[] { 1, 0 }, new[] { distance.curStage, distance.UnclaimedStage });
            Do("call MenuManager.OpenAchievementMenu", "click ClaimDriveDistance");
            Assert.Equal(new[] { 2, 1 }, new[] { distance.curStage, distance.UnclaimedStage });   // 1500 already passes the second goal
            Assert.Contains("Title: Long Hauler", Do("texts CardDriveDistance"));
            Do("click ClaimDriveDistance");
            Assert.False(distance.UnclaimedReward);
            // The two claimed stage rewards, 500 and 2000, added to the empty start balance.
            Assert.Equal(500 + 2000, Account.instance.SoftCurrency);

            GameData.instance.GameStarted = true;   // during a drive: only flagged for the menu
            Do("run 6");
            // Bringing the distance to 10000 completes the achievement. During a drive, though, no
            // popup appears; only NewAchievement is set. The earlier "run 6" lets the previous
            // popup close first.
            AchievementManager.instance.IncrementAchievement(AchievementManager.AchievementType.DriveDistance, 8500);
            Assert.True(distance.Completed);
            Assert.False(MenuManager.instance.AchievementPopup.activeSelf);
            Assert.True(MenuManager.instance.NewAchievement);
            GameData.instance.GameStarted = false;
            // Back in the menu, SetMenu shows the popup that was held back.
            Do("call MenuManager.SetMenu");
            Assert.True(MenuManager.instance.AchievementPopup.activeSelf);

            // 59 minutes leave PlayTime at stage 0. The 60th minute reaches the first stage.
            AchievementManager.instance.IncrementAchievement(AchievementManager.AchievementType.PlayTime, 59);
            Assert.Equal(0, Achievement(AchievementManager.AchievementType.PlayTime).curStage);
            AchievementManager.instance.IncrementAchievement(AchievementManager.AchievementType.PlayTime, 1);   // minutes count in hours
            Assert.Equal(1, Achievement(AchievementManager.AchievementType.PlayTime).curStage);
        }

        [Fact]
        public void DailyMissionsOneAClassLockedByLicense()
        {
            // The tutorial is marked done before the realistic missions are opened. Category 2
            // lists the daily cards.
            Account.instance.TutorialCompleted = 1;
            string cards = Do("call MenuManager.PlayRealistic", "call MissionScreen.SelectCategory 2", "texts DailyMissionSelection");
            Assert.Contains("DailyCardA/RewardText: DAY 1 REWARD", cards);
            Assert.Contains("DailyCardB/Locked/Label: ClassB License required", cards);
            Assert.DoesNotContain("DailyCardA/Locked", cards);
            // The card that needs a ClassB license ignores the click, so no mission description
            // opens. Card A opens and shows a 500 cash reward.
            Do("click DailyCardB", "run 1");
            Assert.False(MissionScreen.instance.MissionDescription.activeSelf);
            string chosen = Do("click DailyCardA", "run 1", "texts MissionScreen");
            Assert.True(MissionScreen.instance.MissionDescription.activeSelf);
            Assert.Contains("CashReward: 500,-", chosen);
        }

        [Fact]
        public void ADailyCardShowsItsCooldownUntilTheHourIsOver()
        {
            Account.instance.TutorialCompleted = 1;
            DailyMission daily = Database.instance.AllDailies[0];
            // The cooldown is set to start now. The timer therefore reads 1:00:00, or 0:59:xx if a
            // second passed, and the card can't be chosen.
            daily.cooldownStarted = true;
            daily.cooldownStartDay = DateTime.Now.DayOfYear;
            daily.cooldownStartTime = (int)DateTime.Now.TimeOfDay.TotalSeconds;
            Do("call MenuManager.PlayRealistic", "call MissionScreen.SelectCategory 2", "run 0.1");
            Text timer = MissionScreen.instance.dailyMissionCards[0].Timer;
            Assert.True(timer.gameObject.activeSelf);
            Assert.Matches(@"New reward in: \n (1:00:00|0:59:[0-5]\d)", timer.text);
            Do("click DailyCardA");
            Assert.False(MissionScreen.instance.MissionDescription.activeSelf);

            // Moving the start back 3600 seconds ends the hour. The next refresh hides the timer
            // and clears cooldownStarted, and that cleared flag survives the restart.
            daily.cooldownStartTime -= 3600;
            Do("run 0.1");
            Assert.False(timer.gameObject.activeSelf);
            Assert.False(daily.cooldownStarted);
            Restart();
            Assert.False(Database.instance.AllDailies[0].cooldownStarted);
        }

        [Fact]
        public void TheChristmasOfferIsShownFromTheSecondStartUntilClosed()
        {
            // The field is still null on a new game. From the second start the popup shows, and
            // claiming starts the SantaTruckPack purchase. Once the popup is closed, it stays null
            // after the next restart.
            Assert.True(MenuManager.instance.christmasPopup == null);   // not on a new game
            Restart();
            Assert.True(MenuManager.instance.christmasPopup.gameObject.activeSelf);
            Assert.Contains("purchase of '" + Scenes.SantaTruckPack + "' started", Do("click ClaimChristmas"));
            Do("click CloseChristmas");
            Restart();
            Assert.True(MenuManager.instance.christmasPopup == null);
        }
    

        [Fact]
        public void ACompletedDailyPaysTheDaysRewardAndStartsTheCooldown()
        {
            Account.instance.TutorialCompleted = 1;
            // Completing the accepted daily pays day 1's 500, sets CurrentDay to 1, starts the
            // cooldown and counts one DailyMission achievement step.
            Do("call MenuManager.PlayRealistic", "call MissionScreen.SelectCategory 2", "click DailyCardA", "run 1", "call MissionScreen.AcceptMission");
            Assert.True(GameData.instance.curMission.isDaily);
            Do("call MissionManager.CompleteMission");
            DailyMission daily = Database.instance.AllDailies[0];
            Assert.Equal(500, Account.instance.SoftCurrency);
            Assert.Equal(1, daily.CurrentDay);
            Assert.True(daily.cooldownStarted);
            Assert.Equal(1, Achievement(AchievementManager.AchievementType.DailyMission).curAmount);

            // After claiming, card A offers day 2 and shows the countdown. Ending the hour early
            // lets day 2 be played, which pays 750, for a total of 1250.
            string cards = Do("call EndScreen.Claim", "run 1", "call MenuManager.PlayRealistic", "call MissionScreen.SelectCategory 2", "run 0.1", "texts DailyCardA");
            Assert.Contains("RewardText: DAY 2 REWARD", cards);
            Assert.Contains("New reward in: ", cards);
            daily.cooldownStartTime -= 3600;
            Do("run 0.1", "click DailyCardA", "run 1", "call MissionScreen.AcceptMission", "call MissionManager.CompleteMission");
            Assert.Equal(500 + 750, Account.instance.SoftCurrency);
        }

        [Fact]
        public void TheChristmasMissionIsPlayedWithTheBoughtPackThenWaitsADay()
        {
            Account.instance.TutorialCompleted = 1;
            // Without the Santa pack, clicking the card keeps the Menu scene and shows
            // NotPurchased.
            Do("call MenuManager.PlayRealistic", "call MissionScreen.SelectCategory 2", "click ChristmasMission");
            Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.True(Host.Find("ChristmasMission/NotPurchased").activeSelf);

            // Completing the pack purchase unlocks truck 6. The card then shows Purchased, and
            // clicking it loads CityScene with a Christmas mission.
            Unibiller.CompletePurchaseForTest(Scenes.SantaTruckPack);
            Assert.True(Database.instance.AllTrucks[6].myStats.Unlocked);
            Do("call Garage.CloseGarage", "call MenuManager.PlayRealistic", "call MissionScreen.SelectCategory 2");
            Assert.True(Host.Find("ChristmasMission/Purchased").activeSelf);
            Do("click ChristmasMission");
            Assert.True(GameData.instance.curMission.isChristmas);
            Assert.Equal("CityScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            // Trigger commands name a target and the truck clone entering it. The parking spot
            // hooks up the Christmas trailer, and the drop-off point at the mission's end location
            // finishes the run.
            string park = "trigger TrailerParkingSpot Truck6(Clone)", drop = "trigger " + GameData.instance.curMission.endLocation.name + "/DropOffPoint Truck6(Clone)";
            Do(park, park, "run 0.1");
            Assert.Equal("ChristmasTrailer(Clone)", GameData.instance.curTrailer.name);
            Assert.Contains("CashReward: " + GameData.instance.curMission.Reward + ",-", Do(drop, drop, "run 0.1", "texts EndScreen"));
            // Once the mission is played and claimed, the card is Locked and counts down to the
            // next mission.
            Do("call EndScreen.Claim", "run 1", "call MenuManager.PlayRealistic", "call MissionScreen.SelectCategory 2", "run 0.1");
            Assert.True(Host.Find("ChristmasMission/Locked").activeSelf);
            Assert.Contains("New mission in: ", Do("texts ChristmasMission"));
        }
    }
}
