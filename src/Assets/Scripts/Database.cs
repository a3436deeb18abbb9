/*
 * Keeps the game's asset lists and saves per-truck and per-daily progress to PlayerPrefs. Keys are
 * a name plus the item's position in AllTrucks or AllDailies, so reordering those lists moves
 * saved data to other items. The first Database to wake becomes the shared instance and loads
 * saved values straight into the truck stats and daily objects; any later one neither registers
 * nor loads. A separate group of Set/Get...Availability methods keeps one 0/1 flag per material,
 * horn or decal index under its own keys, and the plain getters index the asset lists directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Database : MonoBehaviour
{
    public static Database instance;
    public Sprite HornImage;
    [Header("Game Data")]
    public List<Player> AllTrucks = new List<Player>();
    public List<GameObject> AllTrailers = new List<GameObject>();
    public List<DailyMission> AllDailies = new List<DailyMission>();
    [Header("Matte materials")]
    public List<Material> CarMatteMaterials = new List<Material>();
    public List<Sprite> CarMatteIcons = new List<Sprite>();
    public List<int> CarMatteSoft = new List<int>();
    public List<int> CarMatteHard = new List<int>();
    [Header("Metalic materials")]
    public List<Material> CarMetalMaterials = new List<Material>();
    public List<Sprite> CarMetalIcons = new List<Sprite>();
    public List<int> CarMetalSoft = new List<int>();
    public List<int> CarMetalHard = new List<int>();
    [Header("Horn")]
    public List<AudioClip> HornSounds = new List<AudioClip>();
    public List<string> HornTitles = new List<string>();
    public List<int> CarHornSoft = new List<int>();
    public List<int> CarHornHard = new List<int>();
    [Header("Decal")]
    public List<Sprite> DecalSprites = new List<Sprite>();
    public List<int> DecalSoft = new List<int>();
    public List<int> DecalHard = new List<int>();


	/// <summary>
	/// Any Database that wakes after the first keeps its inspector values and is never loaded.
	/// </summary>
	void Awake ()
    {
        if (instance != null)
        {
            return;
        }
        instance = this;

        Load();
    }

    public void Save ()
    {
        for (int i = 0; i < AllTrucks.Count; i++)
        {
            // Convert.ToInt32 stores true as 1 and false as 0; Load reads it back with
            // Convert.ToBoolean, where any nonzero value is true.
            PlayerPrefs.SetInt("TruckUnlocked" + i, Convert.ToInt32(AllTrucks[i].myStats.Unlocked));
            PlayerPrefs.SetInt("EngineUpgradeCounter" + i, AllTrucks[i].myStats.EngineUpgradeCounter);
            PlayerPrefs.SetInt("TiresUpgradeCounter" + i,  AllTrucks[i].myStats.TiresUpgradeCounter);
            PlayerPrefs.SetInt("ExhaustUpgradeCounter" + i, AllTrucks[i].myStats.ExhaustUpgradeCounter);
            PlayerPrefs.SetInt("MetalMaterial" + i, AllTrucks[i].myStats.MetalMaterial);
            PlayerPrefs.SetInt("MatteMaterial" + i, AllTrucks[i].myStats.MatteMaterial);
            PlayerPrefs.SetInt("DecalGroup" + i, AllTrucks[i].myStats.DecalGroup);
            PlayerPrefs.SetInt("DecalID" + i, AllTrucks[i].myStats.DecalID);
            PlayerPrefs.SetInt("Horn" + i, AllTrucks[i].myStats.CarHorn);
            PlayerPrefs.SetString("Licenseplate" + i, AllTrucks[i].myStats.licensePlate);
        }
    }

    public void SaveDailies ()
    {
        for (int i = 0; i < AllDailies.Count; i++)
        {
            PlayerPrefs.SetInt("CurrentDay" + i, AllDailies[i].CurrentDay);
            PlayerPrefs.SetInt("CooldownStartTime" + i, AllDailies[i].cooldownStartTime);
            PlayerPrefs.SetInt("CooldownStartDay" + i, AllDailies[i].cooldownStartDay);
            // The cooldown flag goes through the same 1/0 bool conversion used for truck unlocks.
            PlayerPrefs.SetInt("CooldownStarted" + i, Convert.ToInt32(AllDailies[i].cooldownStarted));
        }
    }

    public void Load ()
    {
        for (int i = 0; i < AllTrucks.Count; i++)
        {
            AllTrucks[i].myStats.Unlocked = Convert.ToBoolean(PlayerPrefs.GetInt("TruckUnlocked" + i, 0));
            AllTrucks[i].myStats.EngineUpgradeCounter = PlayerPrefs.GetInt("EngineUpgradeCounter" + i, 0);
            AllTrucks[i].myStats.TiresUpgradeCounter = PlayerPrefs.GetInt("TiresUpgradeCounter" + i, 0);
            AllTrucks[i].myStats.ExhaustUpgradeCounter = PlayerPrefs.GetInt("ExhaustUpgradeCounter" + i, 0);
            // Missing keys take these defaults: 0 for upgrade counters and the matte material, and
            // -1 for the metal material and both decal fields.
            AllTrucks[i].myStats.MetalMaterial = PlayerPrefs.GetInt("MetalMaterial" + i, -1);
            AllTrucks[i].myStats.MatteMaterial = PlayerPrefs.GetInt("MatteMaterial" + i, 0);
            AllTrucks[i].myStats.DecalGroup = PlayerPrefs.GetInt("DecalGroup" + i, -1);
            AllTrucks[i].myStats.DecalID = PlayerPrefs.GetInt("DecalID" + i, -1);

            // A truck that cannot be upgraded is always shown with all three counters at 4,
            // whatever was saved. Its license plate and horn are not read, so they keep their
            // inspector values.
            if (AllTrucks[i].myStats.CanUpgrade == false)
            {
                AllTrucks[i].myStats.EngineUpgradeCounter = 4;
                AllTrucks[i].myStats.TiresUpgradeCounter = 4;
                AllTrucks[i].myStats.ExhaustUpgradeCounter = 4;
            }
            else
            {
                AllTrucks[i].myStats.licensePlate = PlayerPrefs.GetString("Licenseplate" + i, "Zenmerex");
                AllTrucks[i].myStats.CarHorn = PlayerPrefs.GetInt("Horn" + i, -1);
            }
        }
        // The first truck is unlocked on every load, even on a fresh install; this line needs
        // AllTrucks to hold at least one entry.
        AllTrucks[0].myStats.Unlocked = true;

        for (int i = 0; i < AllDailies.Count; i++)
        {
            AllDailies[i].CurrentDay = PlayerPrefs.GetInt("CurrentDay" + i , 0);
            AllDailies[i].cooldownStartTime = PlayerPrefs.GetInt("CooldownStartTime" + i, 0);
            // A cooldown start day defaults to -1 when nothing is saved, while the time and
            // current day default to 0.
            AllDailies[i].cooldownStartDay = PlayerPrefs.GetInt("CooldownStartDay" + i, -1);
            AllDailies[i].cooldownStarted = Convert.ToBoolean(PlayerPrefs.GetInt("CooldownStarted" + i, 0));
        }
    }

    public void SetMetalMaterial (int index, bool available)
    {
        // These availability keys ("CarMaterial", "CarMatteMaterial", "CarHorn", "CarDecalGroup")
        // are separate from the per-truck selection keys written by Save.
        PlayerPrefs.SetInt("CarMaterial" + index, available ? 1 : 0);
    }

    public bool GetMetalMaterialAvailability (int index)
    {
        // An index never stored reads as 0 and is reported unavailable; only a stored 1 counts as
        // available.
        return PlayerPrefs.GetInt("CarMaterial" + index, 0) == 1 ? true : false;
    }

    public Material GetMetalMaterial (int index)
    {
        // Indexes the list directly, so an index outside 0..Count-1 throws
        // ArgumentOutOfRangeException; the other asset getters behave the same way.
        return CarMetalMaterials[index];
    }

    public void SetMatteMaterial (int index, bool available)
    {
        PlayerPrefs.SetInt("CarMatteMaterial" + index, available ? 1 : 0);
    }

    public bool GetMatteMaterialAvailability (int index)
    {
        return PlayerPrefs.GetInt("CarMatteMaterial" + index, 0) == 1 ? true : false;
    }

    public Material GetMatteMaterial (int index)
    {
        return CarMatteMaterials[index];
    }

    public void SetHorn (int index, bool available)
    {
        PlayerPrefs.SetInt("CarHorn" + index, available ? 1 : 0);
    }

    public bool GetHornAvailability (int index)
    {
        return PlayerPrefs.GetInt("CarHorn" + index, 0) == 1 ? true : false;
    }

    public AudioClip GetHorn (int index)
    {
        return HornSounds[index];
    }

    public bool GetDecalAvailability (int index)
    {
        return PlayerPrefs.GetInt("CarDecalGroup" + index, 0) == 1 ? true : false;
    }

    public Sprite GetDecal (int index)
    {
        return DecalSprites[index];
    }

    public void SetDecal (int index, bool available)
    {
        PlayerPrefs.SetInt("CarDecalGroup" + index, available ? 1 : 0);
    }
}
