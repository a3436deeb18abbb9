using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The drive (CityScene): start and quit, HUD and controls, navigation, day and night, traffic, tutorial.</summary>
    public class CityTests : GameTest
    {
        static GameObject Find(string name) { return GameObject.Find(name); }
        static RoadBlock Block(string name) { return Find(name).GetComponent<RoadBlock>(); }
        static string Text(string name) { return Find(name).GetComponent<Text>().text; }
        static float Steer() { return GameData.instance.GetSteerInput(); }
        static string Route() { return string.Join(" ", GPS.instance.fastestRoute.Select(b => b.name)); }

        void FreeRide() { Do("call MenuManager.PlayFreeRide", "run 0.1"); }

        // J14
        [Fact]
        public void FreeRideStartsAtTheLastLocationAndQuitsToTheMenu()
        {
            string start = Do("call MenuManager.PlayFreeRide", "run 3");
            Assert.Contains("Analytics screen: 'FreeRide'", start);
            Assert.Contains("Banner ad shown", start);
            Player truck = GameData.instance.curPlayer;
            Assert.Equal("Truck0(Clone)", truck.name);
            Assert.Equal(GameData.instance.LastLocation.PlayerStart.position, truck.transform.position);
            Assert.True(GameData.instance.GameStarted);
            Assert.False(MenuManager.instance.MainMenu.activeSelf);
            string clock = Text("TimeLabel");
            Assert.NotEqual("12:00", clock);

            string quit = Do("call GameManager.QuitGame", "run 0.1");
            Assert.Contains("Banner ad hidden", quit);
            Assert.Contains("Scene loaded: Menu", quit);
            Assert.True(MenuManager.instance.MainMenu.activeSelf);
            Assert.False(GameData.instance.GameStarted);
            Assert.False(truck);
            Assert.Equal(clock, string.Format("{0:00}:{1:00}", Account.instance.lastRecordedTime / 60, Account.instance.lastRecordedTime % 60));

            FreeRide();
            Assert.Equal(clock, Text("TimeLabel"));
            Assert.True(GameData.instance.curPlayer);
        }

        // J15
        [Fact]
        public void HudControlsDriveTheTruck()
        {
            FreeRide();
            Player truck = GameData.instance.curPlayer;
            Do("call InterfaceManager.UpdateRighArrow true", "run 0.5");
            Assert.Equal(0.5f, Steer(), 2);
            Do("run 1");
            Assert.Equal(1f, Steer());
            Do("call InterfaceManager.UpdateRighArrow false", "run 0.2");
            Assert.Equal(0.7f, Steer(), 2);
            Do("run 1");
            Assert.Equal(0f, Steer());

            Do("call InterfaceManager.UpdateThrottle 1", "call InterfaceManager.UpdateBrake 1");
            Assert.All(truck.BrakeLights, l => Assert.True(l.activeSelf));
            Do("call InterfaceManager.UpdateBrake 0", "velocity Truck0(Clone) 0 0 20", "run 0.1");
            Assert.All(truck.BrakeLights, l => Assert.False(l.activeSelf));
            Assert.Equal("4", Text("Gear"));
            Assert.True(GameData.instance.Fuel < GameData.instance.MaxFuel);
            Do("velocity Truck0(Clone) 0 0 -3", "run 0.1");
            Assert.Equal("R", Text("Gear"));

            Do("call InterfaceManager.IndicatorLeftPressed true", "call InterfaceManager.LightPressed true");
            Assert.True(GameData.instance.IsLeftBlinkerOn() && GameData.instance.IsLightsOn());
            Assert.All(truck.FrontLights, l => Assert.True(l.activeSelf));
            Do("call InterfaceManager.PlayHorn");
            Assert.Equal(truck.myStats.Horn, truck.GetComponent<AudioSource>().lastOneShot);
            Do("call InterfaceManager.SwitchCamera 2");
            Assert.Equal(Color.green, Find("CameraButtonCabin").GetComponent<Image>().color);
            Assert.Equal(0.5f, GameManager.instance.mainCamera.distance);

            string clock = Text("TimeLabel");
            Do("call GameManager.OpenPause", "run 2");
            Assert.Equal(0f, Time.timeScale);
            Assert.True(AudioListener.pause);
            Assert.Equal(clock, Text("TimeLabel"));
            Do("call Pause.SetControlType 0", "call GameManager.ClosePause", "run 1");
            Assert.Equal(Account.ControlType.SteeringWheel, Account.instance.myControlType);
            Assert.True(InterfaceManager.instance.SteeringWheel.gameObject.activeSelf);
            Assert.False(InterfaceManager.instance.LeftArrow.gameObject.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            Assert.NotEqual(clock, Text("TimeLabel"));
        }

        // J15: the gas station's fuel shop prices the missing fuel (2.72 a unit of the doubled gauge) and buying refuels
        [Fact]
        public void GasStationSellsTheMissingFuel()
        {
            FreeRide();
            Account.instance.SoftCurrency = 1000;
            Do("call GameData.UpdateFuel 50", "trigger GasStation1 Truck0(Clone)", "trigger GasStation1 Truck0(Clone)", "run 1");
            Assert.True(Find("FuelShop").activeSelf);
            Assert.Equal(MenuManager.instance.ConvertToMoney(272), Text("SoftPrice"));
            Do("call FuelShop/FuelShop.BuyFuel true", "run 1", "call ConfirmPurchase.ProcessPayment");
            Do("exit GasStation1 Truck0(Clone)", "exit GasStation1 Truck0(Clone)", "run 1");
            Assert.Equal(100f, GameData.instance.Fuel);
            Assert.Equal(728, Account.instance.SoftCurrency);
            Assert.False(GameManager.instance.fuelShop.gameObject.activeSelf);
        }

        // J15 / G5: driving the tank empty opens the emergency shop at double price
        [Fact]
        public void AnEmptyTankOpensTheEmergencyFuelShop()
        {
            FreeRide();
            string o = Do("call GameData.UpdateFuel 0.2", "call InterfaceManager.UpdateThrottle 1", "run 1");
            Assert.Equal(0f, GameData.instance.Fuel);
            Assert.Contains("action 'Out of Fuel'", o);
            Assert.True(Find("EmergencyFuel").activeSelf);
            Assert.Equal(MenuManager.instance.ConvertToMoney(1088), GameManager.instance.emergencyFuel.SoftPrice.text);
        }

        // J16: a career delivery (truck 0 starts hooked) routes from the start location's block to the end location's
        [Fact]
        public void GpsRoutesOverTheBlocksAndTheMapsFollow()
        {
            Account.instance.TutorialCompleted = 1;
            Do("call MenuManager.PlayRealistic", "call MissionScreen.SelectMissionType 0", "call MissionScreen.SelectMission 0", "call MissionScreen.AcceptMission", "run 1");
            MissionManager.Mission mission = GameData.instance.curMission;
            Assert.Equal("Harbour Farm", mission.startLocation.name + " " + mission.endLocation.name);
            Assert.Equal("Block00 Block10 Block20", Route());
            LineRenderer line = GPS.instance.lineRenderer;
            Assert.True(line.gameObject.activeSelf);
            Vector3[] onNodes(string block) => Block(block).myNodeNetwork.Nodes.Select(n => n.transform.position + new Vector3(0, 5, 0)).ToArray();
            Assert.All(Enumerable.Range(0, line.positionCount), i => Assert.Contains(line.GetPosition(i), onNodes("Block00")));
            GPSMap map = GPSMap.instance;
            Assert.Equal("Map00", map.CenterMap.sprite.name);
            Assert.Equal(new[] { true, true, false, false }, map.NeighbourMaps.Select(m => m.gameObject.activeSelf));
            Assert.True(map.BorderFinishIcon.gameObject.activeSelf);
            Assert.False(map.GasStationIcon.gameObject.activeSelf);
            Transform arrow = GameData.instance.curPlayer.GetComponentInChildren<GPSArrow>().transform;
            Vector3 toEnd = mission.endLocation.transform.position - arrow.position;
            Assert.True(Vector3.Angle(arrow.forward, new Vector3(toEnd.x, 0, toEnd.z)) < 1);

            Do("move Truck0(Clone) 200 0 0", "run 0.5");
            Assert.Equal("Block10", GameData.instance.curBlock.name);
            Assert.Contains(line.GetPosition(line.positionCount - 1), onNodes("Block10"));
            Assert.True(map.FinishIcon.gameObject.activeSelf && map.GasStationIcon.gameObject.activeSelf);
            Assert.False(map.BorderFinishIcon.gameObject.activeSelf);

            Do("move Truck0(Clone) 0 0 200", "run 0.05");
            Assert.True(map.CalculatingGPS.activeSelf);
            Do("run 1");
            Assert.False(map.CalculatingGPS.activeSelf);
            Assert.Contains(line.GetPosition(line.positionCount - 1), onNodes("Block01"));

            Do("call InterfaceManager.OpenWorldMap", "call WorldMap.GenerateWorldMap", "run 0.5");
            WorldMap world = InterfaceManager.instance.worldMap;
            Assert.True(world.gameObject.activeSelf);
            Assert.Equal(9, world.Tiles.Count);
            Assert.False(world.MissionPickup.gameObject.activeSelf);
            Assert.Equal(new Vector3(420, 0, 0) / 10, world.MissionEnd.rectTransform.localPosition);
        }
    }
}
