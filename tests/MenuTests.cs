/*
 * Drives the menu scene through text commands and checks printed output, on-screen texts and saved
 * account values. It covers the top bar, the mode buttons, license purchases, the rating prompt,
 * the back-button order, the social bonus and level-ups. StartWith seeds player prefs and starts a
 * fresh run, so tests that need earlier progress call it first and then issue commands against
 * that run. Tests without it act on the default start. Each purchase follows one fixed order: open
 * the license screen, choose a license and a currency, then process the payment, each step
 * followed by a run so the next screen can open.
 */
using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MenuTests : GameTest
    {
        /// <summary>A new run on prefs holding these values, as earlier runs (missions, purchases) left them; returns what its start printed.</summary>
        string StartWith(params (string key, int value)[] prefs)
        {
            // Prefs are written before Start, so the new run reads them as saved state; a key
            // given twice keeps its last value.
            foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
            // Console output is swapped for a StringWriter so Start's prints can be returned. The
            // finally restores the previous writer even if Start throws, and echoes the captured
            // text to it so the test log still shows it.
            TextWriter was = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { Host.Start(); }
            finally { Console.SetOut(was); was.Write(output); }
            return output.ToString();
        }

        [Fact]
        public void MainMenuShowsTheTopBarAndStartsEachMode()
        {
            // Without StartWith the test sees the default start: zero in both currencies, the
            // first level, the ClassA license, and PlayRealistic starting the tutorial.
            string texts = Do("texts topBar");
            Assert.Contains("topBar/SoftCurrency: 0", texts);
            Assert.Contains("topBar/HardCurrency: 0", texts);
            Assert.Contains("Level: Level 1", texts);
            Assert.Contains("License: ClassA License", texts);
            Assert.Contains("StartTutorial", Do("call MenuManager.PlayRealistic"));

            // Marking the tutorial completed and starting again makes PlayRealistic open mission
            // selection instead of the tutorial.
            Assert.Contains("Analytics screen: 'Main Menu'", StartWith(("TutorialCompleted", 1)));
            Assert.Contains("OpenMissionSelection", Do("call MenuManager.PlayRealistic"));
            Assert.Contains("gameState = Realistic", Do("show GameData.gameState"));
            Do("call MenuManager.PlayArcade");
            Assert.Contains("gameState = Arcade", Do("show GameData.gameState"));
            // ToggleCareer slides the career popup, and run 1.5 lets the move finish, so its y is
            // 0 when shown and -300 once hidden.
            Assert.Contains("Pick a mode", Do("call MenuManager.ToggleCareer true", "run 1.5", "texts CareerPopup", "texts CareerTooltip"));
            Assert.Equal(0f, Host.Find("CareerPopup").transform.localPosition.y);
            Do("call MenuManager.ToggleCareer false", "run 1.5");
            Assert.Equal(-300f, Host.Find("CareerPopup").transform.localPosition.y);
            Assert.Contains("OpenURL: market://search?q=pub:ExampleStudio", Do("call TopBar.MoreGames"));
            Assert.Contains("Scene loaded: CityScene", Do("call MenuManager.PlayFreeRide"));
        }

        [Fact]
        public void RatingIsAskedAfterAPurchaseUntilRated()
        {
            // Stored level 14 unlocks both B and C (see LicensesLockByLevel), and 200000 soft
            // currency pays for both licenses in turn.
            StartWith(("SoftCurrency", 200000), ("PlayerLevel", 14));
            Do("call TopBar.UpgradeLicense", "run 1", "call LicenseUpgrade.BuyBLicense true", "run 1", "call ConfirmPurchase.ProcessPayment", "run 1");
            // SetMenu after the first payment brings up the rate screen; Rate opens the store page
            // and closes it.
            Assert.Contains("Rate us!", Do("call MenuManager.SetMenu", "run 1", "texts RateScreen"));
            string rated = Do("call MenuManager.Rate", "run 1", "texts RateScreen");
            Assert.Contains("OpenURL: market://details?id=com.welbevel.trucksimulator", rated);
            Assert.DoesNotContain("Rate us!", rated);
            Assert.Contains("ClassC License", Do("call LicenseUpgrade.BuyCLicense true", "run 1", "call ConfirmPurchase.ProcessPayment", "run 1", "texts topBar"));
            // Once rated, a later purchase followed by SetMenu no longer shows the prompt.
            Assert.DoesNotContain("Rate prompt shown", Do("call MenuManager.SetMenu", "run 1"));
        }

        [Fact]
        public void ProgressLastsBetweenRuns()
        {
            // 30000 soft minus the 25000 B price leaves 5000, printed with a dot separator as
            // 5.000. The FacebookButton click adds 2 hard currency. Stored level 4 shows as Level
            // 5, since the display is one above the stored value.
            StartWith(("SoftCurrency", 30000), ("PlayerLevel", 4), ("CurrentTime", 722));
            Do("click FacebookButton", "call TopBar.MutePressed true",
               "call TopBar.UpgradeLicense", "run 1", "call LicenseUpgrade.BuyBLicense true", "run 1", "call ConfirmPurchase.ProcessPayment", "run 1");
            // Restart must keep everything the run saved: both currencies, the license, the mute
            // setting, the used social bonus and the recorded clock.
            Restart();
            string texts = Do("texts topBar");
            Assert.Contains("SoftCurrency: 5.000", texts);
            Assert.Contains("HardCurrency: 2", texts);
            Assert.Contains("Level: Level 5", texts);
            Assert.Contains("License: ClassB License", texts);
            Assert.Contains("SoundMuted = 1", Do("show Account.SoundMuted"));
            Assert.Contains("FacebookButton can't be pressed now", Do("click FacebookButton"));
            Assert.Equal(722, Account.instance.lastRecordedTime);   // the clock lasts through a run without a drive
        }

        [Fact]
        public void BackClosesOpenScreensInTurnThenAsksToQuit()
        {
            // Back closes screens from the top down. The license screen returns to the main menu,
            // and the garage and mission screen are each closed in turn. Only when nothing is open
            // does Back ask to quit.
            Assert.Contains("Analytics screen: 'Main Menu'", Do("call TopBar.UpgradeLicense", "run 1", "click BackBtn", "run 1"));
            Assert.DoesNotContain("LicenseUpgrade", Do("texts LicenseUpgrade"));
            Do("call MenuManager.OpenGarage", "run 1", "click BackBtn", "run 1");
            Assert.Contains("no active Garage", Do("show Garage"));
            Do("call MenuManager.PlayCareer", "run 1", "click BackBtn", "run 1");
            Assert.Contains("no active MissionScreen", Do("show MissionScreen"));
            Assert.Contains("Do you really want to quit?", Do("click BackBtn", "run 1", "texts QuitConfirm"));
            // Back alone only shows the confirmation; quitting needs the separate Quit call.
            Assert.Contains("Application.Quit", Do("call MenuManager.Quit"));
        }

        [Fact]
        public void SocialBonusIsGivenOnce()
        {
            // Each social button pays once and refuses a second click; two different buttons give
            // 2 hard currency each, 4 in all.
            Assert.Contains("OpenURL: https://www.facebook.com/WelbeVel", Do("click FacebookButton"));
            Assert.Contains("can't be pressed now", Do("click FacebookButton"));
            Assert.Contains("OpenURL: https://instagram.com/welbevel/", Do("click InstagramButton"));
            Assert.Contains("HardCurrency: 4", Do("texts topBar"));
        }

        [Fact]
        public void MissionExperienceLevelsUp()
        {
            // 150 starting experience plus the mission reward crosses the 200 needed for the next
            // level. The level-up subtracts 200, carries the rest over and pays 2 hard currency.
            StartWith(("TutorialCompleted", 1), ("Experience", 150));
            Do("call MenuManager.PlayRealistic", "call MissionScreen.SelectMissionType 0", "call MissionScreen.SelectMission 0");
            MissionManager.Mission mission = MissionScreen.instance.categoryCards[0].curMission;
            string dropOff = "trigger " + mission.endLocation.name + "/DropOffPoint Truck0(Clone)";
            Do("call MissionScreen.AcceptMission", dropOff, dropOff, "run 0.1");
            string shown = Do("call EndScreen.Claim", "run 1", "texts LevelUpScreen", "texts topBar");
            Assert.Equal(150 + mission.XPReward - 200, Account.instance.Experience);
            Assert.Contains("LevelText: Level 2", shown);
            Assert.Contains("RewardText: +2", shown);
            Assert.Contains("HardCurrency: 2", shown);
            Assert.Contains("Level: Level 2", shown);
            Assert.DoesNotContain("LevelText", Do("call LevelUpScreen.CloseLevelUp", "run 1", "texts LevelUpScreen"));
        }

        [Fact]
        public void LevelUpNeedsTheNextStepAndPaysTenAtTheLast()
        {
            // 199 stays below the 200 step. 450 levels up once, to stored level 1, and keeps 250.
            // Closing the screen does not level up again, even though 250 still exceeds 200.
            Assert.DoesNotContain("Level up", StartWith(("Experience", 199)));
            Assert.Contains("Level up to 1", StartWith(("Experience", 450)));
            Assert.DoesNotContain("Level up", Do("call LevelUpScreen.CloseLevelUp", "run 1"));
            Assert.Contains("Experience = 250", Do("show Account.Experience"));
            // Going from 29 to the last level, 30, pays 10 hard currency; at 30, extra experience
            // is not turned into levels.
            StartWith(("PlayerLevel", 29), ("Experience", 6000));
            Assert.Contains("RewardText: +10", Do("texts LevelUpScreen"));
            StartWith(("PlayerLevel", 30), ("Experience", 7000));
            Assert.Equal(30, Account.instance.PlayerLevel);   // no level past MaxLevel
        }

        [Fact]
        public void PaymentShowsTheAmountAndPays()
        {
            // The false flag pays the B license in hard currency, so 300 minus 250 leaves 50, and
            // the confirm screen's texts clear after payment.
            StartWith(("HardCurrency", 300), ("PlayerLevel", 4));
            string asked = Do("call TopBar.UpgradeLicense", "run 1", "call LicenseUpgrade.BuyBLicense false", "run 1", "texts ConfirmPurchase");
            Assert.Contains("EnoughCurrency/Amount: 250", asked);
            Assert.DoesNotContain("Not enough", asked);
            Assert.Contains("HardCurrency: 50", Do("call ConfirmPurchase.ProcessPayment", "run 1", "texts topBar"));
            Assert.DoesNotContain("Buy for", Do("texts ConfirmPurchase"));
        }

        [Fact]
        public void NotEnoughCurrencyPaysNothing()
        {
            // One below the 25000 B price: the confirm screen shows the not-enough panel without
            // an amount, closing it clears the panel, and the license stays ClassA.
            StartWith(("SoftCurrency", 24999), ("PlayerLevel", 4));
            string asked = Do("call TopBar.UpgradeLicense", "run 1", "call LicenseUpgrade.BuyBLicense true", "run 1", "texts ConfirmPurchase");
            Assert.Contains("Not enough currency!", asked);
            Assert.DoesNotContain("Amount", asked);
            Assert.DoesNotContain("Not enough", Do("call ConfirmPurchase.CloseNotEnoughCurrency", "run 1", "texts ConfirmPurchase"));
            Assert.Contains("License: ClassA License", Do("texts topBar"));
        }

        [Fact]
        public void LicenseUpgradeRaisesTheLicenseAndRegeneratesMissions()
        {
            // Buying B logs the purchase, completes the GetLicense goal and marks B owned. It also
            // rebuilds the mission lists with 12 regular and 3 daily missions.
            StartWith(("SoftCurrency", 30000), ("PlayerLevel", 4));
            string screen = Do("call TopBar.UpgradeLicense", "run 1", "texts LicenseUpgrade");
            Assert.Contains("BSoftPrice: 25.000", screen);
            Assert.Contains("CHardPrice: 1.000", screen);
            string bought = Do("call LicenseUpgrade.BuyBLicense true", "run 1", "call ConfirmPurchase.ProcessPayment", "run 1",
                "texts topBar", "texts LicenseUpgrade", "show GameData.GeneratedMissions", "show GameData.GeneratedDailyMissions");
            Assert.Contains("action 'Buy B'", bought);
            Assert.Contains("action 'Completed: GetLicense'", bought);
            Assert.Contains("License: ClassB License", bought);
            Assert.Contains("ClassB owned", bought);
            Assert.Contains("GeneratedMissions = List`1[12]", bought);
            Assert.Contains("GeneratedDailyMissions = List`1[3]", bought);
        }

        /// <summary>
        /// Stored level 3 locks both, 4 unlocks B only and 14 unlocks both. So B needs stored level
        /// 4 and C stored level 14, though the texts say 5 and 15, matching the one-above display.
        /// </summary>
        [Theory]
        [InlineData(3, true, true)]
        [InlineData(4, false, true)]
        [InlineData(14, false, false)]
        public void LicensesLockByLevel(int level, bool bLocked, bool cLocked)
        {
            StartWith(("PlayerLevel", level));
            string screen = Do("call TopBar.UpgradeLicense", "run 1", "texts LicenseUpgrade");
            Assert.Equal(bLocked, screen.Contains("ClassB: reach level 5"));
            Assert.Equal(cLocked, screen.Contains("ClassC: reach level 15"));
        }
    }
}
