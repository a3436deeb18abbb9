/*
 * Exercises a drive in CityScene through the same command host. It covers free ride and career
 * starts, quitting to the menu, HUD input, the fuel shops, the GPS route search over road blocks,
 * the minimap and world map, game time, traffic cars and the tutorial. The static helpers look
 * objects up by name in the live scene, so they only work while the drive is loaded. Several tests
 * change the block graph first, by cutting connections, removing gas stations or adding a far
 * grid. They then start a search with UpdateGPSBlocks and advance time with run, since a search
 * and its indicator span frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Traffic.Lights.Impl;
using Xunit;

namespace Tests
{
    /// <summary>The drive (CityScene): start and quit, HUD and controls, navigation, day and night, traffic, tutorial.</summary>
    public class CityTests : GameTest
    {
        /// <summary>
        /// When a named object or its component is missing, the helpers below fail the test with a
        /// NullReferenceException.
        /// </summary>
        static GameObject Find(string name) { return GameObject.Find(name); }
        static RoadBlock Block(string name) { return Find(name).GetComponent<RoadBlock>(); }
        static string Text(string name) { return Find(name).GetComponent<Text>().text; }
        /// <summary>
        /// GameData's current steering value: 0 with no input and up to 1 while steering right.
        /// </summary>
        static float Steer() { return GameData.instance.GetSteerInput(); }
        /// <summary>
        /// The fastest route as block names joined by spaces, such as "Block00 Block10 Block20"; an
        /// empty route gives an empty string.
        /// </summary>
        static string Route() { return string.Join(" ", GPS.instance.fastestRoute.Select(b => b.name)); }

        /// <summary>
        /// Starts a free ride and runs 0.1 seconds so the drive's objects exist before the test
        /// reads them.
        /// </summary>
        void FreeRide() { Do("call MenuManager.PlayFreeRide", "run 0.1"); }

        // J14
        [Fact]
        public void FreeRideStartsAtTheLastLocationAndQuitsToTheMenu()
        {
            // Three seconds of run let the free ride start, show its banner and move the clock on.
            string start = Do("call MenuManager.PlayFreeRide", "run 3");
            Assert.Contains("Analytics screen: 'FreeRide'", start);
            Assert.Contains("Banner ad shown", start);
            Player truck = GameData.instance.curPlayer;
            Assert.Equal("Truck0(Clone)", truck.name);
            Assert.Equal(GameData.instance.LastLocation.PlayerStart.position, truck.transform.position);
            Assert.True(GameData.instance.GameStarted);
            Assert.False(MenuManager.instance.MainMenu.activeSelf);
            Assert.Equal("Dashboard0", InterfaceManager.instance.Dashboard.sprite.name);
            string clock = Text("TimeLabel");
            Assert.NotEqual("12:00", clock);

            string quit = Do("call GameManager.QuitGame", "run 0.1");
            Assert.Contains("Banner ad hidden", quit);
            Assert.Contains("Scene loaded: Menu", quit);
            Assert.True(MenuManager.instance.MainMenu.activeSelf);
            Assert.False(GameData.instance.GameStarted);
            // The truck was destroyed with the drive, and a destroyed Unity object compares false.
            Assert.False(truck);
            // QuitGame saves the clock as minutes since midnight; for example, 754 formats as
            // 12:34, which must equal the label read before quitting.
            Assert.Equal(clock, string.Format("{0:00}:{1:00}", Account.instance.lastRecordedTime / 60, Account.instance.lastRecordedTime % 60));

            FreeRide();
            // A new free ride resumes at the saved time instead of resetting it.
            Assert.Equal(clock, Text("TimeLabel"));
            Assert.True(GameData.instance.curPlayer);

            Account.instance.TutorialCompleted = 1;
            // A career start from the drive: the tutorial is marked done first, as the career
            // tests do.
            Do("call GameManager.QuitGame", "call MenuManager.PlayRealistic", "call MissionScreen.SelectMissionType 0", "call MissionScreen.SelectMission 0");
            Assert.Contains("Analytics screen: 'Realistic'", Do("call MissionScreen.AcceptMission"));
            Assert.Equal(GameData.instance.curMission.startLocation.PlayerStart.position, GameData.instance.curPlayer.transform.position);
            Assert.Contains("Scene loaded: Menu", Do("call MenuManager.CloseToMenu"));
        }

        // J15
        [Fact]
        public void HudControlsDriveTheTruck()
        {
            FreeRide();
            Player truck = GameData.instance.curPlayer;
            // Holding the right arrow raises steering by 1 a second (0.5 after half a second) up
            // to a cap of 1. Releasing it lowers steering by 1.5 a second (1 to 0.7 in 0.2 s)
            // until it reaches 0 within the next second.
            Do("call InterfaceManager.UpdateRighArrow true", "run 0.5");
            Assert.Equal(0.5f, Steer(), 2);
            Do("run 1");
            Assert.Equal(1f, Steer());
            Do("call InterfaceManager.UpdateRighArrow false", "run 0.2");
            Assert.Equal(0.7f, Steer(), 2);
            Do("run 1");
            Assert.Equal(0f, Steer());

            // The brake lights follow the brake alone: on with throttle and brake pressed, off
            // once the brake is released.
            Do("call InterfaceManager.UpdateThrottle 1", "call InterfaceManager.UpdateBrake 1");
            Assert.All(truck.BrakeLights, l => Assert.True(l.activeSelf));
            // A forward speed of 20 shows gear 4 and uses fuel; a backward speed of 3 shows R.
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
            // The horn is checked as the audio source's last one-shot clip, which the stub records
            // only while the source is active and enabled.
            Assert.Equal(truck.myStats.Horn, truck.GetComponent<AudioSource>().lastOneShot);
            // Camera 2 is the cabin view: its button turns green and the follow camera comes in to
            // a distance of 0.5.
            Do("call InterfaceManager.SwitchCamera 2");
            Assert.Equal(Color.green, Find("CameraButtonCabin").GetComponent<Image>().color);
            Assert.Equal(0.5f, GameManager.instance.mainCamera.distance);

            string clock = Text("TimeLabel");
            // Pause sets timeScale to 0 and pauses all audio, so two seconds of run leave the
            // clock unchanged.
            Do("call GameManager.OpenPause", "run 2");
            Assert.Equal(0f, Time.timeScale);
            Assert.True(AudioListener.pause);
            Assert.Equal(clock, Text("TimeLabel"));
            // Control type 2 is tilt, which hides the steering arrows. Closing the pause restores
            // timeScale 1, and the clock moves again.
            Do("call Pause.SetControlType 2", "call GameManager.ClosePause", "run 1");
            Assert.Equal(Account.ControlType.Tilt, Account.instance.myControlType);
            Assert.False(InterfaceManager.instance.LeftArrow.gameObject.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            Assert.NotEqual(clock, Text("TimeLabel"));
            // Tilt steering is twice the device's sideways acceleration: 0.3 gives 0.6.
            Input.acceleration = new Vector3(0.3f, 0, 0);   // the device tilted right
            Do("run 0.1");
            Assert.Equal(0.6f, Steer(), 3);

            // The HUD fuel slider mirrors GameData's fuel.
            Assert.Equal(GameData.instance.Fuel, InterfaceManager.instance.Fuel.value);
            Assert.False(InterfaceManager.instance.Stats.activeSelf);   // no health bar in a free ride
        }

        // J15: the gas station's fuel shop prices the missing fuel (2.72 a unit of the doubled gauge) and buying refuels
        [Fact]
        public void GasStationSellsTheMissingFuel()
        {
            FreeRide();
            Account.instance.SoftCurrency = 1000;
            // Half a tank (50 of 100) and two trigger entries open the shop. The missing 50 count
            // as 100 gauge units at 2.72 each, so the price is 272, shown through ConvertToMoney.
            Do("call GameData.UpdateFuel 50", "trigger GasStation1 Truck0(Clone)", "trigger GasStation1 Truck0(Clone)", "run 1");
            Assert.True(Find("FuelShop").activeSelf);
            Assert.Equal(MenuManager.instance.ConvertToMoney(272), Text("SoftPrice"));
            // Buying goes through a confirm step: BuyFuel, a second of run, then ProcessPayment.
            Do("call FuelShop/FuelShop.BuyFuel true", "run 1", "call ConfirmPurchase.ProcessPayment");
            Do("exit GasStation1 Truck0(Clone)", "exit GasStation1 Truck0(Clone)", "run 1");
            Assert.Equal(100f, GameData.instance.Fuel);
            // 1000 - 272 = 728 is left, and leaving the station closes the shop.
            Assert.Equal(728, Account.instance.SoftCurrency);
            Assert.False(GameManager.instance.fuelShop.gameObject.activeSelf);
        }

        // J15 / G5: driving the tank empty opens the emergency shop at double price
        [Fact]
        public void AnEmptyTankOpensTheEmergencyFuelShop()
        {
            FreeRide();
            // 0.2 fuel at full throttle runs out within the second, and the out-of-fuel analytics
            // action is logged.
            string o = Do("call GameData.UpdateFuel 0.2", "call InterfaceManager.UpdateThrottle 1", "run 1");
            Assert.Equal(0f, GameData.instance.Fuel);
            Assert.Contains("action 'Out of Fuel'", o);
            Assert.True(Find("EmergencyFuel").activeSelf);
            // A whole missing tank of 100 is 200 gauge units at 2.72, which is 544; doubled for
            // the emergency, that gives 1088.
            Assert.Equal(MenuManager.instance.ConvertToMoney(1088), GameManager.instance.emergencyFuel.SoftPrice.text);
        }

        // J15: opening the fuel shop again keeps one pulse on its video button, 100x100 up to 120x150
        [Fact]
        public void ReopeningTheFuelShopKeepsItsVideoButtonPulse()
        {
            FreeRide();
            // Three visits, each one opening the shop, waiting 1.1 seconds, closing it and leaving
            // the station twice.
            for (int i = 0; i < 3; i++)
                Do("trigger GasStation1 Truck0(Clone)", "trigger GasStation1 Truck0(Clone)", "run 1.1", "call FuelShop/FuelShop.CloseFuelShop",
                    "exit GasStation1 Truck0(Clone)", "exit GasStation1 Truck0(Clone)", "run 1");
            RectTransform button = GameManager.instance.fuelShop.VideoRewardButton;
            float x = 0, y = 0;
            // Samples the video button's size every 0.02 seconds for two seconds and keeps the
            // largest width and height seen.
            for (int i = 0; i < 100; i++) { Do("run 0.02"); x = Mathf.Max(x, button.sizeDelta.x); y = Mathf.Max(y, button.sizeDelta.y); }
            // The largest size must stay within one pulse's top of 120x150, with 0.01 slack for
            // float error.
            Assert.True(x <= 120.01f && y <= 150.01f, x + " " + y);
        }

        // J16: a career delivery (truck 0 starts hooked) routes from the start location's block to the end location's
        [Fact]
        public void GpsRoutesOverTheBlocksAndTheMapsFollow()
        {
            Account.instance.TutorialCompleted = 1;
            // One second of run after accepting lets the first route search finish.
            Do("call MenuManager.PlayRealistic", "call MissionScreen.SelectMissionType 0", "call MissionScreen.SelectMission 0", "call MissionScreen.AcceptMission", "run 1");
            MissionManager.Mission mission = GameData.instance.curMission;
            Assert.Equal("Harbour Farm", mission.startLocation.name + " " + mission.endLocation.name);
            Assert.Equal("Block00 Block10 Block20", Route());
            LineRenderer line = GPS.instance.lineRenderer;
            Assert.True(line.gameObject.activeSelf);
            // The expected line points: each node of a block raised 5 units, the height the line
            // is drawn at.
            Vector3[] onNodes(string block) => Block(block).myNodeNetwork.Nodes.Select(n => n.transform.position + new Vector3(0, 5, 0)).ToArray();
            // At the start, every point of the line lies on Block00's nodes, the block the truck
            // is in.
            Assert.All(Enumerable.Range(0, line.positionCount), i => Assert.Contains(line.GetPosition(i), onNodes("Block00")));
            GPSMap map = GPSMap.instance;
            Assert.Equal("Map00", map.CenterMap.sprite.name);
            Assert.Equal(new[] { true, true, false, false }, map.NeighbourMaps.Select(m => m.gameObject.activeSelf));
            // With the end outside the current block, the minimap shows the finish at its border,
            // and Block00 shows no gas station icon.
            Assert.True(map.BorderFinishIcon.gameObject.activeSelf);
            Assert.False(map.GasStationIcon.gameObject.activeSelf);
            Transform arrow = GameData.instance.curPlayer.GetComponentInChildren<GPSArrow>().transform;
            Vector3 toEnd = mission.endLocation.transform.position - arrow.position;
            Assert.True(Vector3.Angle(arrow.forward, new Vector3(toEnd.x, 0, toEnd.z)) < 1);

            // Moving 200 east enters Block10. Its line then ends on Block10's nodes, and the
            // minimap shows both the finish and a gas station.
            Do("move Truck0(Clone) 200 0 0", "run 0.5");
            Assert.Equal("Block10", GameData.instance.curBlock.name);
            Assert.Contains(line.GetPosition(line.positionCount - 1), onNodes("Block10"));
            Assert.True(map.FinishIcon.gameObject.activeSelf && map.GasStationIcon.gameObject.activeSelf);
            Assert.False(map.BorderFinishIcon.gameObject.activeSelf);

            // Moving to (0, 0, 200) leaves the route for Block01. 0.05 seconds later the GPS is
            // still recalculating; a second later the new line ends in Block01.
            Do("move Truck0(Clone) 0 0 200", "run 0.05");
            Assert.True(map.CalculatingGPS.activeSelf);
            Do("run 1");
            Assert.False(map.CalculatingGPS.activeSelf);
            Assert.Contains(line.GetPosition(line.positionCount - 1), onNodes("Block01"));

            Do("call InterfaceManager.OpenWorldMap", "run 0.5");
            WorldMap world = InterfaceManager.instance.worldMap;
            Assert.True(world.gameObject.activeSelf);
            // The world map places a tile at each block's pivot, with x and z divided by 10 into x
            // and y. Both lists are sorted, so tile order does not matter; a pivot at (400, 0,
            // 200) gives a tile at (40, 20, 0).
            Assert.Equal(Object.FindObjectsOfType<RoadBlock>().Select(b => new Vector3(b.Pivot.position.x, b.Pivot.position.z) / 10).OrderBy(v => v.x).ThenBy(v => v.y), world.Tiles.Select(t => t.rectTransform.localPosition).OrderBy(v => v.x).ThenBy(v => v.y));
            Assert.Equal(2, world.GasStationIcons.Count);
            // The truck at (0, 0, 200) shows at (0, 20, 0), and the mission end shows at 420 / 10
            // = 42 on x.
            Assert.Equal(new Vector3(0, 20, 0), world.Player.localPosition);
            Assert.False(world.MissionPickup.gameObject.activeSelf);
            Assert.Equal(new Vector3(420, 0, 0) / 10, world.MissionEnd.rectTransform.localPosition);
        }

        // J16: the route search — a target next door, a detour round a cut road, and giving up past 400 possible routes
        [Fact]
        public void TheRouteSearchFindsNeighboursAndDetoursAndGivesUp()
        {
            FreeRide();
            // Direct neighbours give a two-block route within half a second.
            GameData.instance.UpdateGPSBlocks(Block("Block00"), Block("Block10"));
            Do("run 0.5");
            Assert.Equal("Block00 Block10", Route());

            // Each block keeps its own connection list, so the cut removes each block from the
            // other's list. The detour then runs round through Block01, Block11 and Block21.
            Block("Block00").RoadBlockConnections.Remove(Block("Block10"));
            Block("Block10").RoadBlockConnections.Remove(Block("Block00"));
            GameData.instance.UpdateGPSBlocks(Block("Block00"), Block("Block20"));
            Do("run 1");
            Assert.Equal("Block00 Block01 Block11 Block21 Block20", Route());

            // The far 8×8 grid has C(14, 7) = 3432 equally short corner-to-corner routes, well
            // past 400, so the search logs that it aborts.
            RoadBlock[,] big = BigMap();
            GameData.instance.UpdateGPSBlocks(big[0, 0], big[7, 7]);
            Assert.Contains("Possible routes exceeds 400, aborting", Do("run 2"));
        }

        /// <summary>A bigger map than the city's, east of it: 8×8 road blocks with too many equally short ways.</summary>
        static RoadBlock[,] BigMap()
        {
            // Blocks are 200 apart from x 2000 on, away from the city's blocks; for example,
            // big[3, 5] sits at (2600, 0, 1000).
            var big = new RoadBlock[8, 8];
            for (int i = 0; i < 8; i++)
                for (int j = 0; j < 8; j++)
                {
                    big[i, j] = new GameObject("Far" + i + j).AddComponent<RoadBlock>();
                    big[i, j].Pivot = big[i, j].transform;
                    big[i, j].transform.position = new Vector3(2000 + 200 * i, 0, 200 * j);
                    // Each block links both ways to its west and south neighbours, so every
                    // adjacent pair is linked once in each direction.
                    if (i > 0) { big[i, j].RoadBlockConnections.Add(big[i - 1, j]); big[i - 1, j].RoadBlockConnections.Add(big[i, j]); }
                    if (j > 0) { big[i, j].RoadBlockConnections.Add(big[i, j - 1]); big[i, j - 1].RoadBlockConnections.Add(big[i, j]); }
                }
            return big;
        }

        /// <summary>
        /// Cuts the road between two city blocks in both directions, since each block keeps its own
        /// list of connections.
        /// </summary>
        static void Cut(string a, string b)
        {
            Block(a).RoadBlockConnections.Remove(Block(b));
            Block(b).RoadBlockConnections.Remove(Block(a));
        }

        // J16: after a search gives up past 400 possible routes, its indicator is off and the next search finds its route
        [Fact]
        public void ASearchAfterGivingUpStillFindsItsRoute()
        {
            FreeRide();
            RoadBlock[,] big = BigMap();
            GameData.instance.UpdateGPSBlocks(big[0, 0], big[7, 7]);
            Do("run 2");
            // The aborted search must turn its indicator off, and the next search to a neighbour
            // must still give the two-block route.
            Assert.False(GPSMap.instance.CalculatingGPS.activeSelf);
            GameData.instance.UpdateGPSBlocks(Block("Block00"), Block("Block10"));
            Do("run 0.5");
            Assert.Equal("Block00 Block10", Route());
        }

        // J16: a search whose every way runs into a dead end (Block10, cut from Block20 and Block11) stops and gives up
        [Fact]
        public void ARouteSearchIntoADeadEndStops()
        {
            FreeRide();
            Cut("Block10", "Block20");
            Cut("Block10", "Block11");
            // With Block10's roads to Block20 and Block11 cut, the search ends with its indicator
            // off and a route holding only the start block.
            GameData.instance.UpdateGPSBlocks(Block("Block00"), Block("Block20"));
            Do("run 1");
            Assert.False(GPSMap.instance.CalculatingGPS.activeSelf);
            Assert.Equal("Block00", Route());
        }

        // J16: a route round cut roads passes no block twice
        [Fact]
        public void ARouteRoundCutRoadsPassesNoBlockTwice()
        {
            FreeRide();
            Cut("Block01", "Block02");
            Cut("Block12", "Block22");
            // Two cuts force a detour from Block22 to Block02. The route must end at Block02, and
            // comparing its count with its distinct count shows it holds each block once.
            GameData.instance.UpdateGPSBlocks(Block("Block22"), Block("Block02"));
            Do("run 2");
            Assert.Equal("Block02", Route().Split(' ').Last());
            Assert.Equal(GPS.instance.fastestRoute.Count, GPS.instance.fastestRoute.Distinct().Count());
        }

        // J16: a new target while the GPS still searches for the last one gets its own route, not a mix of the two searches
        [Fact]
        public void ANewTargetDuringTheSearchGetsItsOwnRoute()
        {
            FreeRide();
            GameData.instance.UpdateGPSBlocks(Block("Block00"), Block("Block20"));
            // The second target is set before any run, so the route must answer only the second:
            // Block00 to Block02 over Block01.
            GameData.instance.UpdateGPSBlocks(Block("Block00"), Block("Block02"));
            Do("run 1");
            Assert.Equal("Block00 Block01 Block02", Route());
        }

        // J16: the world map's centre block is the city's centre, the one with the gas stations
        [Fact]
        public void TheWorldMapsCentreBlockIsTheCitysCentre()
        {
            FreeRide();
            Assert.Equal("Block11", InterfaceManager.instance.worldMap.centerBlock.name);
        }

        // J16: the minimap shows the gas station of a block that has only one
        [Fact]
        public void TheMinimapShowsABlocksOnlyGasStation()
        {
            FreeRide();
            // Leaves Block11 a single gas station. Driving to (200, 0, 200) makes Block11 current;
            // its icon must still show, with all four neighbour maps on.
            Block("Block11").myGasStations.RemoveAt(1);
            Do("move Truck0(Clone) 200 0 200", "run 0.5");
            Assert.Equal("Block11", GameData.instance.curBlock.name);
            Assert.True(GPSMap.instance.GasStationIcon.gameObject.activeSelf);
            Assert.All(GPSMap.instance.NeighbourMaps, m => Assert.True(m.gameObject.activeSelf));
        }

        // J17: 30 seconds a game hour; the sun turns 15 degrees an hour, its light peaks at noon, the fog follows the period
        [Fact]
        public void GameTimeTurnsTheSunAndTheFog()
        {
            // 11 * 60 + 50 = 710 minutes, which shows as 11:50. Ten seconds of run add 20 game
            // minutes.
            Account.instance.lastRecordedTime = 11 * 60 + 50;
            FreeRide();
            Assert.Equal("11:50", Text("TimeLabel"));
            Do("run 10");
            Assert.Equal("12:10", Text("TimeLabel"));
            TimeManager time = TimeManager.instance;
            Assert.Equal(2.5f, time.Sun.eulerAngles.z, 0);   // turning towards it over a second
            // The intensity falls 0.8 over the six hours after noon, from 1 to 0.2, so ten minutes
            // past noon it is 0.8 / 36 lower.
            Assert.Equal(1 - 0.8f / 36, time.SunLight.intensity, 4);   // 10 minutes past its peak
            // Over the same six hours the fog's start falls 50 from 100 and its end falls 200 from
            // 600, so ten minutes take off 50 / 36 and 200 / 36.
            Assert.Equal(100 - 50 / 36f, RenderSettings.fogStartDistance, 1);
            Assert.Equal(600 - 200 / 36f, RenderSettings.fogEndDistance, 1);
        }

        // J17: past midnight the fog follows the night's period, not the evening's
        [Fact]
        public void AfterMidnightTheFogFollowsTheNight()
        {
            Account.instance.lastRecordedTime = 23 * 60 + 50;
            FreeRide();
            Do("run 10");
            Assert.Equal("00:10", Text("TimeLabel"));
            // After midnight the fog start rises 30 from 20 over the night's six hours, 30 / 36 in
            // ten minutes. The sun stays at its night intensity of 0.2.
            Assert.Equal(20 + 30 / 36f, RenderSettings.fogStartDistance, 1);
            Assert.Equal(0.2f, TimeManager.instance.SunLight.intensity);
        }

        // J18: cars on the road nodes around the truck, node to node and on into the next block; far ones are destroyed, new ones start clean
        [Fact]
        public void TrafficDrivesTheNodesAndFarCarsGiveWayToNewOnes()
        {
            FreeRide();
            var npcs = WorldManager.instance.ActiveNPCs;
            // Eight cars start, each within 2 units of the node it sets off from.
            Assert.Equal(8, npcs.Count);
            Assert.All(npcs, n => Assert.True((n.fromPoint.transform.position - n.transform.position).magnitude < 2));   // just set off from a node
            // A node's block is the RoadBlock two levels above it in the hierarchy.
            RoadBlock BlockOf(Node node) => node.transform.parent.parent.GetComponent<RoadBlock>();
            var startBlocks = npcs.ToDictionary(n => n, n => BlockOf(n.fromPoint));
            Do("run 20");
            // After 20 seconds, at least one car has moved on into a block connected to its first
            // one.
            Assert.Contains(npcs, n => startBlocks.ContainsKey(n) && BlockOf(n.fromPoint) != startBlocks[n] && startBlocks[n].RoadBlockConnections.Contains(BlockOf(n.fromPoint)));

            var before = npcs.ToList();
            // Driving far away and back, 20 seconds each, replaces far cars: the count stays at 8,
            // and at least one old car is destroyed, so it compares false.
            Do("move Truck0(Clone) 400 0 400", "run 20", "move Truck0(Clone) 0 0 0", "run 20");
            Assert.Equal(8, npcs.Count);
            Assert.Contains(before, n => !n);
            // How far p strays from the segment a to b, 0 when on it. For a = (0,0,0), b =
            // (10,0,0) and p = (5,1,0), this gives 2 × 5.099 − 10 = 0.198, over the 0.1 allowed.
            float offRoad(Vector3 a, Vector3 p, Vector3 b) => Vector3.Distance(a, p) + Vector3.Distance(p, b) - Vector3.Distance(a, b);
            Assert.All(npcs, n => Assert.True(offRoad(n.fromPoint.transform.position, n.transform.position, n.toPoint.transform.position) < 0.1f));   // between its nodes
            // Every new car has a responder, and a red light stops it.
            Assert.All(npcs, n => { n.GetComponent<NPCTrafficLightResponder>().OnLightChanged(TrafficAIBase.LightState.Red); Assert.Equal(0f, n.MoveSpeed); });

            string car = npcs[0].name;
            // After a collision with the truck, the car is no longer kinematic.
            Do("collide " + car + " Truck0(Clone)");
            Assert.False(Example.Host.Find(car).GetComponent<Rigidbody>().isKinematic);
            Do("call GameManager.QuitGame");
            // Quitting empties the active car list.
            Assert.Empty(npcs);
        }

        // J18: a traffic light sets a responder's car speed (12 go, 3 slow, 0 stop) unless the responder is disabled
        [Fact]
        public void TrafficLightsSetTheCarsSpeed()
        {
            FreeRide();
            NPC car = WorldManager.instance.ActiveNPCs[0];
            var responder = car.GetComponent<NPCTrafficLightResponder>();
            responder.OnLightChanged(TrafficAIBase.LightState.Orange);
            Assert.Equal(3f, car.MoveSpeed);
            responder.OnLightChanged(TrafficAIBase.LightState.Red);
            Assert.Equal(0f, car.MoveSpeed);
            responder.OnLightChanged(TrafficAIBase.LightState.Green);
            Assert.Equal(12f, car.MoveSpeed);
            responder.enabled = false;
            responder.OnLightChanged(TrafficAIBase.LightState.Red);
            Assert.Equal(12f, car.MoveSpeed);
        }

        // J18: a car turning sharply at a node, long after it set off, eases down from its speed instead of stopping at once
        [Fact]
        public void TrafficEasesIntoASharpTurn()
        {
            FreeRide();
            // The run and seed 2 set up the case the asserts need: from East2, the car's next node
            // is not East3.
            Do("run 3", "seed 2");
            NPC car = WorldManager.instance.ActiveNPCs[0];
            car.SetNode(GameData.instance.curBlock.myNodeNetwork.Nodes.First(n => n.name == "East2"), 0);
            Assert.NotEqual("East3", car.toPoint.name);   // a turn, not straight on
            Vector3 at = car.transform.position;
            Do("run 0.02");
            // 0.19 to 0.2 units in 0.02 seconds is 9.5 to 10 a second, so the speed is barely cut
            // entering the turn.
            Assert.InRange((car.transform.position - at).magnitude, 0.19f, 0.2f);   // still nearly 10 a second
        }

        // J19
        [Fact]
        public void TheTutorialWalksItsStepsAndCompletesOnce()
        {
            TutorialManager tutorial = TutorialManager.instance;
            GameObject Window(int i) => tutorial.TutorialWindows[i];
            // ToggleCareer with the tutorial not yet completed opens window 0. Closing it starts
            // the tutorial drive with truck 4, no GPS arrow and the trailer at the tutorial's
            // cargo spawn.
            Do("call MenuManager.ToggleCareer true", "run 1");
            Assert.True(Window(0).activeSelf);
            Do("call TutorialManager.CloseTutorialWindow", "run 1");
            Assert.True(GameData.instance.IsTutorial);
            Player truck = GameData.instance.curPlayer;
            Assert.Equal("Truck4(Clone)", truck.name);
            Assert.Equal("Dashboard4", InterfaceManager.instance.Dashboard.sprite.name);
            Assert.True(Window(1).activeSelf);
            Assert.False(tutorial.Viewports.activeSelf || tutorial.TimeWindow.activeSelf);
            Assert.False(truck.GetComponentInChildren<GPSArrow>(true).gameObject.activeSelf);
            Assert.Equal(tutorial.CargoSpawnLocation.position, GameData.instance.curMission.curTrailer.transform.position);

            // Two CloseAndNext steps advance to window 3, and the drop-off trigger before the
            // trailer is hooked leaves it there.
            Do("call TutorialManager.CloseAndNext", "run 1", "call TutorialManager.CloseAndNext", "run 1", "trigger DropInstructionTrigger Truck4(Clone)", "run 1");
            Assert.True(Window(3).activeSelf);   // no trailer yet: the drop-off does nothing
            Do("trigger ParkingTrigger Truck4(Clone)", "run 1");
            Assert.True(Window(4).activeSelf);
            Do("call TutorialManager.CloseTutorialWindow", "run 1");
            // Closing window 4 turns camera button 4 green. Hooking the trailer opens window 5,
            // and closing that turns button 0 green.
            Assert.Equal(Color.green, InterfaceManager.instance.CameraButtons[4].color);
            Do("trigger TrailerParkingSpot Truck4(Clone)", "trigger TrailerParkingSpot Truck4(Clone)", "run 1");
            Assert.NotNull(GameData.instance.curTrailer);
            Assert.True(Window(5).activeSelf);
            Do("call TutorialManager.CloseTutorialWindow", "run 1");
            Assert.Equal(Color.green, InterfaceManager.instance.CameraButtons[0].color);

            // The fuel trigger opens window 7. Closing it and reaching the drop-off finishes the
            // tutorial: the analytics action 'Finish' is logged, the menu loads and
            // TutorialCompleted is saved as 1.
            Do("trigger FuelTrigger Truck4(Clone)", "run 1");
            Assert.True(Window(7).activeSelf);
            string done = Do("call TutorialManager.CloseTutorialWindow", "run 1", "trigger DropInstructionTrigger Truck4(Clone)", "run 1");
            Assert.Contains("action 'Finish'", done);
            Assert.Contains("Scene loaded: Menu", done);
            Assert.False(GameData.instance.IsTutorial);
            Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompleted"));
            // Once the tutorial is completed, the career no longer starts it.
            Assert.DoesNotContain("StartTutorial", Do("call MenuManager.ToggleCareer true"));
        }

        // J19: quitting the tutorial closes its windows, and the next drive is no tutorial
        [Fact]
        public void QuittingTheTutorialLeavesIt()
        {
            Do("call MenuManager.ToggleCareer true", "run 1", "call TutorialManager.CloseTutorialWindow", "run 1");
            // Leaving the tutorial drive for the menu closes every tutorial window and keeps
            // TutorialCompleted at 0. The next free ride uses truck 0.
            Do("call MenuManager.CloseToMenu", "run 1");
            Assert.All(TutorialManager.instance.TutorialWindows, w => Assert.False(w.activeSelf));
            FreeRide();
            Assert.Equal("Truck0(Clone)", GameData.instance.curPlayer.name);
            Assert.Equal(0, Account.instance.TutorialCompleted);
        }
    }
}
