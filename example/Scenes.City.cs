// The CityScene's foundation: the drive's managers, cameras and HUD, and the road world (a 3×3 grid of road blocks 200 apart
// with node networks and neighbours, 2 gas stations in the centre block); the tutorial's windows (Menu) and places (city).
using System.Collections.Generic;
using System.Linq;
using TruckControls;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        public const int GridSize = 3, BlockSpacing = 200;
        /// <summary>
        /// Shared between the build steps: CityContent sets it, and TutorialContent later looks up
        /// "Block00", "Block10" and "Block11/GasStation1" under it, so CityContent must run first
        /// or that lookup fails on a null world.
        /// </summary>
        static Transform world;
        /// <summary>
        /// The index order here is the row order of the camera settings table in CityContent and
        /// the order of the HUD's camera buttons, so index i in each refers to the same view;
        /// adding a name needs a matching settings row.
        /// </summary>
        static readonly string[] CameraNames = { "Chase", "FarChase", "Cabin", "Top", "Side" };

        static partial void CityContent(Transform root)
        {
            // root.Find looks only at direct children, so the GameManager must sit directly under
            // root before this runs.
            GameManager gm = root.Find("GameManager").GetComponent<GameManager>();
            world = Wire.Child(root, "World").transform;
            // The grid is built before the HUD because Hud needs the centre block.
            List<RoadBlock> blocks = RoadGrid(world);

            Add<GPS>(root);
            Add<WorldManager>(root);
            TimeLine(Add<TimeManager>(root));
            Traffic(Add<SpawnManager>(root));

            // Every camera rig built below points its mycamera at this one Camera component, so
            // the five views drive a single camera rather than five.
            gm.mainCamera = Add<CarCameras>(gm.transform, "MainCamera");
            Camera view = gm.mainCamera.gameObject.AddComponent<Camera>();
            // One row per CameraNames entry, columns: distance, height, yawAngle, pitchAngle, and
            // an orbit flag that counts as true when above 0. For example row 2 (Cabin) sits 0.5
            // back and 2.2 up and may not orbit, while row 4 (Side) is yawed 90 and may orbit.
            float[,] set = { { 10, 4, 0, 10, 1 }, { 18, 7, 0, 15, 1 }, { 0.5f, 2.2f, 0, 0, 0 }, { 25, 20, 0, 60, 0 }, { 12, 5, 90, 10, 1 } };
            for (int i = 0; i < CameraNames.Length; i++)
            {
                var cam = Add<CarCameras>(gm.transform, "Camera" + CameraNames[i]);
                cam.mycamera = view;
                cam.distance = set[i, 0]; cam.height = set[i, 1]; cam.yawAngle = set[i, 2]; cam.pitchAngle = set[i, 3]; cam.MayOrbit = set[i, 4] > 0;
                cam.rotationDamping = 3; cam.heightDamping = 2; cam.OrbitAngle = 180; cam.PauseFollowTime = 2;
                gm.CarCameras.Add(cam);
            }
            // The GPS camera gets its CarCameras component but no Camera here.
            gm.gpsCamera = Add<CarCameras>(gm.transform, "GPSCamera");
            // The list holds the 9 blocks in row-major order, so 9 / 2 = 4 picks blocks[1, 1], the
            // centre block with the gas stations.
            gm.interfaceManager = Hud(root, blocks[blocks.Count / 2]);
            gm.Pause = Add<Pause>(root).gameObject;
            gm.Pause.AddComponent<CanvasGroup>();
            gm.fuelShop = FuelShop(root, "FuelShop");
            // Both shops are built by the same helper; the emergency one starts hidden.
            gm.emergencyFuel = FuelShop(root, "EmergencyFuel");
            gm.emergencyFuel.gameObject.SetActive(false);
            gm.endScreen = Add<EndScreen>(root);
            gm.endScreen.gameObject.AddComponent<CanvasGroup>();
            gm.endScreen.VideoRewardTween = Add<Image>(gm.endScreen.transform, "VideoRewardTween").rectTransform;
            gm.endScreen.VideoPenaltyTween = Add<Image>(gm.endScreen.transform, "VideoPenaltyTween").rectTransform;
        }

        /// <summary>The road blocks: block (i, j) at x = 200 i, z = 200 j with its grid neighbours; the centre one holds the 2 gas stations.</summary>
        static List<RoadBlock> RoadGrid(Transform world)
        {
            // Block (i, j) is named "Block" + i + j, so "Block10" is i = 1, j = 0 at x = 200, z =
            // 0; the tutorial's Find calls depend on this naming.
            var blocks = new RoadBlock[GridSize, GridSize];
            for (int i = 0; i < GridSize; i++)
                for (int j = 0; j < GridSize; j++)
                {
                    var block = Wire.Child(world, "Block" + i + j).AddComponent<RoadBlock>();
                    block.transform.position = new Vector3(i * BlockSpacing, 0, j * BlockSpacing);
                    block.Pivot = Wire.Child(block.transform, "Pivot").transform;
                    block.PropsParent = Wire.Child(block.transform, "Props").transform;
                    block.GPSMap = new Sprite { name = "Map" + i + j };
                    block.NPCSpeed = 10;
                    blocks[i, j] = block;
                }
            // A second pass is needed because a block can only link to neighbours that already
            // exist.
            for (int i = 0; i < GridSize; i++)
                for (int j = 0; j < GridSize; j++)
                {
                    // The four offsets give a corner block 2 neighbours, an edge block 3 and the
                    // centre block 4. Each block's connections are filled just before its Nodes
                    // call, because Nodes reads them to decide where lanes turn back.
                    foreach (var (di, dj) in new[] { (1, 0), (0, 1), (-1, 0), (0, -1) })
                        if (i + di >= 0 && i + di < GridSize && j + dj >= 0 && j + dj < GridSize) blocks[i, j].RoadBlockConnections.Add(blocks[i + di, j + dj]);
                    Nodes(blocks[i, j]);
                }
            // The stations sit 30 off the centre block's origin (200, 200) on each axis. Their
            // names come from the count before each add, giving GasStation1 then GasStation2; the
            // tutorial's "Block11/GasStation1" lookup relies on this.
            RoadBlock centre = blocks[1, 1];
            foreach (Vector3 at in new[] { new Vector3(230, 0, 170), new Vector3(170, 0, 230) })
            {
                var station = Wire.Child(centre.transform, "GasStation" + (centre.myGasStations.Count + 1)).AddComponent<GasStation>();
                station.transform.position = at;
                station.myBlock = centre;
                station.gameObject.AddComponent<BoxCollider>().isTrigger = true;
                station.gameObject.AddComponent<DropOff>().myGasStation = station;
                centre.myGasStations.Add(station);
            }
            // Cast over a 2D array enumerates it row-major, so list index = i × 3 + j.
            return blocks.Cast<RoadBlock>().ToList();
        }

        /// <summary>A crossroads: one lane each way along x and z, driving on the right, 5 nodes a lane from edge to edge (begin at
        /// -100, end at +100), turns from the centre; a lane leaving the grid turns back into the opposite lane. Lines: begin → exit.</summary>
        static void Nodes(RoadBlock block)
        {
            var network = Wire.Child(block.transform, "NodeNetwork").AddComponent<NodeNetwork>();
            block.myNodeNetwork = network;
            // Lane index d: 0 travels +x, 1 +z, 2 −x, 3 −z; the turn arithmetic below depends on
            // this order going round the compass.
            Vector3[] dirs = { new Vector3(1, 0, 0), new Vector3(0, 0, 1), new Vector3(-1, 0, 0), new Vector3(0, 0, -1) };
            string[] names = { "East", "North", "West", "South" };
            int[] steps = { -100, -50, 0, 50, 100 };
            var lanes = new Node[4, 5];
            for (int d = 0; d < 4; d++)
            {
                // Rotating the travel direction gives its right-hand side. For east (1, 0, 0) it
                // is (0, 0, −1), so the east lane runs 4 south of the block's centre line.
                Vector3 right = new Vector3(dirs[d].z, 0, -dirs[d].x);
                for (int s = 0; s < 5; s++)
                {
                    Node node = Wire.Child(network.transform, names[d] + s).AddComponent<Node>();
                    // Node 0 is 100 behind the centre, at the edge where traffic enters, and node
                    // 4 is 100 ahead at the exit edge. For the block at (200, 0, 200), the east
                    // lane runs from (100, 0, 196) to (300, 0, 196), meeting the next block's node
                    // 0 at the shared edge.
                    node.transform.position = block.transform.position + dirs[d] * steps[s] + right * 4;
                    lanes[d, s] = node;
                    network.Nodes.Add(node);
                }
                network.BeginNodes.Add(lanes[d, 0]);
                network.EndNodes.Add(lanes[d, 4]);
            }
            for (int d = 0; d < 4; d++)
            {
                // Links the straight chain 0 → 1 → 2 → 3 → 4.
                for (int s = 0; s < 4; s++) lanes[d, s].NodeConnections.Add(lanes[d, s + 1]);
                // From the centre node a lane also links to node 3 of the next lane round, (d + 1)
                // % 4, which is a left turn (east into north). The following line links to (d + 3)
                // % 4, a right turn (east into south).
                lanes[d, 2].NodeConnections.Add(lanes[(d + 1) % 4, 3]);
                lanes[d, 2].NodeConnections.Add(lanes[(d + 3) % 4, 3]);
                Vector3 exit = block.transform.position + dirs[d] * BlockSpacing;
                // With no connected block at the exit position, this is the edge of the grid, so
                // the end node links to node 0 of the opposite lane, (d + 2) % 4, as a U-turn.
                // Block (0, 0) gets this on its west and south lanes.
                if (!block.RoadBlockConnections.Any(b => b.transform.position == exit)) lanes[d, 4].NodeConnections.Add(lanes[(d + 2) % 4, 0]);
                // Each lane yields three lines: straight, left and right. Each line takes the
                // lane's first three nodes and then the last two of the lane it leaves by, so a
                // block has 4 × 3 = 12 lines.
                foreach (int e in new[] { d, (d + 1) % 4, (d + 3) % 4 })
                    network.Lines.Add(new NodeNetwork.Line { Nodes = new List<Node> { lanes[d, 0], lanes[d, 1], lanes[d, 2], lanes[e, 3], lanes[e, 4] } });
            }
        }

        /// <summary>A day of 4 periods (night, morning, afternoon, evening), each with its fog going from start to end values.</summary>
        static void TimeLine(TimeManager time)
        {
            time.minIntensity = 0.2f;
            Color night = new Color(0.05f, 0.05f, 0.15f), dawn = new Color(0.9f, 0.6f, 0.4f), day = new Color(0.75f, 0.85f, 1f), dusk = new Color(0.8f, 0.4f, 0.3f);
            // Each Vector2 is a pair of fog start and end values, from thick (20, 150) to clear
            // (100, 600).
            Vector2 thick = new Vector2(20, 150), light = new Vector2(50, 400), clear = new Vector2(100, 600);
            (int from, Color a, Color b, Vector2 fogA, Vector2 fogB)[] periods =
                { (0, night, dawn, thick, light), (6, dawn, day, light, clear), (12, day, dusk, clear, light), (18, dusk, night, light, thick) };
            // Each period spans 6 hours (0–6, 6–12, 12–18, 18–24). Every period's end colour and
            // fog match the next period's start, and the last period ends on night and thick,
            // which is where the first begins, so the day wraps with no jump.
            foreach (var p in periods)
                time.TimeLine.Add(new TimeManager.TimePeriod
                {
                    TimeStart = new Vector2(p.from, 0), TimeEnd = new Vector2(p.from + 6, 0),
                    FogLinearStart = p.fogA, FogLinearEnd = p.fogB, FogColorStart = p.a, FogColorEnd = p.b
                });
        }

        /// <summary>Three kinds of traffic car (prefabs), each with an empty pool.</summary>
        static void Traffic(SpawnManager spawn)
        {
            string[] cars = { "Sedan", "Van", "Pickup" };
            foreach (string name in cars)
            {
                GameObject car = Wire.Prefab(name);
                car.tag = "Traffic";
                car.AddComponent<BoxCollider>();
                var npc = car.AddComponent<NPC>();
                npc.myRigidBody = car.AddComponent<Rigidbody>();
                // A straight-line curve from (0, 0) to (1, 1), so output equals input.
                npc.brakeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
                // Four wheel children per car, named Wheel0 to Wheel3.
                for (int w = 0; w < 4; w++) npc.Wheels.Add(Wire.Child(car.transform, "Wheel" + w).transform);
                car.AddComponent<NPCTrafficLightResponder>();
                // Only the prefab is set on each pool entry.
                spawn.NPCs.Add(new SpawnManager.TrafficCar { Car = car });
            }
        }

        /// <summary>The HUD: controls, gear, clock, camera buttons, bars, minimap and world map; one custom interface per truck.</summary>
        static InterfaceManager Hud(Transform root, RoadBlock centreBlock)
        {
            var hud = Add<InterfaceManager>(root, "Interface");
            // Seven layouts, Layout0 to Layout6, each with its own named sprite set.
            for (int i = 0; i < 7; i++)
                hud.CustomInterfaces.Add(new InterfaceManager.CustomInterface
                {
                    Name = "Layout" + i, Arrows = new Sprite { name = "Arrows" + i }, SteeringWheel = new Sprite { name = "Wheel" + i },
                    Dashboard = new Sprite { name = "Dashboard" + i }, Gas = new Sprite { name = "Gas" + i }, GasPressed = new Sprite { name = "GasPressed" + i },
                    Brake = new Sprite { name = "Brake" + i }, BrakePressed = new Sprite { name = "BrakePressed" + i }
                });
            hud.GasButton = Add<Button>(hud.transform, "GasButton");
            hud.GasButton.targetGraphic = hud.GasButton.gameObject.AddComponent<Image>();
            hud.BrakeButton = Add<Button>(hud.transform, "BrakeButton");
            hud.BrakeButton.targetGraphic = hud.BrakeButton.gameObject.AddComponent<Image>();
            Add<Button>(hud.transform, "SeatBeltButton").onClick.AddListener(() => hud.SeatBeltPressed(true));   // fastens the belt
            Transform viewports = Wire.Child(hud.transform, "Viewports").transform;
            // One button per CameraNames entry, in the same order as gm.CarCameras.
            foreach (string name in CameraNames) hud.CameraButtons.Add(Add<Image>(viewports, "CameraButton" + name));
            hud.TimeLabel = Add<Text>(Wire.Child(hud.transform, "TimeWindow").transform, "TimeLabel");
            hud.Stats = Wire.Child(hud.transform, "Stats");

            var map = Add<GPSMap>(hud.transform, "GPSMap");
            map.mapParent = Wire.Child(map.transform, "MapParent").GetComponent<RectTransform>();
            map.mapParent.sizeDelta = new Vector2(300, 300);
            map.mapContainer = Wire.Child(map.mapParent, "MapContainer").GetComponent<RectTransform>();
            map.CenterMap = Add<Image>(map.mapContainer, "CenterMap");
            map.CenterMap.rectTransform.sizeDelta = new Vector2(200, 200);
            // Four neighbour images, the most neighbours any block has in the 3×3 grid.
            for (int i = 0; i < 4; i++) map.NeighbourMaps.Add(Add<Image>(map.mapContainer, "NeighbourMap" + i));
            hud.gpsMap = map;

            var worldMap = Add<WorldMap>(hud.transform, "WorldMap");
            worldMap.gameObject.AddComponent<CanvasGroup>();
            worldMap.centerBlock = centreBlock;
            worldMap.gameObject.SetActive(false);
            hud.worldMap = worldMap;
            return hud;
        }

        /// <summary>
        /// TutorialMenuContent makes one window per text, so window i shows text i; adding a text
        /// adds a step window.
        /// </summary>
        public static readonly string[] TutorialTexts = {
            "Welcome to the driving school! Let's learn to drive a truck.", "Steer with the arrows, the wheel or by tilting your device.",
            "Press the gas pedal to drive and the brake to stop.", "Drive to the parking spot and park there.", "Well parked! Now pick up your cargo.",
            "Reverse up to the trailer to hook it.", "Deliver the cargo to the drop-off point.", "Low on fuel? Refuel at a gas station.",
            "Park the trailer at the drop-off point.", "Tutorial completed!" };

        /// <summary>The tutorial's windows (persistent, the first one opens in the menu), one a step.</summary>
        static partial void TutorialMenuContent(Transform root)
        {
            // Like CityContent, this finds the manager as a direct child of root.
            var tutorial = root.Find("TutorialManager").GetComponent<TutorialManager>();
            for (int i = 0; i < TutorialTexts.Length; i++)
            {
                GameObject window = Wire.Child(tutorial.transform, "TutorialWindow" + i);
                window.AddComponent<CanvasGroup>();
                Add<Text>(window.transform, "Text").text = TutorialTexts[i];
                window.SetActive(false);
                tutorial.TutorialWindows.Add(window);
            }
        }

        /// <summary>The tutorial's places in the city (around the first location's block) and the HUD parts it hides.</summary>
        static partial void TutorialContent(Transform root)
        {
            // Reads the static instance, so the TutorialManager must have set its instance before
            // this runs.
            TutorialManager tutorial = TutorialManager.instance;
            InterfaceManager hud = root.Find("Interface").GetComponent<InterfaceManager>();
            Transform area = Wire.Child(world, "Tutorial").transform;
            // Creates a named child of the tutorial area at (x, 0, z) in world space.
            Transform Place(string name, float x, float z)
            {
                Transform t = Wire.Child(area, name).transform;
                t.position = new Vector3(x, 0, z);
                return t;
            }
            GameObject Trigger(string name, Transform at, int state)
            {
                GameObject g = Wire.Child(at, name);
                g.AddComponent<BoxCollider>().isTrigger = true;
                g.AddComponent<TutorialTrigger>().TutState = state;   // the tutorial state it moves on from
                return g;
            }
            tutorial.TutorialWorld = area.gameObject;
            // (20, −20) lies within Block00's ±100 square around the origin.
            tutorial.PlayerSpawn = Place("PlayerSpawn", 20, -20);
            tutorial.StartBlock = world.Find("Block00").GetComponent<RoadBlock>();
            // Block10 is the block at (200, 0, 0), next to the start block along x.
            tutorial.EndBlock = world.Find("Block10").GetComponent<RoadBlock>();
            tutorial.LearnParkLocation = Place("LearnParkLocation", 20, 40);
            tutorial.CargoSpawnLocation = Place("CargoSpawnLocation", -40, 20);
            // (220, 20) lies inside Block10, which spans x 100 to 300.
            tutorial.CargoDropLocation = Place("CargoDropLocation", 220, 20);
            // Triggers parented directly under the tutorial manager are removed before new ones
            // replace them; triggers parented elsewhere are kept, and their references are simply
            // overwritten. Object.Destroy takes effect at the end of the frame.
            foreach (GameObject g in new[] { tutorial.ParkingTrigger, tutorial.CargoTrigger, tutorial.FuelTrigger, tutorial.DropInstructionTrigger })
                if (g && g.transform.parent == tutorial.transform) Object.Destroy(g);   // the menu wiring's stand-ins: the triggers are the city's
            tutorial.ParkingTrigger = Trigger("ParkingTrigger", tutorial.LearnParkLocation, 3);
            tutorial.CargoTrigger = Trigger("CargoTrigger", tutorial.CargoSpawnLocation, 4);
            // This is the first gas station of the centre block.
            tutorial.FuelTrigger = Trigger("FuelTrigger", world.Find("Block11/GasStation1"), 6);
            tutorial.DropInstructionTrigger = Trigger("DropInstructionTrigger", tutorial.CargoDropLocation, -1);   // completes it, the trailer hooked
            tutorial.GPSMap = hud.gpsMap.gameObject;
            tutorial.Viewports = hud.transform.Find("Viewports").gameObject;
            tutorial.TimeWindow = hud.transform.Find("TimeWindow").gameObject;
            tutorial.Stats = hud.Stats;
        }

        /// <summary>
        /// Shared by the regular fuel shop and the emergency one. Each gets a CanvasGroup and a
        /// VideoRewardButton rect.
        /// </summary>
        static FuelShop FuelShop(Transform root, string name)
        {
            var shop = Add<FuelShop>(root, name);
            shop.gameObject.AddComponent<CanvasGroup>();
            shop.VideoRewardButton = Add<Image>(shop.transform, "VideoRewardButton").rectTransform;
            return shop;
        }
    }
}
