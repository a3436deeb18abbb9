/*
 * Plays bus-line missions in Arcade mode through text commands and checks road-rule notifications,
 * per-rule grades, the total score and its rewards, saved best scores and bus-line unlocking.
 * Other tests build grades, weights and saved rule collections directly. Choose, StartDrive and
 * FinishDrive are called in that order: choose the line, apply any setup commands, pull away, then
 * pass both waypoints and the end. Commands given to StartDrive run after the mission is accepted
 * but before the throttle, so seat belt and light settings are in place when the pull-away checks
 * run.
 */
using Example;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Notifications;
using WelbeVel.RoadRules;
using WelbeVel.RoadRules.Api;
using WelbeVel.RoadRules.Impl;
using WelbeVel.RoadRules.Impl.Rules;
using WelbeVel.Weights;
using Xunit;

namespace Tests
{
    public class RulesTests : GameTest
    {
        /// <summary>
        /// Name of the spawned player truck, used as the target of trigger, collide and velocity
        /// commands.
        /// </summary>
        const string Truck = "Truck0(Clone)";
        /// <summary>
        /// Prefs key holding the saved best road-rule result for the first bus line.
        /// </summary>
        const string ScoreKey = "Shopping in Amsterdam_ROADRULES_SCORE";

        /// <summary>Chooses the first bus line and starts its Arcade drive.</summary>
        string Choose()
        {
            // Clicking BusLine0 first picks the first line; the joined output of all the commands
            // is returned.
            return Do("click BusLine0", "call MenuManager.PlayArcade", "call MissionScreen.SelectMissionType 0", "call MissionScreen.SelectMission 0",
                "call MissionScreen.AcceptMission");
        }

        /// <summary>Chooses and starts the drive; the commands given, then pulling away.</summary>
        string StartDrive(params string[] before)
        {
            // 0.1 s of full throttle is enough for the pull-away checks on seat belt and lights to
            // report.
            return Choose() + Do(before) + Do("call InterfaceManager.UpdateThrottle 1", "run 0.1");
        }

        /// <summary>Drives the bus line's two waypoints and its end (gas released), then waits for the game-over screen's total grade.</summary>
        string FinishDrive()
        {
            // Each waypoint is reached after 2.5 s of driving. The throttle is released before
            // End, and the 9 s wait lets the game-over screen appear with its grades.
            return Do("run 2.5", "trigger Waypoint1 " + Truck, "run 2.5", "trigger Waypoint2 " + Truck, "call InterfaceManager.UpdateThrottle 0", "run 2.5",
                "trigger End " + Truck, "run 9",
                "texts GameOverScreen");
        }

        // J20
        [Fact]
        public void RoadRulesAreNotifiedDuringADriveAndGradedAtItsEnd()
        {
            string drive = StartDrive("call InterfaceManager.LightPressed true") + Do("collide Barrier " + Truck);
            Assert.Contains("Notification: No Seatbelt On", drive);
            Assert.Contains("Notification: Crash", drive);

            string end = FinishDrive();
            Assert.Contains("Rules/roadruleseatbelt/Grade: F", end);
            Assert.Contains("Rules/roadrulecollision/Grade: F", end);   // one crash, one clean stretch: 50 %
            Assert.Contains("Rules/roadruledaytime/Grade: A", end);
            Assert.Contains("Rules/roadrulespeedlimit/Grade: A", end);
            Assert.Contains("Score : D", end);                          // (0 + 0.5 + 1 + 1) / 4 = 63 %
            // XP equals the 63 % score and money is ten times it, 630, which is paid to the
            // account at once; the video reward then adds 50.
            Assert.Contains("XP: 063 XP", end);
            Assert.Contains("Money: 000630", end);
            Assert.Contains("roadruleseatbelt", PlayerPrefs.GetString(ScoreKey));
            Assert.Equal(630, Account.instance.SoftCurrency);
            Do("click VideoReward", "click VideoReward");                // the first press fetches the video, the second shows it
            Assert.Equal(680, Account.instance.SoftCurrency);
            Do("click Claim");
            // Claim leaves the drive and loads the Menu scene.
            Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        // J21
        [Fact]
        public void ABusLineIsDrivenPointByPointAndUnlocksTheNext()
        {
            // At first only the first line is open, and its card shows the mission name.
            Assert.Contains("BusLine0/MissionName: Shopping in Amsterdam", Do("texts BusLine0"));
            Assert.Contains("BusLine1 can't be pressed now", Do("click BusLine1"));

            string drive = StartDrive();
            Assert.Contains("Name: Shopping in Amsterdam", drive);
            // The truck starts at the origin, with the GPS pointing at the first waypoint.
            Assert.Equal(Vector3.zero, GameData.instance.curPlayer.transform.position);
            Assert.Equal("Waypoint1", GameData.instance.MissionManager.CurrentMission.GPSTarget.name);
            string end = FinishDrive();
            // Each waypoint prints its index as it is reached, and completion is saved as a record
            // under the mission name plus _MissionData.
            Assert.Contains("index : 1", end);
            Assert.Contains("index : 2", end);
            Assert.Contains("Level is Completed Name : Shopping in Amsterdam/ Completed: True", end);
            Assert.Contains("\"Completed\":true", PlayerPrefs.GetString("Shopping in Amsterdam_MissionData"));
            Do("call GameOverScreen.Retry");   // driven again with one fresh truck
            Assert.Single(Object.FindObjectsOfType<Player>());

            Do("call MenuManager.CloseToMenu", "run 1");                // the menu again, in the same session
            Assert.DoesNotContain("can't be pressed", Do("click BusLine1"));
            // The completed line's card now shows its grade.
            Assert.True(Host.Find("BusLine0").transform.Find("Grade").gameObject.activeSelf);
        }

        /// <summary>
        /// The hour is set after choosing but before pulling away. At 12 without lights the lights
        /// check passes, and at 22 it passes only with lights on; the belt check follows the belt
        /// flag alone.
        /// </summary>
        [Theory]
        [InlineData(true, 12, false, "Notification: Seatbelt On", "Notification: Lights On")]
        [InlineData(false, 22, false, "Notification: No Seatbelt On", "Notification: No Lights On")]
        [InlineData(false, 22, true, "Notification: No Seatbelt On", "Notification: Lights On")]
        public void PullingAwayChecksTheSeatBeltAndTheLightsAtNight(bool belt, int hour, bool lights, string beltNote, string lightsNote)
        {
            Choose();
            GameData.instance.Hour = hour;
            string drive = Do("call GameData.SetSeatBelt " + belt, "call InterfaceManager.LightPressed " + lights, "call InterfaceManager.UpdateThrottle 1", "run 0.1");
            Assert.Contains(beltNote, drive);
            Assert.Contains(lightsNote, drive);
        }

        [Fact]
        public void BlinkersSpeedAndCollisionsPassOrFailThenRest()
        {
            // Signalling left while steering left for 1 s counts as correct. Switching to the
            // right indicator while still steering left is wrong, but the report waits out the 2 s
            // rest after the last check and comes within the next 1.5 s.
            string drive = StartDrive("call InterfaceManager.IndicatorLeftPressed true") + Do("call InterfaceManager.UpdateLeftArrow true", "run 1");
            Assert.Contains("Notification: Correct Blinkers Usage", drive);
            drive = Do("call InterfaceManager.UpdateLeftArrow false", "call InterfaceManager.IndicatorRightPressed true", "call InterfaceManager.UpdateLeftArrow true", "run 1");
            Assert.DoesNotContain("Blinkers Usage", drive);             // rests 2 s after a check
            Assert.Contains("Notification: Wrong Blinkers Usage", Do("run 1.5"));

            // Inside the 50 zone a velocity of 10 passes silently, while 20 raises the exceeded
            // note within 2.5 s.
            Assert.DoesNotContain("Speedlimit", Do("call InterfaceManager.UpdateLeftArrow false", "trigger SpeedZone50 " + Truck, "velocity " + Truck + " 0 0 10", "run 2.5"));
            Assert.Contains("Notification: Speedlimit Exceeded", Do("velocity " + Truck + " 0 0 20", "run 2.5"));

            // Crashes also rest: a second hit 1 s later is ignored, and one 2.5 s after the first
            // is reported.
            Assert.Contains("Notification: Crash", Do("collide Pole " + Truck));
            Assert.DoesNotContain("Crash", Do("run 1", "collide Pole " + Truck));
            Assert.Contains("Notification: Crash", Do("run 1.5", "collide Pole " + Truck));
        }

        [Fact]
        public void OnlyThePlayerCrashesAndLeavingASpeedZoneEndsItsChecks()
        {
            StartDrive();
            // A collision between two non-player objects reports nothing, and after leaving the
            // zone speeding is no longer checked, even at 20.
            Assert.DoesNotContain("Crash", Do("collide Barrier Pole"));
            Assert.Contains("Notification: Speedlimit Exceeded", Do("trigger SpeedZone50 " + Truck, "velocity " + Truck + " 0 0 20", "run 2.5"));
            Assert.DoesNotContain("Speedlimit", Do("exit SpeedZone50 " + Truck, "run 3"));
        }

        [Fact]
        public void NotificationsDropRepeatsInsideTheAntiSpamIntervalAndStayOffOutsideGradedDrives()
        {
            StartDrive();
            NotificationsManager n = NotificationsManager.Instance;
            // Captures what ShowNotification prints without echoing it, so an empty result means
            // the note was dropped.
            System.Func<string> hello = () => { var o = new System.IO.StringWriter(); var was = System.Console.Out; System.Console.SetOut(o);
                try { n.ShowNotification("Hello", 3f, null); } finally { System.Console.SetOut(was); } return o.ToString(); };
            Assert.Contains("Notification: Hello", hello());
            // Repeats are dropped at once and after 0.5 s but shown again after 1.1 s, so the
            // anti-spam interval lies between those two times.
            Assert.Equal("", hello());
            Do("run 0.5");
            Assert.Equal("", hello());
            Do("run 0.6");
            Assert.Contains("Notification: Hello", hello());
            // A 3 s note is still on screen at 2.9 s and gone by 3.1 s.
            Assert.Contains("NotificationText: Hello", Do("run 2.9", "texts Notifications"));
            Assert.DoesNotContain("Hello", Do("run 0.2", "texts Notifications"));

            // After quitting, a free ride is not graded, so no seat belt, throttle or crash notes
            // appear.
            Do("call GameManager.QuitGame", "call MenuManager.PlayFreeRide");
            Assert.DoesNotContain("Notification:", Do("call GameData.SetSeatBelt false", "call InterfaceManager.UpdateThrottle 1", "collide Barrier " + Truck, "run 0.5"));
        }

        [Fact]
        public void TheBestScoreIsKeptAndOnlyABetterOneReplacesIt()
        {
            StartDrive("call InterfaceManager.LightPressed true");
            Assert.Contains("Score : C", FinishDrive());                // no seat belt: (0 + 1 + 1 + 1) / 4 = 75 %
            string first = PlayerPrefs.GetString(ScoreKey);

            Do("click Claim");
            // Adding a crash lowers the collision grade, so this result is worse and the saved
            // string is left unchanged.
            StartDrive("call InterfaceManager.LightPressed true", "collide Barrier " + Truck);
            string worse = FinishDrive();
            Assert.DoesNotContain("We saved it!", worse);
            Assert.Equal(first, PlayerPrefs.GetString(ScoreKey));

            Do("click Claim");
            // Buckling up with SeatBeltButton beats the first drive, so the saved string is
            // replaced and the screen says so.
            StartDrive("click SeatBeltButton", "call InterfaceManager.LightPressed true");
            Assert.Contains("We saved it!", FinishDrive());
            Assert.NotEqual(first, PlayerPrefs.GetString(ScoreKey));
            Do("click Claim");
            Assert.Contains("Notification: No Seatbelt On", StartDrive());   // each drive starts unbuckled
        }

        [Fact]
        public void GradesFollowTheBandsOfTheRoundedPercentage()
        {
            var factory = new GradeFactory();
            // Percentages round before banding: F below 60, D 60–69, C 70–79, B 80–89, A from 90.
            // So 79.4 rounds to 79 (C), 79.5 rounds to 80 (B), and 120 stays A.
            foreach (var (value, grade) in new[] { (0f, 'F'), (59f, 'F'), (60f, 'D'), (69f, 'D'), (70f, 'C'), (79.4f, 'C'), (79.5f, 'B'), (89f, 'B'), (90f, 'A'), (100f, 'A'), (120f, 'A') })
                Assert.Equal(grade, new MissionScore(new Score(0, 100, value), factory).Grade.Value);
            Assert.Equal('F', new MissionScore(new Score(0, 0, 0), factory).Grade.Value);   // a rule never checked
        }

        [Fact]
        public void WeightsScaleEachRuleAndScoresSurviveSaving()
        {
            // The weighted score scales with both the rule's weight and Scalar: a full 2-of-2
            // score with weight 0.5 gives 50 at scalar 100 and 25 at scalar 50.
            var weights = new GameObject("Weights").AddComponent<WeightCalculator>();
            weights.Scalar = 100f;
            weights.Weights = new[] { new Weight { Name = RoadRuleBlinkers.Name, Value = 0.5f } };
            var calculator = weights.gameObject.AddComponent<RoadRuleWeightCalculator>();
            Assert.Equal(50f, calculator.GetWeightedMissionScore(RoadRuleBlinkers.Name, new Score(0, 2, 2)).Score.Percentage);
            Assert.Equal('F', calculator.GetWeightedMissionScore(RoadRuleSeatBelt.Name, new Score(0, 1, 1)).Grade.Value);   // not weighted: counts nothing
            weights.Scalar = 50f;
            Assert.Equal(25f, calculator.GetWeightedMissionScore(RoadRuleBlinkers.Name, new Score(0, 2, 2)).Score.Percentage);

            // Blinkers get one success and one failure (50 %), the seat belt one success (100 %).
            // After a save-and-load round trip, blinkers still count two situations with one
            // success, and the total averages the rules to (50 + 100) / 2 = 75 %, grade C.
            IRoadRule blinkers = new RoadRuleBlinkers(), belt = new RoadRuleSeatBelt();
            blinkers.AddSituation(TaskResult.Succes);
            blinkers.AddSituation(TaskResult.Failed);
            belt.AddSituation(TaskResult.Succes);
            RoadRuleCollection loaded = RoadRulesManager.Instance.LoadCollectionFromString(RoadRulesManager.Instance.SaveCollectionToString(new[] { blinkers, belt }));
            Assert.Equal(new Score(0, 2, 1), loaded.GetScore(RoadRuleBlinkers.Name));
            Assert.Equal(75f, loaded.GetTotalMissionScore().Score.Percentage);
            Assert.Equal('C', loaded.GetTotalMissionScore().Grade.Value);
        }

        [Fact]
        public void CompletingABusLineUnlocksOnlyTheNextOne()
        {
            GameData.instance.MissionSave.Save("Bus Line 3", true);
            GameData.instance.MissionSave.Save("Bus Line 19", true);   // the last one has no next
            Restart();
            foreach (var (card, open) in new[] { ("BusLine2", false), ("BusLine3", true), ("BusLine4", true), ("BusLine5", false), ("BusLine19", true) })
                Assert.Equal(open, Host.Find(card).GetComponent<Button>().interactable);
            // Unlocking writes a record for the next line with Completed false.
            Assert.Contains("\"Completed\":true", PlayerPrefs.GetString("Bus Line 3_MissionData"));
            Assert.Contains("\"Completed\":false", PlayerPrefs.GetString("Bus Line 4_MissionData"));
        }

        [Fact]
        public void CompletingABusLineAgainKeepsTheNextOnesRecord()
        {
            GameData.instance.MissionSave.Save("Bus Line 2", true);
            GameData.instance.MissionSave.Save("Bus Line 1", true);
            Assert.Contains("\"Completed\":true", PlayerPrefs.GetString("Bus Line 2_MissionData"));
        }

        [Fact]
        public void AnUnsavedMissionIsRefusedWithItsMessage()
        {
            // Loading an unknown name throws a NullReferenceException whose message names the
            // mission, from both MissionSave and MissionManagerTest.
            Assert.Contains("Maybe the mission with name : Nowhere is not saved yet",
                Assert.Throws<System.NullReferenceException>(() => Object.FindObjectOfType<WelbeVel.SimpleMissions.MissionSave>().Load("Nowhere")).Message);
            Assert.Contains("Maybe the mission with name : Nowhere is not saved yet",
                Assert.Throws<System.NullReferenceException>(() => Object.FindObjectOfType<MissionManagerTest>().Load("Nowhere")).Message);
            // Save then load prints the name and 20 on separate lines; carriage returns are
            // stripped so the check holds with either line ending.
            string roundTrip = Do("call MissionManagerTest.Save", "call MissionManagerTest.Load Bus Line 1");
            Assert.Contains("Bus Line 1\n20", roundTrip.Replace("\r", ""));
        }
    }
}
