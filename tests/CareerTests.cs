/*
 * Plays career missions end to end through the test host's command strings. Each Do call runs
 * commands such as calling a component's method, firing a trigger, colliding objects, advancing
 * time or reading a screen's texts, and it returns text that includes the log, which the asserts
 * search. Choose and Park wrap the usual mission start and the arrival at a trigger. The tests
 * then check rewards, penalties, account balances, scene changes, trailer state and the missions
 * generated for the next start.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>J4: career missions, from the mission screen through the drive to the end screen.</summary>
    public class CareerTests : GameTest
    {
        /// <summary>
        /// Marks the tutorial done, opens the mission screen, picks the first mission of the
        /// category and starts it with accept, which is "AcceptMission" or "RentTruck". Returns the
        /// mission GameData holds afterwards.
        /// </summary>
        MissionManager.Mission Choose(int category, string accept = "AcceptMission")
        {
            Account.instance.TutorialCompleted = 1;
            Do("call MenuManager.PlayRealistic", "call MissionScreen.SelectMissionType " + category, "call MissionScreen.SelectMission 0", "call MissionScreen." + accept);
            return GameData.instance.curMission;
        }

        /// <summary>
        /// Reports the truck entering the named trigger twice, as every arrival in these tests
        /// does, then runs 0.1 seconds. Returns Do's text for the three commands.
        /// </summary>
        string Park(string dropOff, string truck)
        {
            return Do("trigger " + dropOff + " " + truck, "trigger " + dropOff + " " + truck, "run 0.1");
        }

        [Fact]
        public void ADeliveredMissionPaysItsRewardAndStartsTheNextFromTheEndLocation()
        {
            Account.instance.TutorialCompleted = 1;
            // Reads the mission screen's texts after selecting the first mission but before
            // accepting it, so the card's start, destination and reward can be compared with the
            // mission object.
            string screen = Do("call MenuManager.PlayRealistic", "call MissionScreen.SelectMissionType 0", "call MissionScreen.SelectMission 0", "texts MissionScreen");
            Assert.Contains("Start in <color=orange>Harbour</color>", screen);
            MissionManager.Mission mission = MissionScreen.instance.categoryCards[0].curMission;
            Assert.Contains("Deliver the cargo to <color=orange>" + mission.endLocation.name, screen);
            Assert.Contains(mission.Reward + ",-", screen);

            Do("call MissionScreen.AcceptMission");
            Assert.Equal("CityScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            // Accepting loads the city and puts the truck exactly at the start location's
            // PlayerStart.
            Assert.Equal(mission.startLocation.PlayerStart.position, GameData.instance.curPlayer.transform.position);
            Assert.NotNull(GameData.instance.curTrailer);   // truck 0 starts hooked
            Assert.True(mission.endLocation.DropOffPoint.activeSelf);

            // Joins the arrival's output with the end screen's texts; a reward is written as the
            // number followed by ",-".
            string end = Park(mission.endLocation.name + "/DropOffPoint", "Truck0(Clone)") + Do("texts EndScreen");
            Assert.Contains("CashReward: " + mission.Reward + ",-", end);
            // The balance and experience equal the rewards, so the account starts this test at
            // zero of both.
            Assert.Equal(mission.Reward, Account.instance.SoftCurrency);
            Assert.Equal(mission.XPReward, Account.instance.Experience);
            Assert.Same(mission.endLocation, GameData.instance.LastLocation);
            // Every mission generated after the delivery starts where the delivered one ended.
            Assert.All(GameData.instance.GeneratedMissions, m => Assert.Same(mission.endLocation, m.startLocation));

            Do("call EndScreen.Claim", "run 1");
            Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            Restart();   // the next run's career starts where the last one ended
            Account.instance.TutorialCompleted = 1;
            Do("call MenuManager.PlayRealistic");
            Assert.Equal(mission.endLocation.name, GameData.instance.GeneratedMissions[0].startLocation.name);
        }

        [Fact]
        public void ARentedTruckHooksTheTrailerAtItsParkingSpotAndEarnsHalf()
        {
            Account.instance.TutorialCompleted = 1;
            // Reads the first card's full reward first; Choose then goes through the mission
            // screen again and rents a truck instead. With integer division, a full reward of 1001
            // gives a rented reward of 500.
            Do("call MenuManager.PlayRealistic", "call MissionScreen.SelectMissionType 2", "call MissionScreen.SelectMission 0");
            int fullReward = MissionScreen.instance.categoryCards[0].curMission.Reward;
            MissionManager.Mission mission = Choose(2, "RentTruck");
            Assert.Equal(fullReward / 2, mission.Reward);
            // A rented truck starts unhooked, and its trailer waits at the cargo location's spawn
            // point.
            Assert.Null(GameData.instance.curTrailer);
            Assert.Equal(mission.cargoLocation.CargoSpawn.position, mission.curTrailer.transform.position);

            // Entering the parking spot with the rented truck hooks the trailer at full health and
            // opens the drop-off.
            Park("TrailerParkingSpot", "Truck1(Clone)");
            Assert.NotNull(GameData.instance.curTrailer);
            Assert.True(mission.endLocation.DropOffPoint.activeSelf);
            Assert.Equal(GameData.instance.curTrailer.Health, GameData.instance.MaxHealth);

            Park(mission.endLocation.name + "/DropOffPoint", "Truck1(Clone)");
            Assert.Equal(mission.Reward, Account.instance.SoftCurrency);
            Assert.Equal(0, Account.instance.CurrentTruck);   // the rent ends with the mission and is paid after
            Assert.True(MissionManager.instance.RentPayment.activeSelf);
        }

        [Fact]
        public void DamageLowersTheRewardAndTooMuchFailsTheMissionWithItsPenalty()
        {
            MissionManager.Mission mission = Choose(0);
            Do("collide Truck0(Clone) GameManager 50");   // half the trailer's health
            Park(mission.endLocation.name + "/DropOffPoint", "Truck0(Clone)");
            // The damage buffer is 25 per whole hundred of the reward: a reward of 1050 gives 1050
            // / 100 = 10, times 25 = 250. Losing half the health then costs round(250 / 100 * 50)
            // = 125, so 1050 - 125 = 925 is paid.
            int buffer = mission.Reward / 100 * 25;
            Assert.Equal(Mathf.RoundToInt(buffer / 100f * 50), mission.Penalty);
            Assert.Equal(mission.Reward - mission.Penalty, Account.instance.SoftCurrency);

            // Claims the reward, returns to the menu and records the balance, so the failure's
            // loss is measured on its own.
            Do("call EndScreen.Claim", "run 1");
            int before = Account.instance.SoftCurrency;
            mission = Choose(0);
            // 150 damage fails the mission with no arrival, and the account loses the whole buffer
            // of that mission.
            Do("collide Truck0(Clone) GameManager 150");
            Assert.False(mission.Completed);
            Assert.True(EndScreen.instance.Failed.activeSelf);
            Assert.Equal(before - mission.Reward / 100 * 25, Account.instance.SoftCurrency);

            Do("call EndScreen.Retry");   // the same mission again, with one fresh truck and trailer
            // Retry must leave exactly one Player in the scene, at full health.
            Assert.Single(Object.FindObjectsOfType<Player>());
            Assert.Equal(GameData.instance.MaxHealth, GameData.instance.Health);
        }

        // J4, J14: a quit drive, a failed one and a quit bus line leave the cards' trailer prefabs whole
        [Fact]
        public void TheSameMissionDrivesAgainAfterAQuitAFailureAndABusLine()
        {
            // Plays a bus line and quits, then quits one career drive and fails another. Each step
            // is followed by a second of run.
            Do("click BusLine0", "call MenuManager.PlayArcade", "call MissionScreen.SelectMissionType 0", "call MissionScreen.SelectMission 0",
                "call MissionScreen.AcceptMission", "run 1", "call MenuManager.CloseToMenu", "run 1");
            Choose(0);
            Do("run 1", "call MenuManager.CloseToMenu", "run 1");
            Choose(0);
            Do("collide Truck0(Clone) GameManager 150", "call EndScreen.Claim", "run 1");
            // The fourth start must still get a hooked trailer and complete on arrival.
            MissionManager.Mission mission = Choose(0);
            Assert.NotNull(GameData.instance.curTrailer);
            Park(mission.endLocation.name + "/DropOffPoint", "Truck0(Clone)");
            Assert.True(mission.Completed);
        }

        [Fact]
        public void APickupOverHarboursOnlyRoutesPaysTheBaseReward()
        {
            // Harbour's class A places (Farm, Factory) are both 400 away and 566 apart: every pickup route is the average one
            Account.instance.TutorialCompleted = 1;
            Do("call MenuManager.PlayRealistic", "call MissionScreen.SelectMissionType 2", "call MissionScreen.SelectMission 0");
            // BaseRewards is indexed by the mission category, here 2, the category selected above.
            Assert.Contains("CashReward: " + Constants.instance.BaseRewards[2] + ",-", Do("texts MissionScreen"));
        }

        [Fact]
        public void APickupMissionNeverEndsWhereItsCargoIs()
        {
            Account.instance.TutorialCompleted = 1;
            // Raises the level before the first generation, so the check covers the missions
            // generated at level 3. Cargo and end location must be different objects.
            Account.instance.PlayerLevel = 3;
            Do("call MenuManager.PlayRealistic");
            Assert.All(GameData.instance.GeneratedMissions, m => Assert.NotSame(m.cargoLocation, m.endLocation));
        }

        [Fact]
        public void TheDayAndNightCardsLockByTheSavedTime()
        {
            Account.instance.TutorialCompleted = 1;
            // lastRecordedTime counts minutes: 22 * 60 = 1320 is 22:00, when the first card is
            // locked and the second is open.
            Account.instance.lastRecordedTime = 22 * 60;
            Do("call MenuManager.PlayRealistic");
            Assert.True(MissionScreen.instance.missionCards[0].Locked.activeSelf);
            Assert.False(MissionScreen.instance.missionCards[1].Locked.activeSelf);
            Do("call MissionScreen.SelectMissionType 0");
            // Selecting a locked card's category leaves its first card with no mission.
            Assert.Null(MissionScreen.instance.categoryCards[0].curMission);
        }
    }
}
