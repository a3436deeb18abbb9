// The Menu scene's empire: the city map (cities, roads and the routes between them), the trucker names, faces and cargo,
// and the empire UI that EmpireManager, EmployeeManager, JobManager, MapManager, UIManager and CityInspector reference
// (the trucker slot, job slot and job-end prefabs included).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Parallel to CityAt: city i sits at CityAt[i] on the world map, and index i is also the
        /// city's cityIndex and its position in cityDataList.
        /// </summary>
        public static readonly string[] CityNames = { "Amsterdam", "Utrecht", "Rotterdam", "Eindhoven", "Groningen", "Maastricht" };
        static readonly Vector2[] CityAt = { new Vector2(-40, 120), new Vector2(0, 40), new Vector2(-120, 0), new Vector2(40, -140), new Vector2(160, 300), new Vector2(80, -300) };
        // Roads: two cities and the road's length (a job's distance is 2.7 × its route's length, its time length / speed × 1200 s).
        static readonly int[,] Roads = { { 0, 1, 4 }, { 1, 2, 6 }, { 0, 2, 7 }, { 1, 3, 9 }, { 2, 3, 11 }, { 3, 5, 9 }, { 0, 4, 18 }, { 1, 4, 19 } };
        // Average speed of the trucks 0–6 when a trucker drives one (the crappy old vehicle does 22).
        static readonly int[] TruckSpeeds = { 90, 100, 110, 130, 80, 140, 160 };

        /// <summary>
        /// Shared text helper; text defaults to empty.
        /// </summary>
        static Text Label(Transform parent, string name, string text = "")
        {
            var t = Wire.Add<Text>(parent, name);
            t.text = text;
            return t;
        }

        /// <summary>
        /// Every action is added as a click listener in the given order; with none, the result is a
        /// plain button.
        /// </summary>
        static Button Press(Transform parent, string name, params UnityAction[] onClick)
        {
            var b = Wire.Add<Button>(parent, name);
            foreach (UnityAction a in onClick) b.onClick.AddListener(a);
            return b;
        }

        /// <summary>
        /// The cast needs the child to carry a RectTransform and throws otherwise.
        /// </summary>
        static RectTransform Panel(Transform parent, string name, bool active = true)
        {
            GameObject g = Wire.Child(parent, name);
            g.SetActive(active);
            return (RectTransform)g.transform;
        }

        /// <summary>
        /// Fresh open and close events are created, and windowOpend is kept in step with the
        /// object's active state.
        /// </summary>
        static StandardWindow Window(Transform parent, string name, bool open)
        {
            var w = Wire.Add<StandardWindow>(parent, name);
            w.onOpen = new UnityEvent();
            w.onClose = new UnityEvent();
            w.windowOpend = open;
            w.gameObject.SetActive(open);
            return w;
        }

        /// <summary>Wires c now with field set to a stand-in, then clears it: a reference the scripts set at run time stays unset.</summary>
        static void LeaveUnset(Component c, string field, Object standIn)
        {
            // GetField finds only public instance fields by exact name; an unknown name leaves f
            // null and the next line throws. The object passed in must fit the field's type.
            System.Reflection.FieldInfo f = c.GetType().GetField(field);
            f.SetValue(c, standIn);
            // Wire.All runs while the field holds the given object; setting it back to null
            // afterwards leaves the field empty at run time.
            Wire.All(c.gameObject);
            f.SetValue(c, null);
        }

        static partial void EmpireContent(Transform root)
        {
            // Each manager is found as a direct child of root, so all of them must be present
            // before this runs.
            var empire = root.Find("EmpireManager").GetComponent<EmpireManager>();
            var employees = root.Find("EmployeeManager").GetComponent<EmployeeManager>();
            var jobs = root.Find("JobManager").GetComponent<JobManager>();
            var map = root.Find("MapManager").GetComponent<MapManager>();
            var ui = root.Find("UIManager").GetComponent<UIManager>();
            var menu = root.Find("MenuManager").GetComponent<MenuManager>();
            var cities = root.Find("CityDatabase").GetComponent<CityDatabase>();

            // Fills the trucker name, face and cargo lists.
            Truckers(root.Find("TruckerDatabase").GetComponent<TruckerDatabase>());

            // The empire canvas: MenuManager.SetEmpire shows and hides it.
            var canvas = Wire.Add<Canvas>(root, "EmpireCanvas");
            // The canvas starts hidden, and becomes the menu's main canvas only if none is set
            // yet.
            canvas.gameObject.SetActive(false);
            if (!menu.mainCanvas) menu.mainCanvas = canvas;
            empire.EmpireCanvas = canvas;
            // Popups (hire, job, job result) show over the menu and over a drive.
            Transform popups = Wire.Add<Canvas>(root, "EmpirePopups").transform;
            ui.PopupParent = Panel(popups, "PopupParent");

            Transform c = canvas.transform;
            // All three main windows start open.
            ui.MainMenuWindow = Window(c, "EmpireHome", true);
            ui.EmployeesWindow = Window(c, "Employees", true);
            ui.WorldmapWindow = Window(c, "WorldMap", true);
            ui.allMainWindows = new List<StandardWindow> { ui.MainMenuWindow, ui.EmployeesWindow, ui.WorldmapWindow };
            Transform nav = Panel(c, "Navigation");
            // Each navigation button is named after its window plus "Button"; it first closes
            // every window, then opens its own. The foreach variable is fresh per iteration, so
            // each lambda keeps its own window.
            foreach (StandardWindow w in ui.allMainWindows)
                Press(nav, w.name + "Button", ui.CloseAll, () => ui.OpenSpecific(w));
            // This lookup depends on the naming above ("Employees" + "Button").
            nav.Find("EmployeesButton").GetComponent<Button>().onClick.AddListener(employees.toMyEmployees);
            Press(nav, "CloseWindowButton", ui.CloseCurrentWindow);

            // Home must run before the level-up screen below, which reads empireLevelDisplay[0]
            // that Home sets. Employees must run before the LeaveUnset calls, because it sets
            // JobEndPrefab, and CityMap before them too, because it fills cityDataList and
            // mapInspector.
            Home(empire, ui.MainMenuWindow.transform);
            Employees(empire, employees, jobs, root.Find("Database").GetComponent<Database>(), ui.EmployeesWindow.transform);
            CityMap(cities, empire, jobs, map, ui.WorldmapWindow);

            empire.lvlUpScreen = Panel(c, "HQLevelUp", false);
            Label(empire.lvlUpScreen, "Title", "Headquarters level up!");
            // Widens the level display to two labels: Home's HQLevel label and this screen's Level
            // label.
            empire.empireLevelDisplay = new[] { empire.empireLevelDisplay[0], Label(empire.lvlUpScreen, "Level", "0") };
            Press(empire.lvlUpScreen, "CloseLevelUp", () => empire.lvlUpScreen.gameObject.SetActive(false));

            LeaveUnset(empire, "HeadquarterLocation", cities.cityDataList[0]);
            LeaveUnset(employees, "currSelectedSlot", map.mapInspector.customTruckerSlot);
            LeaveUnset(jobs.JobEndPrefab.GetComponent<JobFunctions>(), "mySlot", map.mapInspector.customTruckerSlot);
        }

        static void Truckers(TruckerDatabase db)
        {
            // The random faces are all but the last male one: face 8 is Santa's.
            for (int i = 0; i < 8; i++) db.maleTruckerFaces.Add(new Sprite { name = "MaleFace" + i });
            // Santa's face is index 8, after the 8 random faces 0–7.
            db.maleTruckerFaces.Add(new Sprite { name = "Santa" });
            // Four female faces against 8 random male ones; the first-name lists below hold 16
            // male and 10 female names, with 16 last names.
            for (int i = 0; i < 4; i++) db.femaleTruckerFaces.Add(new Sprite { name = "FemaleFace" + i });
            db.maleTruckerFirstNames = new List<string> { "Bob", "Jan", "Piet", "Kees", "Henk", "Willem", "Dirk", "Frank", "Mike", "Tom", "Hans", "Joost", "Gerrit", "Sven", "Ruud", "Bram" };
            db.femaleTruckerFirstNames = new List<string> { "Anna", "Sanne", "Lisa", "Emma", "Fleur", "Julia", "Sophie", "Eva", "Ilse", "Noor" };
            db.truckerLastNames = new List<string> { "de Vries", "Jansen", "Bakker", "Visser", "Smit", "Meijer", "de Boer", "Mulder", "Bos", "Vos", "Peters", "Hendriks", "Dekker", "Brouwer", "de Wit", "Kok" };
            db.deliverSynonyms = new List<string> { "Deliver", "Haul", "Transport", "Bring", "Ship" };
            // Three cargo types per mission power (1–4), the lightest first.
            db.cargoTypes = new List<string> { "furniture", "vegetables", "milk", "flowers", "timber", "electronics",
                "steel beams", "cars", "chemicals", "fuel", "explosives", "gold bars" };
        }

        /// <summary>The empire's home window: the balance side panel (figures, pay-day timer, HQ level) with the HQ level-up buttons.</summary>
        static void Home(EmpireManager empire, Transform home)
        {
            // The stats panel starts hidden and is given labels for its figures and its pay-day
            // countdown.
            empire.EmpireStats = Panel(home, "EmpireStats", false);
            Transform stats = empire.EmpireStats;
            empire.amountEmployeesLoc = Label(stats, "EmployeeCount", "0");
            empire.totalCashEarnedLoc = Label(stats, "TotalCash", "0");
            empire.monthleyBalancePlusLoc = Label(stats, "Profit", "0");
            empire.monthleyBalanceMinLoc = Label(stats, "Wages", "0");
            empire.timeTillMonth = Label(stats, "NextPayDay", "0:00:00");
            empire.empireLevelDisplay = new[] { Label(stats, "HQLevel", "0") };
            empire.StageImage = Wire.Add<RawImage>(stats, "Stage");
            empire.StageImageIcon = Wire.Add<Image>(stats, "StageIcon");
            // Five HQ stages, each with a texture and an icon, named HQStage1–5 and HQIcon1–5.
            empire.StageSprite = Enumerable.Range(1, 5).Select(i => new Texture2D(1, 1) { name = "HQStage" + i }).ToArray();
            empire.StageSpriteicon = Enumerable.Range(1, 5).Select(i => new Sprite { name = "HQIcon" + i }).ToArray();
            empire.resetImage = new Sprite { name = "CityIcon" };
            Press(stats, "RemoveHQ", empire.removeHeadquarters);

            // The side window slides the balance in and out.
            var side = Wire.Add<SideWindow>(home, "BalanceSideWindow");
            // The side window slides the stats panel between −300 and 0 at speed 1500, starting at
            // −300. The handle button toggles it through WindowClick.
            side.myParent = (RectTransform)stats;
            side.myParent.anchoredPosition = new Vector2(-300, 0);
            side.min = -300; side.max = 0; side.moveSpeed = 1500;
            side.hint = Panel(side.transform, "Arrow");
            side.hint.eulerAngles = new Vector3(0, 0, 180);
            Press(side.transform, "BalanceHandle", side.WindowClick);

            // HQ levels 1–3, each for cash or gold (buying one uses both up); each unlocks when the previous level is reached.
            int[] cash = { 5000, 20000, 60000 }, gold = { 50, 150, 400 };
            Transform upgrades = Panel(stats, "HQUpgrades");
            // Level i + 1 gets a cash button and a gold button. For i = 0 that is "HQLevel1Cash"
            // at 5000 and "HQLevel1Gold" at 50, both at stage 0 and so usable at once. Each button
            // is paired with the other as its counterpart.
            for (int i = 0; i < 3; i++)
            {
                UnlockButton byCash = Unlock(empire, upgrades, "HQLevel" + (i + 1) + "Cash", cash[i], true, i, empire.OnLevelHq);
                UnlockButton byGold = Unlock(empire, upgrades, "HQLevel" + (i + 1) + "Gold", gold[i], false, i, empire.OnLevelHq);
                byCash.counterpart = byGold;
                byGold.counterpart = byCash;
            }
        }

        static UnlockButton Unlock(EmpireManager empire, Transform parent, string name, int price, bool soft, int stage, UnityAction bought)
        {
            var u = Wire.Add<UnlockButton>(parent, name);
            u.price = price;
            u.softBuy = soft;
            u.UnlockEmpireStage = stage;
            u.onUnlock = new UnityEvent();
            u.callbackEvent = new UnityEvent();
            u.callbackEvent.AddListener(bought);
            // The click action depends on the name: names starting with "HQ" buy an empire level,
            // and any other name, such as "BuySlot1", buys an employee slot.
            bool hq = name.StartsWith("HQ");
            var button = u.gameObject.AddComponent<Button>();
            button.onClick.AddListener(hq ? u.BuyEmpireLvl : (UnityAction)u.buyEmployeeSlot);
            // The price label shows "¤" for soft (cash) prices and "G" otherwise, e.g. "¤5000" or
            // "G50".
            Label(u.transform, "Price", (soft ? "¤" : "G") + price);
            u.LOCK = Wire.Child(u.transform, "Lock");
            // Only stage 0 starts unlocked. A higher stage shows its lock and disables the button
            // until onUnlock enables the button and hides the lock.
            bool locked = stage > 0;
            u.LOCK.SetActive(locked);
            button.interactable = !locked;
            u.onUnlock.AddListener(() => { button.interactable = true; u.LOCK.SetActive(false); });
            // Each button is registered with the empire's ToCheck list.
            empire.ToCheck.Add(u);
            return u;
        }

        /// <summary>The employees window: a scroll view over four panels (my employees, offers, job board, trucks) and the equip popup.</summary>
        static void Employees(EmpireManager empire, EmployeeManager employees, JobManager jobs, Database trucks, Transform window)
        {
            var scroll = Wire.Add<ScrollRect>(window, "ScrollView");
            employees.thatScrollrect = (RectTransform)scroll.transform;
            StandardWindow mine = Window(scroll.transform, "MyEmployees", true);
            employees.myEmployeesContainer = (RectTransform)mine.transform;
            // The scroll view starts on the my-employees panel.
            scroll.content = employees.myEmployeesContainer;
            // The (+) at the end of my employees: one more slot with each HQ level.
            employees.slotPlus = Wire.Child(mine.transform, "SlotPlus");
            int[] slotPrice = { 2000, 10000, 30000 };
            // The slot buttons use stages 1–3, so all three start locked. For example "BuySlot1"
            // costs 2000 at stage 1.
            for (int i = 0; i < 3; i++)
                Unlock(empire, employees.slotPlus.transform, "BuySlot" + (i + 1), slotPrice[i], true, i + 1, employees.AddEployeeSlots);
            // The other three panels start closed; the job board panel is also the JobManager's
            // job container.
            employees.forHireContainer = (RectTransform)Window(scroll.transform, "ForHire", false).transform;
            employees.jobBoardContainer = (RectTransform)Window(scroll.transform, "JobBoard", false).transform;
            jobs.jobContainer = employees.jobBoardContainer;
            employees.truckContainer = (RectTransform)Window(scroll.transform, "Trucks", false).transform;
            employees.ExtraSpace = 40;
            employees.TruckBusy = new Color(0.5f, 0.5f, 0.5f, 1);
            employees.TrucknotBusy = Color.white;

            // One hidden slot per truck, indexed like the database. Its speed comes from
            // TruckSpeeds[i], so the database must not hold more than the 7 entries that array
            // has.
            for (int i = 0; i < trucks.AllTrucks.Count; i++)
            {
                VehicleSlot v = Vehicle(employees.truckContainer, "Vehicle" + i, i, trucks.AllTrucks[i].myStats.Name, TruckSpeeds[i]);
                v.gameObject.SetActive(false);
                employees.Vehicles.Add(v);
            }
            // The old vehicle uses index −1 and speed 22. It is not added to the Vehicles list and
            // stays active.
            Vehicle(employees.truckContainer, "OldVehicle", -1, "Crappy old vehicle Bob has owned", 22);

            employees.popUp = Panel(window, "EquipPopup", false);
            employees.TruckName = Label(employees.popUp, "TruckName");
            employees.DudeName = Label(employees.popUp, "DriverName");
            // The OK button first hides the popup, then calls toMyEmployees.
            Press(employees.popUp, "EquipOK", () => employees.popUp.gameObject.SetActive(false), employees.toMyEmployees);
            employees.popUpAssignTruck = Panel(window, "AssignTruckPopup", false);

            employees.SlotPrefab = TruckerSlotPrefab();
            jobs.JobPrefab = JobSlotPrefab().gameObject;
            jobs.JobEndPrefab = JobEndPrefab();
            jobs.ExtraSpace = 40;
            jobs.selectedColor = new Color(1, 0.8f, 0, 1);
        }

        static VehicleSlot Vehicle(Transform parent, string name, int index, string truck, int speed)
        {
            var v = Wire.Add<VehicleSlot>(parent, name);
            v.truckIndex = index;
            v.truckname = truck;
            v.avrgSpeed = speed;
            v.nameLoc = Label(v.transform, "Name");
            v.avrSpeedLoc = Label(v.transform, "Speed");
            v.Background = v.gameObject.AddComponent<Image>();
            v.gameObject.AddComponent<Button>().onClick.AddListener(v.AssignTruck);
            return v;
        }

        /// <summary>
        /// Shared by the trucker slot prefab and the city inspector's trucker slot; each slot gets
        /// its own empty TruckerData.
        /// </summary>
        static void SlotTexts(TruckerSlot s, Transform filled)
        {
            s.imgLoc = Wire.Add<Image>(filled, "Face");
            s.nameLoc = Label(filled, "Name");
            s.levelLoc = Label(filled, "Level");
            s.wageLoc = Label(filled, "Wage");
            s.truckNameLoc = Label(filled, "Truck");
            s.Xpbar = Wire.Add<Slider>(filled, "XP");
            s.myData = new TruckerData();
        }

        /// <summary>A trucker slot: empty (hire), filled (face, name, level, wage, truck, time left, XP), an offer (hire popup), jobs and trucks buttons.</summary>
        static GameObject TruckerSlotPrefab()
        {
            GameObject g = Wire.Prefab("TruckerSlot");
            ((RectTransform)g.transform).sizeDelta = new Vector2(220, 320);
            var s = g.AddComponent<TruckerSlot>();
            s.EmptyRect = Panel(g.transform, "Empty");
            Label(s.EmptyRect, "Hint", "Hire a trucker");
            s.FilledRect = Panel(g.transform, "Filled");
            SlotTexts(s, s.FilledRect);
            s.TimeLeftLoc = Label(s.FilledRect, "TimeLeft", "Not on a job");
            s.ForHireRect = Panel(g.transform, "ForHire");
            s.popUp = Panel(s.ForHireRect, "HirePopup", false);
            s.PopupNameLoc = Label(s.popUp, "Question");
            s.AssignJobRect = Panel(g.transform, "Jobs");
            s.AssignJobRect.gameObject.AddComponent<Button>();
            s.AssignTruckRect = Panel(g.transform, "Trucks");
            s.assignTruckBtn = s.AssignTruckRect.gameObject.AddComponent<Button>();
            return g;
        }

        static JobSlot JobSlotPrefab()
        {
            GameObject g = Wire.Prefab("JobSlot");
            ((RectTransform)g.transform).sizeDelta = new Vector2(260, 200);
            // The job fields are shared with the city inspector's job slot through JobSlotParts.
            return JobSlotParts(g.AddComponent<JobSlot>());
        }

        static JobSlot JobSlotParts(JobSlot j)
        {
            j.titleLoc = Label(j.transform, "Title");
            j.distanceLoc = Label(j.transform, "Distance");
            j.timeLoc = Label(j.transform, "Time");
            j.locALoc = Label(j.transform, "From");
            j.locBLoc = Label(j.transform, "To");
            j.XPLoc = Label(j.transform, "XP");
            j.moneyLoc = Label(j.transform, "Money");
            j.assignJobLoc = Wire.Add<Button>(j.transform, "Assign");
            j.popUp = Panel(j.transform, "AssignPopup", false);
            Label(j.popUp, "Question", "Send your trucker on this job?");
            return j;
        }

        /// <summary>A running job: the avatar on the map and the result popup (rewards, video bonus, level-up flag).</summary>
        static GameObject JobEndPrefab()
        {
            GameObject g = Wire.Prefab("JobEnd");
            var f = g.AddComponent<JobFunctions>();
            f.myAvatar = Panel(g.transform, "TruckerAvatar");
            f.myAvatar.gameObject.AddComponent<Image>();
            f.popUp = Panel(g.transform, "JobResult", false);
            f.truckerName = Label(f.popUp, "Trucker");
            f.xpReward = Label(f.popUp, "XP");
            f.moneyReward = Label(f.popUp, "Money");
            f.xpBonus = Label(f.popUp, "XPBonus");
            f.moneyBonus = Label(f.popUp, "MoneyBonus");
            f.lvlUp = Wire.Child(f.popUp, "LevelUp");
            f.lvlUp.SetActive(false);
            Label(f.lvlUp.transform, "Text", "Level up!");
            // The prefab starts with empty trucker and job data, and its level-up flag hidden.
            f.myTruckData = new TruckerData();
            f.myJob = new JobData();
            return g;
        }

        /// <summary>The world map: a node per city with its icon (a button that inspects the city), the roads, each city's
        /// routes to every other city (shortest over the roads), its connections by route length (2 nearest, next 2, the rest),
        /// and the city inspector.</summary>
        static void CityMap(CityDatabase db, EmpireManager empire, JobManager jobs, MapManager map, StandardWindow window)
        {
            map.myWindow = window;
            // Opening the world map window calls FindType.
            window.onOpen.AddListener(map.FindType);
            jobs.MapContainer = Panel(window.transform, "Map");
            var inspector = Wire.Add<CityInspector>(window.transform, "CityInspector");
            map.mapInspector = inspector;

            int n = CityNames.Length;
            var nodes = new MapNode[n];
            // City i is appended to cityDataList, and the route step below reads it back by index,
            // so the list must be empty beforehand.
            for (int i = 0; i < n; i++)
            {
                var city = Wire.Add<CityInfo>(jobs.MapContainer, CityNames[i]);
                city.cityName = CityNames[i];
                city.cityIndex = i;
                ((RectTransform)city.transform).anchoredPosition = CityAt[i];
                nodes[i] = city.myNode = city.gameObject.AddComponent<MapNode>();
                city.myNode.theImage = Panel(city.transform, "Icon");
                city.myNode.theImage.sizeDelta = new Vector2(20, 20);
                city.myNode.theImage.gameObject.AddComponent<Image>().sprite = empire.resetImage;
                CityInfo info = city;
                city.gameObject.AddComponent<Button>().onClick.AddListener(() => inspector.SetCityInspectorValues(info));
                db.cityDataList.Add(city);
            }
            var dist = new float[n, n];
            var road = new MapConnection[n, n];
            // Each road is stored both ways in the matrix. Pairs with no road stay null, and the
            // truth test in the search below reads null as false.
            for (int r = 0; r < Roads.GetLength(0); r++)
            {
                int a = Roads[r, 0], b = Roads[r, 1];
                var con = Wire.Add<MapConnection>(jobs.MapContainer, "Road " + CityNames[a] + "-" + CityNames[b]);
                con.Length = Roads[r, 2];
                con.nodes = new List<MapNode> { nodes[a], nodes[b] };
                nodes[a].connections.Add(nodes[b]); nodes[a].roads.Add(con);
                nodes[b].connections.Add(nodes[a]); nodes[b].roads.Add(con);
                road[a, b] = road[b, a] = con;
            }
            // The search repeatedly takes the open city with the lowest cost and relaxes every
            // road from it. From Amsterdam (0) it gives Utrecht 4, Rotterdam 7 (direct beats 4 +
            // 6), Eindhoven 13, Groningen 18 (direct beats 4 + 19) and Maastricht 22 (13 + 9);
            // prev keeps each city's predecessor on its shortest path.
            for (int from = 0; from < n; from++)
            {
                // Dijkstra over the roads from this city.
                var best = Enumerable.Repeat(float.MaxValue, n).ToArray();
                var prev = Enumerable.Repeat(-1, n).ToArray();
                var open = new HashSet<int>(Enumerable.Range(0, n));
                best[from] = 0;
                while (open.Count > 0)
                {
                    int u = open.OrderBy(x => best[x]).First();
                    open.Remove(u);
                    for (int v = 0; v < n; v++)
                        if (road[u, v] && best[u] + road[u, v].Length < best[v]) { best[v] = best[u] + road[u, v].Length; prev[v] = u; }
                }
                CityInfo city = db.cityDataList[from];
                for (int to = 0; to < n; to++)
                {
                    if (to == from) continue;
                    var path = new List<int>();
                    // Walks prev back from the destination, inserting at the front, so path holds
                    // the cities after `from`, up to and including `to`. From 0 to 5 it is [1, 3,
                    // 5].
                    for (int x = to; x != from; x = prev[x]) path.Insert(0, x);
                    // A Route is built from the node just before the destination and the
                    // destination itself, or from `from` when the path is a single step. For [1,
                    // 3, 5] that is Eindhoven then Maastricht.
                    var route = new Route(nodes[path.Count > 1 ? path[path.Count - 2] : from], nodes[to]);
                    int at = from;
                    // Adds the road between each consecutive pair of cities along with each city
                    // after the start. For [1, 3, 5] the roads are 0–1, 1–3 and 3–5.
                    foreach (int x in path) { route.routeRoad.Add(road[at, x]); route.routeNode.Add(nodes[x]); at = x; }
                    route.TotalDistance();
                    city.routes.Add(route);
                }
                // The other cities are sorted by shortest route length. From Amsterdam: Utrecht
                // and Rotterdam become level 1, Eindhoven and Groningen level 2, and Maastricht
                // alone level 3.
                CityInfo[] near = Enumerable.Range(0, n).Where(x => x != from).OrderBy(x => best[x]).Select(x => db.cityDataList[x]).ToArray();
                city.lvl1connections = near.Take(2).ToArray();
                city.lvl2connections = near.Skip(2).Take(2).ToArray();
                city.lvl3connections = near.Skip(4).ToArray();
            }

            // The inspector panel and both of its sections start hidden.
            inspector.myParent = Wire.Child(inspector.transform, "Panel");
            inspector.myParent.SetActive(false);
            inspector.CityValuesParent = Wire.Child(inspector.myParent.transform, "City");
            inspector.CityValuesParent.SetActive(false);
            inspector.cityNameText = Label(inspector.CityValuesParent.transform, "CityName");
            inspector.connectionsLVL1 = Label(inspector.CityValuesParent.transform, "Level1");
            inspector.connectionsLVL2 = Label(inspector.CityValuesParent.transform, "Level2");
            inspector.connectionsLVL3 = Label(inspector.CityValuesParent.transform, "Level3");
            inspector.PlaceEmpireBtn = Press(inspector.CityValuesParent.transform, "PlaceHQ", inspector.PlaceEmpire);
            inspector.TruckerJobsParent = Wire.Child(inspector.myParent.transform, "TruckerJob");
            inspector.TruckerJobsParent.SetActive(false);
            var slot = Wire.Add<TruckerSlot>(inspector.TruckerJobsParent.transform, "Trucker");
            SlotTexts(slot, slot.transform);
            // The inspector's trucker slot is fixed in the Hired state.
            slot.myState = SlotState.Hired;
            inspector.customTruckerSlot = slot;
            inspector.customJobSlot = JobSlotParts(Wire.Add<JobSlot>(inspector.TruckerJobsParent.transform, "Job"));
            inspector.timeLoc = Label(inspector.TruckerJobsParent.transform, "TimeLeft");
            Press(inspector.myParent.transform, "CloseInspector", inspector.GetDeselected);
        }
    }
}
