/*
 * Plays the empire mode through GameTest's Do commands: placing and levelling a headquarters,
 * buying slots, hiring and equipping truckers, and running their jobs on the world map. Helper
 * methods build the usual setup, read labelled UI text, parse the balance, and restart the game
 * after editing saved PlayerPrefs to stand in for time passing while it is closed. Job timings tie
 * to wall-clock time as well as simulated runs, so several tests sleep the thread and restore
 * state across Restart. Some tests read values shown in the UI, such as pay, wage, XP, distance
 * and time, and check them against formulas traced in the comments.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class EmpireTests : GameTest
    {
        /// <summary>
        /// Prefix for calling a method on the TruckerSlot component of the first cloned slot; the
        /// method name is appended by each use.
        /// </summary>
        const string Slot = "call TruckerSlot(Clone)/TruckerSlot.";

        /// <summary>A new empire: HQ placed in Amsterdam and levelled to 1, a slot bought, the first offer hired; returns the offers.</summary>
        string HireFirstOffer()
        {
            // Seed 4 fixes the random offers so hired trucker data is repeatable; each purchase is
            // a click, a wait, then ProcessPayment, since the payment confirmation runs as a
            // separate step.
            Do("seed 4", "call MenuManager.SetEmpire true", "click WorldMapButton", "click Amsterdam", "click PlaceHQ", "click EmpireHomeButton",
                "call Account.GainSoftCurrency 100000", "click HQLevel1Cash", "run 0.5", "call ConfirmPurchase.ProcessPayment", "run 0.5", "click CloseLevelUp",
                "click EmployeesButton", "click BuySlot1", "run 0.5", "call ConfirmPurchase.ProcessPayment", "run 0.5", Slot + "toHire", "run 0.1");
            // The offer texts are captured before hiring, because hiring takes the first offer off
            // the ForHire list.
            string offers = Do("texts ForHire");
            Do(Slot + "HireTrucker", "run 0.1");
            return offers;
        }

        /// <summary>The hired trucker takes truck 0 (Scout) and its first job, lasting the given seconds if any.</summary>
        void StartFirstJob(float seconds = 0)
        {
            // Equips truck 0 before opening the job list, as a trucker needs a truck for the job
            // board to offer jobs.
            Do(Slot + "toTrucks", "run 0.1", "click Vehicle0", "click EquipOK", Slot + "ToJobs", "run 0.1");
            // Only a positive value overrides the first job's generated duration; the default 0
            // keeps the generated one.
            if (seconds > 0) EmployeeManager.instance.OwnedTruckers[0].myData.myCustomJobs[0].timeAmount = seconds;
            Do("call JobSlot(Clone)/JobSlot.AssignTrucker");
        }

        /// <summary>
        /// Captures the rest of the line after "path: "; the dot does not match a newline, so
        /// multi-line texts yield only their first line, and a missing path yields an empty string.
        /// </summary>
        static string Text(string texts, string path) { return Regex.Match(texts, Regex.Escape(path) + ": (.*)").Groups[1].Value; }

        /// <summary>
        /// Parses the text after the '=' in output such as "SoftCurrency = 1000"; int.Parse accepts
        /// the surrounding spaces.
        /// </summary>
        int Money() { return int.Parse(Do("show Account.SoftCurrency").Split('=')[1]); }

        /// <summary>Quits, changes the saved progress as time passing while the game is closed would, and starts again.</summary>
        void RestartAfter(Action whileClosed)
        {
            Do("quit");
            // The edits run after the quit command and before Start, so the restart loads them;
            // Quitting has to be reset or Start would not bring the game back.
            whileClosed();
            Host.Quitting = false;
            Host.Start();
        }

        [Fact]
        public void HeadquartersArePlacedLevelledRememberedAndRemoved()
        {
            string city = Do("call MenuManager.SetEmpire true", "click WorldMapButton", "click Utrecht", "texts CityInspector");
            Assert.Contains("City/CityName: Utrecht", city);
            // Cities are listed by level, one name per line, each followed by a newline.
            Assert.Contains("City/Level1: Amsterdam\nRotterdam\n", city);
            Assert.Contains("City/Level3: Groningen\n", city);

            Do("click PlaceHQ", "click EmpireHomeButton", "call Account.GainSoftCurrency 6000", "click HQLevel1Cash", "run 0.5", "call ConfirmPurchase.ProcessPayment", "run 0.5");
            string home = Do("texts EmpireCanvas");
            Assert.Contains("HQLevelUp/Level: 1", home);
            Assert.DoesNotContain("HQLevel1Gold", home);
            // 1000 is the balance expected after the granted 6000 pays for HQ level 1.
            Assert.Equal(1000, Money());
            Assert.True(Host.Find("HQLevel2Cash").GetComponent<Button>().interactable);

            Restart();
            Do("call MenuManager.SetEmpire true");
            // After Restart the headquarters location must come back from saved progress, shown by
            // its icon as well.
            Assert.Equal("HeadquarterLocation = Utrecht", Do("show EmpireManager.HeadquarterLocation").Trim());
            Assert.Equal("HQIcon1", Host.Find("Utrecht").transform.Find("Icon").GetComponent<Image>().sprite.name);
            home = Do("texts EmpireStats");
            Assert.Contains("EmpireStats/HQLevel: 1", home);
            Assert.DoesNotContain("HQLevel1Cash", home);

            Do("click RemoveHQ");
            Assert.Equal("HeadquarterLocation = null", Do("show EmpireManager.HeadquarterLocation").Trim());
            Assert.Equal("CityIcon", Host.Find("Utrecht").transform.Find("Icon").GetComponent<Image>().sprite.name);
            Assert.False(Host.Find("EmpireStats").activeSelf);
            // Removing the headquarters also resets empireUnlocked to 0 and hides the stats panel.
            Assert.Contains("empireUnlocked = 0", Do("show Account.empireUnlocked"));
        }

        [Fact]
        public void EmpireWindowsOpenAndClose()
        {
            Do("call MenuManager.SetEmpire true");
            Assert.True(Host.Find("EmpireHome").activeInHierarchy);
            Do("click BalanceHandle", "run 0.5");
            Assert.Equal(0, Host.Find("EmpireStats").transform.localPosition.x);
            Do("click BalanceHandle", "run 0.5");
            Assert.Equal(-300, Host.Find("EmpireStats").transform.localPosition.x);

            Do("click EmployeesButton");
            Assert.True(Host.Find("Employees").activeSelf);
            Assert.False(Host.Find("EmpireHome").activeSelf);
            Do("click WorldMapButton");
            Assert.True(Host.Find("WorldMap").activeSelf);
            Assert.False(Host.Find("Employees").activeSelf);
            Do("click CloseWindowButton");
            Assert.False(Host.Find("WorldMap").activeSelf);

            Do("call MenuManager.SetEmpire false");
            Assert.False(Host.Find("EmpireCanvas").activeSelf);
        }

        [Fact]
        public void TruckersAreOfferedHiredEquippedAndKept()
        {
            string offers = HireFirstOffer();
            var levels = Regex.Matches(offers, @"Filled/Level: (\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToList();
            var wages = Regex.Matches(offers, @"Filled/Wage: (\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToList();
            Assert.Equal(5, levels.Count);
            // Each offer's wage must be 500 + 150 × level, so level 3 gives 950, the wage later
            // checked in the restored-jobs test.
            Assert.Equal(levels.Select(l => 500 + 150 * l), wages);
            string name = Text(offers, "ForHire/TruckerSlot(Clone)/Filled/Name");
            string mine = Do("texts MyEmployees");
            Assert.Contains("Filled/Name: " + name, mine);
            // With one slot bought, the next offer is BuySlot2 and BuySlot1 is gone.
            Assert.Contains("SlotPlus/BuySlot2", mine);
            Assert.DoesNotContain("BuySlot1", mine);

            Do(Slot + "toTrucks", "run 0.1", "click Vehicle0");
            string popup = Do("texts EquipPopup");
            Assert.Contains("TruckName: Scout", popup);
            Assert.Contains("DriverName: " + name, popup);
            Do("click EquipOK");

            Restart();
            Do("call MenuManager.SetEmpire true", "click EmployeesButton", "run 0.1");
            mine = Do("texts MyEmployees");
            Assert.Contains("Filled/Name: " + name, mine);
            Assert.Contains("Filled/Truck: Scout", mine);
            Assert.Contains("Filled/Wage: " + wages[0], mine);
        }

        [Fact]
        public void OnlyAnUnlockedFreeTruckCanBeEquipped()
        {
            HireFirstOffer();
            Do(Slot + "toTrucks", "run 0.1");
            // Vehicle 1 is not unlocked, so the call's output must contain the refusal.
            Assert.Contains("cannot equip", Do("call Vehicle1/VehicleSlot.AssignTruck"));
            Do("click OldVehicle", Slot + "ToJobs", "run 0.1");
            string board = Do("texts JobBoard");
            // With OldVehicle the job times match length / 22 × 1200 s: 4 / 22 × 1200 ≈ 218 s =
            // 0:03:38 for Utrecht, 7 / 22 × 1200 ≈ 381 s = 0:06:21 for Rotterdam.
            Assert.Equal(Text(board, "JobSlot(Clone)/To") == "Utrecht" ? "0:03:38" : "0:06:21", Text(board, "JobSlot(Clone)/Time"));

            StartFirstJob();
            Assert.True(Database.instance.AllTrucks[0].myStats.inUse);
            // A truck in use on a running job is refused even though it is unlocked.
            Assert.Contains("cannot equip", Do("call Vehicle0/VehicleSlot.AssignTruck"));
        }

        [Fact]
        public void TruckerJobRunsOnTheMapAndPaysWithTheVideoBonus()
        {
            HireFirstOffer();
            Do(Slot + "toTrucks", "run 0.1", "click Vehicle0", "click EquipOK", Slot + "ToJobs", "run 0.1");
            string board = Do("texts JobBoard");
            // The board must list exactly three jobs, each with a title matching this pattern and
            // ending in a newline.
            Assert.Equal(3, Regex.Matches(board, @"JobSlot\(Clone\)/Title: (Deliver|Haul|Transport|Bring|Ship) [a-z ]+ to (Utrecht|Rotterdam)\.\n").Count);
            // Amsterdam–Utrecht is 4 long, Amsterdam–Rotterdam 7: distance 2.7 × length, time length / 90 (Scout) × 1200 s.
            string to = Text(board, "JobSlot(Clone)/To");
            bool utrecht = to == "Utrecht";
            // 2.7 × 4 = 10.8 and 2.7 × 7 = 18.9; for time, 4 / 90 × 1200 ≈ 53 s and 7 / 90 × 1200
            // ≈ 93 s = 0:01:33.
            Assert.Equal(utrecht ? "10.8" : "18.9", Text(board, "JobSlot(Clone)/Distance"));
            Assert.Equal(utrecht ? "0:00:53" : "0:01:33", Text(board, "JobSlot(Clone)/Time"));
            int pay = int.Parse(Text(board, "JobSlot(Clone)/Money")), xp = int.Parse(Text(board, "JobSlot(Clone)/XP"));
            TruckerData trucker = EmployeeManager.instance.OwnedTruckers[0].myData;
            int xpBefore = trucker.myXP;

            Do("call JobSlot(Clone)/JobSlot.AssignTrucker", "click WorldMapButton");
            Transform avatar = Host.Find("TruckerAvatar").transform;
            Assert.Equal("Map", avatar.parent.name);
            Assert.Equal(Host.Find("Amsterdam").transform.position, avatar.position);
            Assert.True(Database.instance.AllTrucks[0].myStats.inUse);
            // The job runs on wall-clock time as well, so over a second of real time is let pass
            // besides the simulated run.
            Thread.Sleep(1100);
            Do("run 30");
            Assert.NotEqual(Host.Find("Amsterdam").transform.position, avatar.position);
            Assert.DoesNotContain("JobResult", Do("texts PopupParent"));

            // Adds just enough to pass the job time: 30 + 24 = 54 > 53 s, and 30 + 64 = 94 > 93 s.
            Do("run " + (utrecht ? 24 : 64));
            string result = Do("texts PopupParent");
            Assert.Contains("JobResult/Money: " + pay, result);
            // The bonus text uses integer division and the payout truncates pay × 1.5: pay 101
            // shows "+ 50" and adds 151.
            Do("call JobFunctions.startVideo", "call JobFunctions.startVideo");
            Assert.Contains("JobResult/MoneyBonus: + " + pay / 2, Do("texts PopupParent"));

            int before = Money();
            Do("call JobFunctions.EndingCall", "run 0.1");
            Assert.Equal(before + (int)(pay * 1.5f), Money());
            Assert.Equal(xpBefore + (int)(xp * 1.5f), trucker.myXP);
            // Ending the job frees the truck again.
            Assert.False(Database.instance.AllTrucks[0].myStats.inUse);
            Do("click EmployeesButton", Slot + "ToJobs", "run 0.1");
            // The next job board starts from the last job's destination.
            Assert.Equal(to, Text(Do("texts JobBoard"), "JobSlot(Clone)/From"));
        }

        [Fact]
        public void AJobCollectedDuringADriveLetsTheDriveGoOn()
        {
            HireFirstOffer();
            StartFirstJob(2);
            Do("call MenuManager.PlayFreeRide", "run 3");
            Assert.Contains("JobResult/Trucker", Do("texts PopupParent"));
            // The job result popup pauses the drive with timeScale 0, and EndingCall is expected
            // to set it back to 1.
            Assert.Equal(0, Time.timeScale);
            Do("call JobFunctions.EndingCall", "run 0.1");
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void ATwoDayJobEndsOnItsDayAndIsHalfwayAfterADay()
        {
            HireFirstOffer();
            // 2 × 86400 s is two whole days, so the job is expected to end two days later at the
            // same time of day.
            StartFirstJob(2 * 86400);
            Do("run 1");
            JobFunctions job = JobManager.instance.jobExecutions[0];
            Assert.Equal((job.startDay + 2, job.startTime), (job.endDay, job.endTime));
            // Only the leading digit of the time left is checked.
            Assert.Contains("TimeLeft: 4", Do("texts MyEmployees"));
            Assert.DoesNotContain("JobResult", Do("texts PopupParent"));

            // A day later: the avatar is halfway and a day is left.
            RestartAfter(() => { foreach (string k in new[] { "startDay0", "endDay0" }) PlayerPrefs.SetInt(k, PlayerPrefs.GetInt(k) - 1);
                // Moving the saved start day, end day and end time amount back by one day has the
                // same effect as a day passing while closed.
                PlayerPrefs.SetInt("myJobendTimeAmount0", PlayerPrefs.GetInt("myJobendTimeAmount0") - 86400); });
            job = JobManager.instance.jobExecutions[0];
            Vector3 halfway = (job.myJob.locA.transform.position + job.myJob.locB.transform.position) / 2;
            // The avatar must stand within one unit of the midpoint between the job's two
            // locations.
            Assert.InRange(Vector3.Distance(halfway, Host.Find("TruckerAvatar").transform.position), 0, 1);
            // Either 23:59 or 24:00 is accepted, depending on how many seconds have passed since
            // the restart.
            Assert.Matches("TruckerJob/TimeLeft: (23:59|24:00)", Do("call MenuManager.SetEmpire true", "click WorldMapButton", "call JobEnd(Clone)/JobFunctions.HighlightProgress true", "texts CityInspector"));
        }

        [Fact]
        public void MissedPayDaysAreEachPaidOnTheNextStart()
        {
            int wage = int.Parse(Text(HireFirstOffer(), "ForHire/TruckerSlot(Clone)/Filled/Wage"));
            int money = Money();
            // The last pay day is saved as DateTime.ToBinary text 3 days and an hour ago, so
            // exactly three wages are due on start.
            RestartAfter(() => PlayerPrefs.SetString("lastPayDay", DateTime.Now.AddDays(-3).AddHours(-1).ToBinary().ToString()));
            Assert.Equal(money - 3 * wage, Money());
            Assert.Equal(wage.ToString(), Text(Do("call MenuManager.SetEmpire true", "texts EmpireStats"), "EmpireStats/Wages"));

            Restart();
            // The missed wages are paid once: a further restart must not charge them again.
            Assert.Equal(money - 3 * wage, Money());
        }

        [Fact]
        public void PayDayComesWhileTheEmpireWindowIsOpen()
        {
            int wage = int.Parse(Text(HireFirstOffer(), "ForHire/TruckerSlot(Clone)/Filled/Wage"));
            int money = Money();
            // The pay day is due 2 s of real time after the restart, so nothing is paid at first;
            // after sleeping 3 s one wage is taken.
            RestartAfter(() => PlayerPrefs.SetString("lastPayDay", DateTime.Now.AddDays(-1).AddSeconds(2).ToBinary().ToString()));
            Do("call MenuManager.SetEmpire true", "run 0.1");
            Assert.Equal(money, Money());
            Thread.Sleep(3000);
            Do("run 2.5");
            Assert.Equal(money - wage, Money());
        }

        [Fact]
        public void AnEmpireWhosePayDayWasNeverSavedLoads()
        {
            Do("call MenuManager.SetEmpire true", "click WorldMapButton", "click Utrecht", "click PlaceHQ");
            // With the pay day key deleted, loading must still restore the headquarters.
            RestartAfter(() => PlayerPrefs.DeleteKey("lastPayDay"));
            Assert.Equal("HeadquarterLocation = Utrecht", Do("show EmpireManager.HeadquarterLocation").Trim());
        }

        [Fact]
        public void RunningJobsOfTwoTruckersAreRestoredAfterARestartAndEndOnceTheirTimeHasPassed()
        {
            HireFirstOffer();
            Do("click EmpireHomeButton", "run 0.5", "click HQLevel2Cash", "run 0.5", "call ConfirmPurchase.ProcessPayment", "run 0.5", "click CloseLevelUp", "click EmployeesButton",
                "click BuySlot2", "run 0.5", "call ConfirmPurchase.ProcessPayment", "run 0.5", "call TruckerSlot(Clone)#2/TruckerSlot.toHire", "run 0.1",
                "call TruckerSlot(Clone)#2/TruckerSlot.HireTrucker", "run 0.1");   // a second slot at HQ level 2, and the second offer hired into it
            StartFirstJob();
            Do("click EmployeesButton", "call TruckerSlot(Clone)#2/TruckerSlot.ToJobs", "run 0.1", "call JobSlot(Clone)/JobSlot.AssignTrucker");
            string[] ends = { "JobEnd(Clone)#1/JobFunctions.endTime", "JobEnd(Clone)#2/JobFunctions.endTime" };
            // Several show commands are sent in one Do call and their joined output is kept to
            // compare after the restart.
            string end = Do(ends.Select(e => "show " + e).ToArray());

            Restart();
            Assert.Equal(end, Do(ends.Select(e => "show " + e).ToArray()));
            Assert.Equal(new[] { "Map", "Map" }, JobManager.instance.jobExecutions.Select(j => j.myAvatar.parent.name));
            // While on a job, every trucker's assign button must be disabled.
            Assert.All(EmployeeManager.instance.OwnedTruckers, t => Assert.False(t.AssignJobRect.GetComponent<Button>().interactable));
            Assert.DoesNotContain("JobResult", Do("run 1", "texts PopupParent"));

            // Both finished while the game was closed, the first by a trucker one XP short of level 3.
            RestartAfter(() => { PlayerPrefs.SetInt("endTime0", 0); PlayerPrefs.SetInt("endTime1", 0); PlayerPrefs.SetInt("truckermyXP0", 1007); });
            string result = Do("texts PopupParent");
            Assert.Equal(2, Regex.Matches(result, "JobResult/Trucker").Count);
            Assert.Contains("JobResult/LevelUp/Text: Level up!", result);
            Do("call JobFunctions.EndingCall", "call JobFunctions.EndingCall", "call MenuManager.SetEmpire true", "click EmployeesButton", "run 0.1");
            string mine = Do("texts MyEmployees");
            Assert.Contains("Filled/Level: 3", mine);
            // 500 + 150 × 3 = 950, the wage for the new level 3.
            Assert.Contains("Filled/Wage: 950", mine);
            // After both results are collected, neither trucker is on a job.
            Assert.Equal(2, Regex.Matches(mine, "Filled/TimeLeft: Not on a job").Count);
        }
    }
}
