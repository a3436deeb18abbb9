using Xunit;

namespace Tests
{
    /// <summary>
    /// Shop, ads and analytics tests, with store and ad answers played back through script
    /// commands.
    /// </summary>
    public class ShopTests : GameTest
    {
        /// <summary>
        /// The short run lets the menu start first; the 1 s run lets the shop finish opening.
        /// </summary>
        string OpenShop() { return Do("run 0.1", "call MenuManager.OpenShop", "run 1"); }

        string Gold() { return Do("show Account.HardCurrency"); }

        // J11: the shop lists the packs; buying asks the store, which answers unpaid: nothing is given.
        [Fact]
        public void BuyingAPackAsksTheStoreAndGivesNothingUnpaid()
        {
            OpenShop();
            Assert.Contains("Buy_e34_pack_gold2/Price: 4.99", Do("texts Shop"));
            Assert.Contains("the store answers unpaid, nothing is bought", Do("click Buy_e34_pack_gold2"));
            Assert.Contains("HardCurrency = 0", Gold());
        }

        [Fact]
        public void RestoringPurchasesFails()
        {
            OpenShop();
            Do("click RestoreButton");
            Assert.Contains("RestorePopup/Result: RESTORE FAILED", Do("texts RestorePopup"));
        }

        // A purchase the store completes pays the pack asked for, and only that one.
        [Fact]
        public void ACompletedPurchasePaysThePackAskedFor()
        {
            OpenShop();
            // A completion with no purchase pending pays nothing; only the pack clicked first is
            // paid.
            Unibiller.CompletePurchaseForTest("e34_pack_gold1");
            Assert.Contains("HardCurrency = 0", Gold());
            Do("click Buy_e34_pack_gold1");
            Unibiller.CompletePurchaseForTest("e34_pack_gold1");
            Assert.Contains("HardCurrency = 50", Gold());
            Do("click Buy_e34_pack_noads");
            Unibiller.CompletePurchaseForTest("e34_pack_noads");
            Assert.Contains("NoAds = 1", Do("show Account.NoAds"));
            Do("click Buy_e34_pack_santahelper");
            Unibiller.CompletePurchaseForTest("e34_pack_santahelper");
            Do("click Buy_e34_pack_goliath");
            Unibiller.CompletePurchaseForTest("e34_pack_goliath");
            // The Goliath pack unlocks the truck at index 5.
            Assert.True(Database.instance.AllTrucks[5].myStats.Unlocked);
            Assert.Contains("Garage/TruckName: Goliath", Do("texts Garage"));
            // 150 in total: the 50 from gold1 plus 100 more from the packs bought after it.
            Assert.Contains("HardCurrency = 150", Gold());
            // The Santa helper pack fills an employee slot, seen in the empire's employee list.
            Assert.Contains("Filled/Name: Santa Claus", Do("call MenuManager.SetEmpire true", "click EmployeesButton", "run 0.5", "texts MyEmployees"));
            string drive = Do("call MenuManager.PlayFreeRide");   // no banner with the no-ads pack
            Assert.Contains("Analytics screen: 'FreeRide'", drive);
            Assert.DoesNotContain("Banner ad shown", drive);
        }

        // Bought non-consumables are marked in the shop and never offered again; consumables stay on offer.
        [Fact]
        public void ANonConsumableIsNotOfferedTwice()
        {
            OpenShop();
            foreach (string id in new[] { "e34_pack_noads", "e34_pack_goliath", "e34_pack_santatruck" })
            {
                // The shop is reopened each round so every buy button is there.
                Do("call MenuManager.OpenShop", "run 1", "click Buy_" + id);
                Unibiller.CompletePurchaseForTest(id);
            }
            // With those packs owned, the special offer falls to the Santa helper.
            Assert.Contains("SpecialOffer/CallToActionText: Santa's help", Do("call Garage.CloseGarage", "call MenuManager.SetMenu", "texts SpecialOffer"));
            Do("click SpecialOffer");
            Unibiller.CompletePurchaseForTest("e34_pack_santahelper");
            Assert.True(Example.Host.Find("SpecialOffer").transform.Find("Purchased").gameObject.activeSelf);   // marked until the menu is set again
            Do("call MenuManager.SetMenu");
            Assert.False(Example.Host.Find("SpecialOffer").activeSelf);
            Assert.True(Example.Host.Find("Buy_e34_pack_noads").transform.Find("Purchased").gameObject.activeSelf);
            Assert.False(Example.Host.Find("Buy_e34_pack_gold1").transform.Find("Purchased").gameObject.activeSelf);
        }

        // J11: a video gives 5 gold, three times; then the button locks and shows the time left, also after a restart.
        [Fact]
        public void VideoForGoldLocksAfterThreeWithATimer()
        {
            OpenShop();
            // Each video takes two clicks, one to fetch and one to show; 3 × 5 = 15 gold.
            for (int i = 0; i < 3; i++) Do("click WatchVideoForGold", "click WatchVideoForGold");
            Assert.Contains("HardCurrency = 15", Gold());
            // The lock shows its time left, with 2 or 3 as the hour digit.
            Assert.Matches(@"LockedTime: [23]:\d\d:\d\d", Do("run 0.1", "texts WatchVideoForGold"));
            Assert.Contains("can't be pressed now", Do("click WatchVideoForGold"));
            // The lock is kept across a restart.
            Restart();
            OpenShop();
            Assert.Contains("can't be pressed now", Do("click WatchVideoForGold"));
        }
    
        // J12: from the second start the free-gold popup shows; its video (the first request only fetches one) gives 10 gold.
        [Fact]
        public void FreeGoldPopupVideoGivesTenGoldFromTheSecondStart()
        {
            // On the first start the popup's button is locked.
            Assert.Contains("can't be pressed now", Do("run 0.1", "click WatchFreeGold"));
            Restart();
            Assert.Contains("incentivized_result_complete", Do("run 0.1", "click WatchFreeGold", "click WatchFreeGold"));
            Assert.Contains("HardCurrency = 10", Gold());
            Assert.Contains("can't be pressed now", Do("click WatchFreeGold"));
        }

        // The ads test screen prints each button's result; the debugger logs only the kinds of its mode.
        [Fact]
        public void HeyzapTestButtonsPrintAndTheDebuggerLogsItsMode()
        {
            Do("load HeyzapTest", "run 0.1");
            Assert.Contains("HeyzapDebugger - RewardedVideoAd ResultComplete with tag default", Do("click ShowRewardedVideo"));
            Do("click IsRewardedVideoAvailable", "click ShowBanner");
            string labels = Do("texts Messages");
            Assert.Contains("Result Complete RewardedVideoAd with ad tag : default", labels);
            Assert.Contains("IsRewardedVideoAvailable : False", labels);
            Assert.Contains("Loaded BannerAd with ad tag : default", labels);
            // In interstitial mode the debugger logs interstitials only, not rewarded videos.
            Do("call HeyzapDebugger.SetDebugMode Interstitial");
            Assert.DoesNotContain("HeyzapDebugger", Do("click ShowRewardedVideo"));
            Assert.Contains("HeyzapDebugger - InterstitialAd Show with tag default", Do("click ShowInterstitial"));
        }

        // In a drive: the banner shows and quitting hides it; the end screen's and the fuel shop's videos pay once watched.
        [Fact]
        public void DriveVideosPayTheEndScreenAndTheFuelShop()
        {
            Account.instance.TutorialCompleted = 1;
            Do("call MenuManager.PlayRealistic", "call MissionScreen.SelectMissionType 0", "call MissionScreen.SelectMission 0");
            MissionManager.Mission mission = MissionScreen.instance.categoryCards[0].curMission;
            Assert.Contains("Banner ad shown", Do("call MissionScreen.AcceptMission"));
            string dropOff = mission.endLocation.name + "/DropOffPoint";
            Do("collide Truck0(Clone) GameManager 50", "trigger " + dropOff + " Truck0(Clone)", "trigger " + dropOff + " Truck0(Clone)", "run 0.1");
            int paid = Account.instance.SoftCurrency;
            Do("call EndScreen.WatchVideoReward");
            Assert.Equal(paid, Account.instance.SoftCurrency);   // the first request only fetches a video
            Do("call EndScreen.WatchVideoReward", "call EndScreen.WatchVideoPenalty", "call EndScreen.WatchVideoPenalty");
            // Both videos pay on their second request: the video reward plus the mission penalty.
            Assert.Equal(paid + mission.VideoReward + GameData.instance.curMission.Penalty, Account.instance.SoftCurrency);

            // Fuel is lowered first so the video's refill shows as an increase.
            GameData.instance.Fuel = 10;
            Do("call GameManager.OpenFuelShop", "run 1", "call FuelShop.WatchVideo", "call FuelShop.WatchVideo");
            Assert.True(GameData.instance.Fuel > 10);
            Assert.Contains("Banner ad hidden", Do("call GameManager.QuitGame"));
        }

        // J13: screens and events are reported to analytics.
        [Fact]
        public void AnalyticsReportsScreensAndEvents()
        {
            Assert.Contains("Analytics screen: 'Main Menu'", Do("call MenuManager.SetMenu"));
            Assert.Contains("Analytics screen: 'Shop'", Do("call MenuManager.OpenShop"));
            // Two clicks: the first fetches the video and the second shows it, which sends the
            // event.
            Assert.Contains("Analytics event: category 'Video Reward', action 'Free Gold Shop'", Do("click WatchVideoForGold", "click WatchVideoForGold"));
        }
    }
}
