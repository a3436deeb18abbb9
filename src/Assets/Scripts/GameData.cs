/*
 * Scene singleton holding the state of the current drive: game mode, mission, truck, trailer, road
 * blocks and dashboard values. The Hour, Minute, Fuel, MaxFuel, Health, MaxHealth, Gear and Speed
 * setters store the value and then call an InterfaceManager hook if a HUD exists. Player writes
 * these values each frame, and the HUD reads them back through the getters. Steering, pedals,
 * lights, blinkers and seat belt are stored without any notification. Trailer and road block
 * changes are passed on to GPS and GPSMap when those exist.
 */
using UnityEngine;
using System.Collections.Generic;

// The drive's state; every change goes through here and is passed on to whoever shows it.
public class GameData : MonoBehaviour
{
    public static GameData instance;

    public enum GameState { Normal, Arcade, FreeRide, Realistic }

    public GameState gameState = GameState.Normal;
    public bool GameStarted;
    public bool IsTutorial;

    public MissionManager.Mission curMission = new MissionManager.Mission();
    public MissionManager.Mission ChristmasMission;
    public List<MissionManager.Mission> GeneratedMissions = new List<MissionManager.Mission>();
    public List<MissionManager.Mission> GeneratedDailyMissions = new List<MissionManager.Mission>();

    public Player curPlayer;
    public Trailer curTrailer;
    public RoadBlock curBlock;
    public RoadBlock startBlock;
    public RoadBlock endBlock;
    public Location LastLocation;
    public Location BaseLocation;

    public WelbeVel.SimpleMissions.MissionManager MissionManager;
    public WelbeVel.SimpleMissions.MissionSave MissionSave;

    public float CurrentSpeedLimit;

    int hour, minute, gear;
    /// <summary>
    /// health and maxHealth start at 9999 until UpdateHealth and UpdateMaxHealth set them, while
    /// fuel starts at 0.
    /// </summary>
    float fuel, maxFuel, health = 9999, maxHealth = 9999, speed;
    float steerInput, throttle, brake;
    bool lightsOn, leftBlinkerOn, rightBlinkerOn, seatBeltOn;

    /// <summary>
    /// Each notifying setter checks this first, so with no InterfaceManager the value is stored and
    /// no hook is called.
    /// </summary>
    static InterfaceManager Hud { get { return InterfaceManager.instance; } }

    public int Hour { get { return hour; } set { hour = value; if (Hud) Hud.TimeChanged(); } }
    public int Minute { get { return minute; } set { minute = value; if (Hud) Hud.TimeChanged(); } }
    public float Fuel { get { return fuel; } set { fuel = value; if (Hud) Hud.FuelChanged(); } }
    public float MaxFuel { get { return maxFuel; } set { maxFuel = value; if (Hud) Hud.MaxFuelChanged(); } }
    public float Health { get { return health; } set { health = value; if (Hud) Hud.HealthChanged(); } }
    public float MaxHealth { get { return maxHealth; } set { maxHealth = value; if (Hud) Hud.MaxHealthChanged(); } }
    /// <summary>
    /// Gear notifies only while curPlayer is set, and Player.Update calls UpdateGear only when the
    /// gear differs.
    /// </summary>
    public int Gear { get { return gear; } set { gear = value; if (Hud && curPlayer) Hud.GearChanged(); } }
    public float Speed { get { return speed; } set { speed = value; if (Hud) Hud.CheckBeeping(); } }

    void Awake()
    {
        // The first GameData to wake stays the instance, and a later one is never registered.
        if (instance != null)
            return;
        instance = this;
    }

    /// <summary>
    /// lastRecordedTime is read as total minutes: 605 gives hour 10 and minute 5.
    /// </summary>
    void Start() { UpdateTime(Account.instance.lastRecordedTime / 60, Account.instance.lastRecordedTime % 60); }

    public void UpdateTime(int newHour, int newMinute)
    {
        // The fields are written directly, so TimeChanged fires once for both values instead of
        // once per property.
        hour = newHour;
        minute = newMinute;
        if (Hud) Hud.TimeChanged();
    }

    /// <summary>
    /// Fuel never goes below zero: UpdateFuel(-3) stores 0.
    /// </summary>
    public void UpdateFuel(float value) { Fuel = Mathf.Max(value, 0); }
    public void UpdateMaxFuel(float value) { MaxFuel = value; }
    public void UpdateHealth(float value) { Health = value; }
    public void UpdateMaxHealth(float value) { MaxHealth = value; }
    public void UpdateGear(int value) { Gear = value; }
    public void UpdateSpeed(float value) { Speed = value; }
    public float GetSpeed() { return speed; }

    /// <summary>
    /// Steering is clamped to -1..1, while throttle and brake are stored as given, and none of
    /// these notify the HUD.
    /// </summary>
    public void UpdateSteerInput(float value) { steerInput = Mathf.Clamp(value, -1, 1); }
    public float GetSteerInput() { return steerInput; }
    public void UpdateThrottle(float value) { throttle = value; }
    public float GetThrottle() { return throttle; }
    public void UpdateBrake(float value) { brake = value; }
    public float GetBrake() { return brake; }

    /// <summary>
    /// These flags have no HUD notification, and Player.SetValues resets all of them to off.
    /// </summary>
    public void SetLights(bool state) { lightsOn = state; }
    public bool IsLightsOn() { return lightsOn; }
    public void SetBlinkers(bool left, bool right) { leftBlinkerOn = left; rightBlinkerOn = right; }
    public bool IsLeftBlinkerOn() { return leftBlinkerOn; }
    public bool IsRightBlinkerOn() { return rightBlinkerOn; }
    public void SetSeatBelt(bool state) { seatBeltOn = state; }
    public bool IsSeatBeltOn() { return seatBeltOn; }
    public void SetCurrentSpeedLimit(float limit) { CurrentSpeedLimit = limit; }

    // The drive works on its own copy: the chosen mission keeps its trailer prefab when the drive spawns and destroys its trailer
    public void UpdateMission(MissionManager.Mission mission) { curMission = (MissionManager.Mission)typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(mission, null); }

    public void UpdateLastLocation(Location location)
    {
        LastLocation = location;
        // Account keeps the location's index in LocationManager.Locations, which is -1 when the
        // location is not in that list.
        Account.instance.LastLocation = LocationManager.instance.Locations.IndexOf(location);
    }

    public void UpdateTrailer(Trailer trailer)
    {
        curTrailer = trailer;
        if (Hud) Hud.TrailerChanged();
        // The map is refreshed only once a current block exists.
        if (GPSMap.instance && curBlock) GPSMap.instance.CurBlockChanged();
    }

    public void UpdateGPSBlocks(RoadBlock start, RoadBlock end)
    {
        // Both ends are stored before SetGPS runs, so the GPS reads the new pair together.
        startBlock = start;
        endBlock = end;
        if (GPS.instance) GPS.instance.SetGPS();
    }

    // Called by WorldManager as the truck moves into another road block; null when the world is cleared
    public void UpdateCurBlock(RoadBlock block)
    {
        curBlock = block;
        // On null the GPS and map are not told and keep their last block.
        if (!block) return;
        if (GPS.instance) GPS.instance.CurBlockChanged();
        if (GPSMap.instance) GPSMap.instance.CurBlockChanged();
    }
}
