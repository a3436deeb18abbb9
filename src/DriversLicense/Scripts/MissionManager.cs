using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 	This singleton class keeps track of all the missions and makes sure the correct missions get generated.
/// 	It also adds some randomization in the level design.
/// </summary>
public class MissionManager : MonoBehaviour
{
    /// <summary>
    /// The first enabled MissionManager becomes the instance. Later ones leave it unchanged and
    /// stay alive without being registered.
    /// </summary>
    public static MissionManager instance;  // Singleton instance
    public bool truckRented;
    public GameObject RentPayment;  // Contains a reference to the screen that is active after successfully delivering cargo with a rented truck
    public List<string> MissionDescriptions = new List<string>();   // Contains all the mission descriptions, every different truck class will have different mission descriptions
    public ChristmasMission christmasMission;   // Contains a reference to the christmasMission element
    private int startTime;  // keeps track of the time the mission started

    /// <summary>
    /// This struct contains all the variables that are necessary for a mission
    /// </summary>
    [System.Serializable]
    public class Mission
    {
        public Location startLocation;  // Contains a reference to the start Location of the mission
        public Location endLocation;    // Contains a reference to the end Location of the mission
        public Location cargoLocation;  // Contains a reference to the cargo Location of the mission
        public GameObject curTrailer;   // Contains a reference to the trailer prefab that is used for this mission
        public MissionCategory curCategory; // Contains a reference to the mission category. This is an enum so every element has to be different
        public int CargoClass;  // Contains a reference to the trailer class (which is the same as the truck class)
        public float MissionTime;   // Contains the time it takes to complete the mission in minutes
        public int Reward;  // Contains the reward for completing the mission successfully (expressed in dollars)
        public int XPReward;    // Contains the experience reward for completing the mission successfully
        public int VideoReward; // Contains the reward for completing the mission successfully (expressed in dollars) while watching an advertisement. This value is always half of the Reward value.
        public float BreachFee; // Contains the amount of money to pay when failing the mission
        public float StartTime; // Contains a reference to the time the mission was started, in minutes
        public bool Completed;  // Contains a reference to whether the mission was completed or not
        public int Penalty; // Contains a reference to the penalty for failing the mission
        public int Distance;    // Contains a reference to the distance between the start, cargo and end locations
        public bool isDaily;    //  Contains a reference to whether this missions is a daily mission
        public DailyMission curDaily;   // Contains a reference to current DailyMission. When isDaily is false, this value will be null.
        public bool isChristmas;    // Contains a reference to whether this missions is the Christmas mission
        public int WithTruck = -1;  // Contains wether or not you need your own truck. -1 means it works with the player's truck, any number above 0 is the class required.
    }

    /// <summary>
    /// Set the singleton instance (only one active instance should exist)
    /// </summary>
    void OnEnable()
    {
        if (instance != null) return;

        instance = this;
    }

    /// <summary>
    /// Pressing M completes the current mission at once. That runs the full EndMission path,
    /// including regenerating missions and saving the account.
    /// </summary>
    void Update ()
    {
        //Debug key for testing
		if (Input.GetKeyDown (KeyCode.M))
        {
            CompleteMission();
        }
	}

    /// <summary>
    /// This function generated 12 new missions. Every mission either starts the end or cargo location at the last destination
    /// </summary>
    public void GenerateMissions()
    {
        // Rebuilds the mission board from scratch, with three missions per MissionCategory. With
        // the four categories that is 12 missions, plus one Christmas copy.
        GameData.instance.GeneratedMissions.Clear();    // Clear previous generate
        GameData.instance.ChristmasMission = null;
        bool christmasCompleted = true; // Determines wether the christmas mission was already chosen
        Location startloc = GameData.instance.LastLocation;  // Start connection location for the current mission
        int availableLicense = (int)Account.instance.License; //What cargo class is available to start              
        // Each license class owns three consecutive trailer prefabs, and the int Random.Range
        // excludes its upper bound. For example, license 1 picks index 3, 4 or 5. One trailer is
        // shared by every mission in this batch.
        GameObject curTrailer = Database.instance.AllTrailers[Random.Range(availableLicense * 3, availableLicense * 3 + 3)];    // The trailer prefab for the current mission

        // The loop index is cast to MissionCategory and also indexes BaseRewards and XpModifier.
        // Enum values must therefore run 0..n-1 without gaps, and both arrays need at least n
        // entries.
        for (int i = 0; i < System.Enum.GetValues(typeof(MissionCategory)).Length; i++)     // Mission category iterator
        {
            MissionCategory curCategory = (MissionCategory)i;   // Current mission category
            for (int j = 0; j < 3; j++) // 3 new missions per category
            {
                Mission mission = new Mission();    // New mission variable
                mission.startLocation = startloc;   // Assign the previously set startlocation as the first location

                // For every category except PickUpTrailer, the cargo is loaded at the start
                // location itself.
                Location specialCargoLocation = startloc;   // Default cargo location is the next location

                if (curCategory == MissionCategory.PickUpTrailer)   // When trailer mission is chosen, we will do something special on the cargolocation
                {
                    // Used to get locations from higher as well as lower cargo classes.
                    List<Location> pickupLocations = new List<Location>(startloc.Connections[availableLicense].Connections);
                    // The clamp keeps the second index inside 0..2. For license 0 it yields 0, so
                    // the same connection list is added twice and each location appears twice.
                    pickupLocations.AddRange(startloc.Connections[Mathf.Clamp(availableLicense - 1, 0, 2)].Connections);

                    // Needs at least one connection in the combined list. Otherwise the index is
                    // out of range.
                    specialCargoLocation = pickupLocations[Random.Range(0, pickupLocations.Count)];
                }

                // Used to get locations from higher as well as lower cargo classes.
                List<Location> possibleLocations = new List<Location>(startloc.Connections[availableLicense].Connections);
                possibleLocations.AddRange(startloc.Connections[Mathf.Clamp(availableLicense - 1, 0, 2)].Connections);

                if (possibleLocations.Contains(specialCargoLocation))   // Remove the special location from the list of possible locations if it is contained in the list, so it can't be chosen as end location
                {
                    // RemoveAll, rather than Remove, is needed because the list can hold the same
                    // location more than once.
                    possibleLocations.RemoveAll(l => l == specialCargoLocation);
                }

                // If the fallback list is also empty, the division and indexing below fail.
                if (possibleLocations.Count == 0)   // Edge case. This occurs when the cargolocation has no connections left, so we need to start one away from cargolocation
                {
                    possibleLocations = new List<Location>(specialCargoLocation.Connections[availableLicense].Connections);

                    // Used to get locations from higher as well as lower cargo classes.
                    possibleLocations.AddRange(specialCargoLocation.Connections[Mathf.Clamp(availableLicense - 1, 0, 2)].Connections);
                }

                // A level-0 player always gets the first candidate, so the very first missions are
                // predictable.
                int index = Account.instance.PlayerLevel == 0 ? 0 : Random.Range(0, possibleLocations.Count);  // Choose a random, to be end location
                float referenceDistance = 0;    // Contains the combined reference distance used for the reward
                float startConnectionsDistance = 0;   // Contains the average distance between the start location and its connections
                float endConnectionsDistance = 0;   // Contains the distance value between cargo and possible end locations

                // The start average uses only the current class's list, not the combined one. That
                // list must be non-empty or the average becomes NaN.
                foreach(Location loc in startloc.Connections[availableLicense].Connections)
                {
                    startConnectionsDistance += (startloc.transform.position - loc.transform.position).magnitude;
                }
                foreach(Location loc in possibleLocations)
                {
                    endConnectionsDistance += (specialCargoLocation.transform.position - loc.transform.position).magnitude;
                }
                startConnectionsDistance /= startloc.Connections[availableLicense].Connections.Count;
                endConnectionsDistance /= possibleLocations.Count;

                // Divisor by license: 0 gives 7.6, 1 gives 5.2, 2 gives 2.8. It reaches 0.4 at
                // license 3 and turns negative above that. The same divisor is used for every
                // distance in this class.
                referenceDistance += startConnectionsDistance / (7.6f - availableLicense * 2.4f);
                referenceDistance += endConnectionsDistance / (7.6f - availableLicense * 2.4f);

                mission.endLocation = possibleLocations[index]; // Assign the chosen end location
                mission.cargoLocation = specialCargoLocation;   // Assign the previously set cargo location
                mission.curTrailer = curTrailer;    // Assign the previously set trailer

                float distance = 0;   //Propper Distance

                // A pickup mission drives two legs, start to cargo and cargo to end. Every other
                // category drives straight from start to end, since cargo sits at the start.
                if (curCategory == MissionCategory.PickUpTrailer)
                {
                    float pickupDistance = (mission.startLocation.transform.position - mission.cargoLocation.transform.position).magnitude;
                    float deliveryDistance = (mission.cargoLocation.transform.position - mission.endLocation.transform.position).magnitude;
                    distance += pickupDistance / (7.6f - availableLicense * 2.4f);
                    distance += deliveryDistance / (7.6f - availableLicense * 2.4f);
                }
                else
                {
                    distance = (mission.startLocation.transform.position - mission.endLocation.transform.position).magnitude;  // Calculate distance
                    distance /= 7.6f - availableLicense * 2.4f;   // Adjust distance according to average speed of truck class
                }


                // This rounded value is what CompleteMission adds to the DriveDistance
                // achievement.
                mission.Distance = Mathf.RoundToInt(distance); // Round to nearest integer

                // Example with a base reward of 100 and license 1: 100*2 = 200, then 200 +
                // (200/3)*1 = 266 using integer division. A distance of 10 against a reference of
                // 20 then gives 133.
                int reward = Constants.instance.BaseRewards[i] * (availableLicense+1); //Because License starts at 0.
                reward += (reward / 3) * availableLicense;
                reward = Mathf.RoundToInt(reward * (distance / referenceDistance));   // Calculate and round final reward
                mission.Reward = reward;    // Assign reward
                // Integer division rounds down, so a reward of 133 gives a video reward of 66.
                mission.VideoReward = reward / 2;   // Assign video reward
                // XP grows geometrically with player level. For example, base 10, modifier 1.1 and
                // level 5 give 16.1, which rounds to 16.
                mission.XPReward = Mathf.RoundToInt(Constants.instance.BaseXPReward * Mathf.Pow(Constants.instance.XpModifier[i], Account.instance.PlayerLevel));   // Calculate and round xp reward
                mission.BreachFee = 25; // Assign breach fee
                mission.curCategory = curCategory;  // Assign current mission category
                mission.CargoClass = availableLicense; // Assign cargo class

                // The flag starts true and is cleared after one use. The Christmas mission is
                // therefore always copied from the first generated mission: DeliveryMissionDay
                // with j = 0.
                if (christmasCompleted)
                {
                    SetChristmasMission(mission);
                    christmasCompleted = false;
                }

                GameData.instance.GeneratedMissions.Add(mission);   // Add to generated missions list
                             
            }
        }
    }

    /// <summary>
    /// This function generated a Christmas mission and adds it to the GameData instance.
    /// </summary>
    public void SetChristmasMission(Mission m)
    {
        // Only the listed fields are copied. curTrailer and Distance keep their defaults; the
        // truck is spawned by StartChristmasMissionAfterLoading instead.
        Mission chris = new Mission();  // New Mission variable
        chris.startLocation = m.startLocation;          // Assign previously generated start location
        chris.endLocation = m.endLocation;              // Assign previously generated end location
        chris.cargoLocation = m.cargoLocation;          // Assign previously generated cargo location
        chris.curCategory = m.curCategory;              // Assign previously generated mission category
        chris.CargoClass = m.CargoClass;                // Assign previously generated cargo class
        chris.MissionTime = m.MissionTime;              // Assign previously generated mission time
        // Only Reward is doubled. VideoReward is copied unchanged, so it is a quarter of the
        // Christmas reward.
        chris.Reward = m.Reward * 2;                    // Double chistmas mission reward
        chris.XPReward = m.XPReward;    // Assign previously generated xp reward
        chris.VideoReward = m.VideoReward;              // Assign previously generated video reward
        chris.BreachFee = m.BreachFee;                  // Assign previously generated breach fee
        chris.WithTruck = 6;                            // Assign truck class required for mission
        chris.isDaily = false;                          // Daily flag is false
        chris.curDaily = null;                          // Assign daily missions null
        chris.isChristmas = true;                       // Christmas flag is true

        GameData.instance.ChristmasMission = chris;     // Assign christmas mission
    }

    /// <summary>
    /// This function generates dailies. There are 3 different dailies, one for every truck class.
    /// </summary>
    public void GenerateDailies()
    {
        // One daily per license class, 0 to 2. AllDailies needs at least three entries.
        GameData.instance.GeneratedDailyMissions.Clear();   // Clear out previously generated dailies
        // The start is looked up through Account's LastLocation index, not GameData.LastLocation
        // as in GenerateMissions.
        Location startloc = LocationManager.instance.Locations[Account.instance.LastLocation];  // Contains starting location

        // curLoc is never reassigned, so every daily loads its cargo at the start location.
        Location curLoc = startloc; // current location
        for(int i = 0; i < 3; i++)  // Iterate per truck license class
        {
            DailyMission daily = Database.instance.AllDailies[i];   // A daily mission is the same every day, but has rewards per day
            int licenseClass = i;    // The daily's license class
            // Uses the same three-prefabs-per-class layout as GenerateMissions.
            GameObject curTrailer = Database.instance.AllTrailers[Random.Range(i * 3, i * 3 + 3)];  // Determing the curTrailer at random

            Mission curMission = new Mission(); // Next mission variable
            curMission.startLocation = startloc;    // Set the previous location as startlocation

            // Ends come only from class i's own connection list, which must be non-empty.
            List<Location> possibleEndLocations = new List<Location>(startloc.Connections[licenseClass].Connections);    // Select possible endlocations

            curMission.endLocation = possibleEndLocations[Random.Range(0, possibleEndLocations.Count)]; // Choose random end location

            //Set the cargo location
            curMission.cargoLocation = curLoc;  // Set curLoc as cargo location

            //Assign the previously selected trailer
            curMission.curTrailer = curTrailer;
            // The daily reward is fixed per day and not scaled by distance. CurrentDay must be a
            // valid index into Rewards.
            int rew = daily.Rewards[daily.CurrentDay]; // Determine reward value based on todays reward from the daily mission

            float dist = 0;                 // Calculate distance between start location and end location
            dist = (curMission.startLocation.transform.position - curMission.endLocation.transform.position).magnitude;      // Calculate distance
            dist /= 7.6f - licenseClass * 2.4f;      // Adjust distance according to average speed of truck class

            curMission.Distance = Mathf.RoundToInt(dist);   // Round the distance
            curMission.Reward = rew;        // Assign reward
            curMission.VideoReward = rew / 2;   // Assign video reward
            curMission.XPReward = 0;        // Daily missions give no XP reward
            curMission.BreachFee = 25;      // Assign breach fee
            curMission.curCategory = MissionCategory.DeliveryMissionDay;     // Assign Standard mission category. This always is the correct category, even when truck of license
            curMission.CargoClass = i;      // Assign cargo class
            curMission.isDaily = true;      // Daily flag is true
            curMission.curDaily = daily;    // Assign current Dailymission
            // The int overload excludes 5, so WithTruck is 2, 3 or 4.
            curMission.WithTruck = Random.Range(2,5);

            GameData.instance.GeneratedDailyMissions.Add(curMission);   // Assign new daily to generated daily mission list
        }
    }

    public void StartChristmasMission() {
        Mission christmas = GameData.instance.ChristmasMission; // Contains the christmas mission

        // The mission is stored before the scene loads so it is available again once loading
        // finishes.
        GameData.instance.UpdateMission(christmas); // Sets all the required parameters for the christmas mission

        MenuManager.instance.StartGame();   // Loads the level
    }

    /// <summary>
    /// This function starts the christmas mission after loading the world has completed
    /// </summary>
    public void StartChristmasMissionAfterLoading(Mission mission) {
        mission.startLocation.myBlock.gameObject.SetActive(true);   // Activate start location block

        GameObject trailer = SpawnManager.instance.SpawnChristmasTruck();   // Spawns experimental gift driving truck
        trailer.transform.position = mission.cargoLocation.CargoSpawn.position; // Teleport truck to required location
        trailer.transform.rotation = mission.cargoLocation.CargoSpawn.rotation; // Teleport truck to required rotation
        // This replaces the prefab reference with the spawned instance, so EndMission destroys the
        // scene object and not the prefab.
        GameData.instance.curMission.curTrailer = trailer;  // Assing spawned truck as current

        GameManager.instance.TrailerParkingSpot.transform.position = trailer.GetComponent<Trailer>().ParkingSpotLocation.position;   // Set parking spot position
        GameManager.instance.TrailerParkingSpot.transform.rotation = trailer.GetComponent<Trailer>().ParkingSpotLocation.rotation;   // Set parking spot rotation
        GameManager.instance.TrailerParkingSpot.SetActive(true);    // Activate parking spot

        GameData.instance.UpdateGPSBlocks(mission.startLocation.myBlock, mission.cargoLocation.myBlock);    // Assign GPS locations

        // Minutes since local midnight, 0..1439. EndMission subtracts this from its own reading.
        startTime = System.DateTime.Now.Hour * 60 + System.DateTime.Now.Minute; // Assign current time to early time, to be used later

        AnalyticsManager.instance.CreateEvent("Mission", "Start: ChristmasMission");    // Assign analytics event
    }

    /// <summary>
    /// This function sets up the scene after loading everything for a normal game mission
    /// </summary>
    public void StartMission(Mission mission)
    {
        if (mission.isChristmas)
        {
            StartChristmasMissionAfterLoading(mission);
            return;
        }

        // All drop-off effects are cleared first, so at most the one enabled below is visible.
        foreach(Location loc in LocationManager.instance.Locations)
        {
            loc.SetDropOff(false);  // Hide all drop off particle effects
        }

        #region Normal Mission

        // SpawnTrailer instantiates from GameData.curMission.curTrailer. It must run while that
        // field still holds the prefab, before it is overwritten with the instance.
        GameObject trailer = SpawnManager.instance.SpawnTrailer();   // Spawn trailer
        trailer.transform.position = mission.cargoLocation.CargoSpawn.position; // Teleport trailer to required position
        trailer.transform.rotation = mission.cargoLocation.CargoSpawn.rotation;   // Teleport trailer to required rotation

        GameData.instance.curMission.curTrailer = trailer;  // Assign a reference to current active trailer

        // In this branch the trailer exists but is hidden, and the player starts already hooked
        // and heading to the end location. PickUpTrailer only logs an error and gets no GPS or
        // drop-off setup.
        if (Account.instance.CurrentTruck == 0) // When currenttruck is 0, this means the lowest license class, when a mission is completed the player will have this class. This will result in a class with which driving every class is possible
        {
            trailer.SetActive(false);   // Hide spawned trailer

            if (GameData.instance.curMission.curCategory == MissionManager.MissionCategory.PickUpTrailer)  // Mission can't be completed with this class, so an error is given
            {
                Debug.LogError("first truck was selected for pickup");
            }
            else
            {
                GameData.instance.UpdateTrailer(trailer.GetComponent<Trailer>());   // Assign current trailer
                GameManager.instance.SetHookedTrailer();    // Sets the scene up to show that the player already hooked onto the trailer

                GameData.instance.curMission.endLocation.SetDropOff(true);  //  Show particle effect at correct drop off point

                GameData.instance.UpdateGPSBlocks(mission.startLocation.myBlock, mission.endLocation.myBlock);  // Assign correct GPS position to the two most important locations
            }

            GameManager.instance.TrailerParkingSpot.SetActive(false);   // Hide the trailerparking spot, since it is not required in this case. This is to prevent accidental confusion
        }
        else
        {            
            GameManager.instance.TrailerParkingSpot.transform.position = trailer.GetComponent<Trailer>().ParkingSpotLocation.position;   // Set parking spot position
            GameManager.instance.TrailerParkingSpot.transform.rotation = trailer.GetComponent<Trailer>().ParkingSpotLocation.rotation;   // Set parking spot rotation
            GameManager.instance.TrailerParkingSpot.SetActive(true);    // Activate parking spot

            GameData.instance.UpdateGPSBlocks(mission.startLocation.myBlock, mission.cargoLocation.myBlock);    // Assign GPS locations
        }

        #endregion
                
        startTime = System.DateTime.Now.Hour * 60 + System.DateTime.Now.Minute; // Assign current time to early time, to be used later
        // For dailies curDaily must be non-null, or building the event text fails.
        AnalyticsManager.instance.CreateEvent("Mission", "Start: " + (mission.isDaily ? "Daily: " + mission.curDaily.CurrentDay + ", Class: " + mission.curDaily.licenseRequired.ToString() : 
            mission.curCategory.ToString()));   // Assign analytics event
    }

    /// <summary>
    /// This function sets the game variables to the correct values to register a mission as completed
    /// </summary>
    public void CompleteMission()
    {
        // Completed must be set before EndMission, because endRent reads it to decide whether to
        // show RentPayment.
        GameData.instance.curMission.Completed = true;  // Flag as completed
        EndMission();   // End mission

        #region Achievements

        #region StandardMissions

        //If it is not a daily, track a mission normally, if it is a daily track as daily
        if (!GameData.instance.curMission.isDaily)
            AchievementManager.instance.IncrementAchievement(AchievementManager.AchievementType.CompleteMission, 1);
        else
            AchievementManager.instance.IncrementAchievement(AchievementManager.AchievementType.DailyMission, 1);

        #endregion StandardMissions

        AchievementManager.instance.IncrementAchievement(AchievementManager.AchievementType.DriveDistance, GameData.instance.curMission.Distance);    // Update mission distance achievement

        #endregion Achievements

    }

    /// <summary>
    /// This function sets the game variables to the correct values to register a mission as failed
    /// </summary>
    public void FailMission()
    {
        GameData.instance.curMission.Completed = false; // Flag mission as failed
        EndMission();   // End mission
    }

    #region rent
    /// <summary>
    /// Resets rentals for active platrent contract
    /// </summary>
    public void endRent()
    {
        // Only a rented truck is handed back. The player drops to truck 0 whether or not the
        // mission succeeded.
        if (truckRented)
        {
            Account.instance.CurrentTruck = 0;
            truckRented = false;
            if (GameData.instance.curMission.Completed)
            {
                RentPayment.SetActive(true);
            }

        }
    }
    #endregion

    /// <summary>
    /// This function is called at the end of a mission
    /// </summary>
    public void EndMission()
    {
        // Runs first so the rental is settled against this mission's Completed flag.
        endRent();  // End the rent

        GameData.instance.curPlayer.UnhookTrailer();    // Unhook the current trailer in order for the player to properly end the mission
        // GenerateMissions reads GameData.LastLocation, so the new start must be stored before
        // regenerating.
        GameData.instance.UpdateLastLocation(GameData.instance.curMission.endLocation); // Set the last location as the activclasse location
        if (GameData.instance.curMission.isDaily)
            GenerateDailies();  // If the current mission is a daily, generate more dailies
        else
            GenerateMissions(); // If it is a standard mission, generated standard missions
   
        // curTrailer holds the spawned instance here, set when the mission started.
        Destroy(GameData.instance.curMission.curTrailer);   // Destroy the active trailer

        EndScreen.instance.ShowEndScreen(); // Show the end screen

        int endTime = System.DateTime.Now.Hour * 60 + System.DateTime.Now.Minute;  // Get current time

        // Adding 1440 keeps the result non-negative across midnight. For example, a start at 23:50
        // (1430) and an end at 00:10 (10) gives (10 - 1430 + 1440) % 1440 = 20 minutes. Missions
        // of a day or more wrap around.
        AchievementManager.instance.IncrementAchievement(AchievementManager.AchievementType.PlayTime, (endTime - startTime + 1440) % 1440); // Add mission time to the timeplayed achievement

        Account.instance.Save();    // Save account
    }

    /// <summary>
    /// This enum contains all the different mission types
    /// </summary>
    public enum MissionCategory
    {
        /// <summary>
        /// The values double as array indices and are produced by casting the loop counter, so keep
        /// them contiguous from 0.
        /// </summary>
        DeliveryMissionDay = 0, 
        DeliveryMissionNight = 1,
        PickUpTrailer = 2,
        Fragile = 3,
    }
}
