/*
 * Serialized settings with no behaviour of their own, and Player reads MaxFuel, CarHorn and Horn
 * from them.
 */
using UnityEngine;

// A truck's data: shop prices, upgrade ranges and the progress and customization Database saves.
public class Stats : MonoBehaviour {
	public string Name;
	public Account.LicenseType licenseRequired = Account.LicenseType.ClassA;
	public int SoftCost;
	public int HardCost;
	public string BoughtByIAP = string.Empty;
	public float GoldMultiplier = 1f;
	public bool CanUpgrade = true;
	public bool CanCustomize = true;
	/// <summary>
	/// Player.SetValues loads this as both the maximum and the starting fuel.
	/// </summary>
	public int MaxFuel = 100;
	public AudioClip Horn;

	[Header("Upgrades")]
	public int EngineSoftPrice;
	public int EngineHardPrice;
	public int TiresSoftPrice;
	public int TiresHardPrice;
	public int ExhaustSoftPrice;
	public int ExhaustHardPrice;
	public float MaxPowerStart;
	public float MaxPowerEnd;
	public float EngineInertiaStart;
	public float EngineInertiaEnd;
	public float TiresStart;
	public float TiresEnd;

	[Header("Progress")]
	public bool Unlocked;
	public bool inUse;
	public int EngineUpgradeCounter;
	public int TiresUpgradeCounter;
	public int ExhaustUpgradeCounter;

	[Header("Customization")]
	public int MetalMaterial = -1;
	public int MatteMaterial = 0;
	public int DecalGroup = -1;
	public int DecalID = -1;
	/// <summary>
	/// -1 selects the Horn clip above, and 0 or more is an index into Database's horns.
	/// </summary>
	public int CarHorn = -1;
	public string licensePlate = "Zenmerex";
}
