// The Menu scene's shared content: trucks, trailers, paints, horns, decals, dailies, Constants, the career locations
// and the mission screen's cards, as jobs.md § Scene content numbers them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Index i is truck i; Truck(i) reads its name from here.
        /// </summary>
        public static readonly string[] TruckNames = { "Scout", "Hauler", "Ranger", "Titan", "Trainer", "Goliath", "Santa Express" };
        /// <summary>
        /// Parallel to the at array in Locations: Harbour is at (20,0,0), Farm at (420,0,0) and so
        /// on.
        /// </summary>
        public static readonly string[] LocationNames = { "Harbour", "Farm", "Factory", "Warehouse", "Quarry", "Depot" };
        /// <summary>
        /// Stored in the Stats.BoughtByIAP of trucks 5 and 6.
        /// </summary>
        public const string TruckPack = "e34_pack_goliath", SantaTruckPack = "e34_pack_santatruck";

        static void MenuContent(Transform root)
        {
            Transform menu = root.Find("MenuManager");
            // Account, Constants, Database, LocationManager and MenuManager must already exist as
            // children of the root.
            root.Find("Account").GetComponent<Account>().MaxLevel = 30;

            var constants = root.Find("Constants").GetComponent<Constants>();
            constants.BaseRewards = new List<int> { 400, 500, 600, 800 };
            constants.XpModifier = new List<float> { 1.10f, 1.12f, 1.15f, 1.20f };
            // 31 entries, 200·i for i = 1 to 31: 200, 400, … 6200.
            constants.ExperienceRequired = Enumerable.Range(1, 31).Select(i => 200 * i).ToList();

            var db = root.Find("Database").GetComponent<Database>();
            // Seven trucks and nine trailers; the dailies below index into AllTrucks, so trucks
            // come first.
            for (int i = 0; i < 7; i++) db.AllTrucks.Add(Truck(i));
            for (int i = 0; i < 9; i++) db.AllTrailers.Add(Trailer(i));
            for (int i = 0; i < 3; i++)
            {
                // "ABC"[i] yields DailyA, DailyB and DailyC.
                var daily = Wire.Add<DailyMission>(db.transform, "Daily" + "ABC"[i]);
                daily.licenseRequired = (Account.LicenseType)i;
                // Six rewards each, scaled by the daily's position: daily B (i = 1) pays 1000,
                // 1500, … 6000.
                daily.Rewards = new List<int> { 500, 750, 1000, 1500, 2000, 3000 }.Select(r => r * (i + 1)).ToList();
                // Daily i drives truck i+1: Hauler, Ranger, then Titan.
                daily.TruckToUse = db.AllTrucks[i + 1].gameObject;
                db.AllDailies.Add(daily);
            }
            // Each index i is one colour across the matte and metal materials and icons, and one
            // horn and one decal. The price lists below must keep the same order and length.
            string[] colours = { "White", "Red", "Blue" };
            for (int i = 0; i < 3; i++)
            {
                db.CarMatteMaterials.Add(new Material { name = "Matte " + colours[i] });
                db.CarMatteIcons.Add(new Sprite { name = "Matte " + colours[i] });
                db.CarMetalMaterials.Add(new Material { name = "Metal " + colours[i] });
                db.CarMetalIcons.Add(new Sprite { name = "Metal " + colours[i] });
                db.HornSounds.Add(new AudioClip { name = "Horn" + i });
                db.DecalSprites.Add(new Sprite { name = "Decal" + i });
            }
            // The first matte paint costs nothing in either currency.
            db.CarMatteSoft = new List<int> { 0, 500, 1000 };
            db.CarMatteHard = new List<int> { 0, 5, 10 };
            db.CarMetalSoft = new List<int> { 2000, 3000, 4000 };
            db.CarMetalHard = new List<int> { 20, 30, 40 };
            db.HornTitles = new List<string> { "Classic", "Air Horn", "Fanfare" };
            db.CarHornSoft = new List<int> { 300, 600, 900 };
            db.CarHornHard = new List<int> { 3, 6, 9 };
            db.DecalSoft = new List<int> { 400, 800, 1200 };
            db.DecalHard = new List<int> { 4, 8, 12 };

            Locations(root.Find("LocationManager").GetComponent<LocationManager>());
            // Mission screen cards are built last; the garage and achievement content read them
            // later.
            MissionScreenCards(menu);
        }

        /// <summary>Truck i: 0 the starter (class A), 1 class A with 1.5 gold multiplier, 2 class B, 3 class C, 4 the tutorial truck,
        /// 5 sold by an IAP pack, 6 the Christmas truck; 5 and 6 come fully upgraded.</summary>
        static Player Truck(int i)
        {
            // Prefab named Truck0 to Truck6.
            GameObject g = Wire.Prefab("Truck" + i);
            g.AddComponent<Rigidbody>();
            g.AddComponent<BoxCollider>();
            var player = g.AddComponent<Player>();
            player.CameraTarget = Wire.Child(g.transform, "CameraTarget").transform;
            player.CameraTarget.localPosition = new Vector3(0, 2, 0);
            // Each light and indicator list gets a Left and a Right entry, in that order.
            foreach (string side in new[] { "Left", "Right" })
            {
                player.FrontLights.Add(Wire.Child(g.transform, "FrontLight" + side));
                player.IndicatorsLeft.Add(Wire.Child(g.transform, "IndicatorLeft" + side));
                player.IndicatorsRight.Add(Wire.Child(g.transform, "IndicatorRight" + side));
                player.BrakeLights.Add(Wire.Child(g.transform, "BrakeLight" + side));
            }
            Wire.Add<GPSArrow>(g.transform, "GPSArrow");
            Stats s = player.myStats;
            s.Name = TruckNames[i];
            // Trucks 2 and 3 need licenses B and C, truck 6 needs C, and all others need A.
            s.licenseRequired = i == 2 ? Account.LicenseType.ClassB : i == 3 || i == 6 ? Account.LicenseType.ClassC : Account.LicenseType.ClassA;
            // Trucks 4, 5 and 6 have no soft or hard price, so buying them never goes through
            // these prices.
            s.SoftCost = new[] { 0, 8000, 15000, 40000, 0, 0, 0 }[i];
            s.HardCost = new[] { 0, 80, 150, 400, 0, 0, 0 }[i];
            s.GoldMultiplier = i == 1 ? 1.5f : 1f;
            s.BoughtByIAP = i == 5 ? TruckPack : i == 6 ? SantaTruckPack : string.Empty;
            // Only trucks 0 to 4 can be upgraded.
            s.CanUpgrade = i < 5;
            // Fuel grows by 20 for each step up in the enum value of the license.
            s.MaxFuel = 100 + 20 * (int)s.licenseRequired;
            s.Horn = new AudioClip { name = "Horn " + s.Name };
            s.EngineSoftPrice = 500; s.EngineHardPrice = 5;
            s.TiresSoftPrice = 300; s.TiresHardPrice = 3;
            s.ExhaustSoftPrice = 400; s.ExhaustHardPrice = 4;
            // Truck 3 ranges from 600 to 900 power as it is upgraded.
            s.MaxPowerStart = 300 + 100 * i; s.MaxPowerEnd = 600 + 100 * i;
            s.EngineInertiaStart = 0.3f; s.EngineInertiaEnd = 0.1f;
            s.TiresStart = 1f; s.TiresEnd = 2f;
            g.tag = "Player";   // as the road rules' triggers know it
            g.layer = 10;       // as the bus line's points know it
            Wire.All(g);
            TruckParts(g);
            return player;
        }

        /// <summary>What the garage preview, customization and a drive need on a truck prefab: sound parts, a painted body,
        /// three decal faces (positions), the license plate, and the set-up that dresses a spawned copy.</summary>
        static void TruckParts(GameObject truck)
        {
            truck.AddComponent<AudioListener>();
            truck.AddComponent<TruckControls.SoundController>();
            truck.AddComponent<MaterialModifier>().RenderObjects = new Renderer[] { Wire.Add<MeshRenderer>(truck.transform, "Body") };
            var decals = truck.AddComponent<DecalModifier>();
            decals.DecalFaces = new SpriteRenderer[3];
            string[] faces = { "DecalSide", "DecalFront", "DecalBack" };
            for (int i = 0; i < 3; i++) decals.DecalFaces[i] = Wire.Add<SpriteRenderer>(truck.transform, faces[i]);
            truck.AddComponent<LicenseModifier>().Plates = new[] { Wire.Add<TextMesh>(truck.transform, "Plate") };
            truck.AddComponent<CustomizationSetup>();
        }

        /// <summary>Trailer i: three of each cargo class (A 0–2, B 3–5, C 6–8); the truck parks at its ParkingSpotLocation to hook it.</summary>
        static GameObject Trailer(int i)
        {
            // "ABC"[i / 3] is the cargo class and i % 3 + 1 the number, so i = 4 is TrailerB2.
            GameObject g = Wire.Prefab("Trailer" + "ABC"[i / 3] + (i % 3 + 1));
            g.AddComponent<BoxCollider>();
            var trailer = g.AddComponent<Trailer>();
            // Health is 100, 150 or 200 for classes A, B and C.
            trailer.Health = 100 + 50 * (i / 3);
            trailer.ParkingSpotLocation = Wire.Child(g.transform, "ParkingSpot").transform;
            // The hook point sits 12 units ahead in the trailer's local space.
            trailer.ParkingSpotLocation.localPosition = new Vector3(0, 0, 12);
            return g;
        }

        /// <summary>The career locations on the 3×3 road-block grid (blocks 200 apart); each one's connections by distance:
        /// the two nearest (class A), the next two (class B) and the rest (class C).</summary>
        static void Locations(LocationManager manager)
        {
            Vector3[] at = { new Vector3(20, 0, 0), new Vector3(420, 0, 0), new Vector3(20, 0, 400), new Vector3(420, 0, 400), new Vector3(220, 0, 400), new Vector3(420, 0, 200) };
            for (int i = 0; i < LocationNames.Length; i++)
            {
                var loc = Wire.Add<Location>(manager.transform, LocationNames[i]);
                loc.transform.position = at[i];
                loc.PlayerStart = Wire.Child(loc.transform, "PlayerStart").transform;
                loc.PlayerStart.localPosition = new Vector3(0, 0, -20);
                loc.CargoSpawn = Wire.Child(loc.transform, "CargoSpawn").transform;
                loc.CargoSpawn.localPosition = new Vector3(0, 0, 20);
                loc.DropOffPoint = Wire.Child(loc.transform, "DropOffPoint");
                // A trigger on the drop-off whose DropOff knows its location.
                loc.DropOffPoint.AddComponent<BoxCollider>().isTrigger = true;
                loc.DropOffPoint.AddComponent<DropOff>().myLocation = loc;
                manager.Locations.Add(loc);
            }
            foreach (Location loc in manager.Locations)
            {
                // OrderBy is stable, so ties keep list order. From Harbour (20,0,0): Farm 400 and
                // Factory 400, then Quarry and Depot at about 447, then Warehouse at about 566.
                List<Location> near = manager.Locations.Where(l => l != loc).OrderBy(l => (l.transform.position - loc.transform.position).magnitude).ToList();
                // With six locations, each has five others, split 2, 2 and 1 into the three
                // classes.
                loc.Connections = new List<Location.LocationConnection>
                {
                    new Location.LocationConnection { Connections = near.Take(2).ToList() },
                    new Location.LocationConnection { Connections = near.Skip(2).Take(2).ToList() },
                    new Location.LocationConnection { Connections = near.Skip(4).ToList() }
                };
            }
        }

        /// <summary>The mission screen: 4 category cards (day, night, pickup, fragile), 3 mission cards, 3 daily cards, 3 category buttons.</summary>
        static void MissionScreenCards(Transform menu)
        {
            var screen = Wire.Add<MissionScreen>(menu, "MissionScreen");
            screen.gameObject.AddComponent<CanvasGroup>();
            // The garage and achievement content reach the mission screen through this reference.
            menu.GetComponent<MenuManager>().missionScreen = screen;
            screen.MissionSelection = Wire.Child(screen.transform, "MissionSelection");
            screen.DailyMissionSelection = Wire.Child(screen.transform, "DailyMissionSelection");
            screen.MissionDescription = Wire.Child(screen.transform, "MissionDescription");
            string[] categories = { "Day", "Night", "Pickup", "Fragile" };
            // The four category-named cards go into missionCards; the three MissionCard cards
            // below go into categoryCards.
            for (int i = 0; i < 4; i++) screen.missionCards.Add(Wire.Add<MissionCard>(screen.MissionSelection.transform, categories[i] + "Card"));
            for (int i = 0; i < 3; i++)
            {
                screen.categoryCards.Add(Wire.Add<MissionCard>(screen.MissionDescription.transform, "MissionCard" + i));
                screen.dailyMissionCards.Add(Wire.Add<DailyMissionCard>(screen.DailyMissionSelection.transform, "DailyCard" + "ABC"[i]));
                // Each daily card also gets its own Timer label.
                screen.dailyMissionCards[i].Timer = Wire.Add<Text>(screen.dailyMissionCards[i].transform, "Timer");
                screen.CategoryButtons.Add(Wire.Add<Image>(screen.transform, "CategoryButton" + i));
                screen.ClassSprites.Add(new Sprite { name = "Class" + "ABC"[i] });
            }
            screen.curDailyCard = Wire.Add<MissionCard>(screen.MissionDescription.transform, "DailyMissionCard");
            // CategorySprites follow the same Day, Night, Pickup, Fragile order.
            foreach (string c in categories) screen.CategorySprites.Add(new Sprite { name = c });
        }
    }
}
