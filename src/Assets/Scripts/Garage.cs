/*
 * Runs the truck garage menu. It builds a display-only copy of every database truck under its
 * matching slot transform and lets the player cycle through them. For the selected truck it shows
 * name, cash bonus, equip, buy, license and in-app purchase controls, plus upgrade prices and stat
 * bars. curTruck is the shared cursor: SelectTruck loads it into selectedTruck and redraws
 * everything, calling SelectUpgrade or SetStats. Payments go through ConfirmPurchase with Upgrade
 * or UnlockTruck as the callback; these change the truck's stats, save, and redraw. Previews are
 * built on the first SelectTruck and destroyed by CloseGarage, so each reopening rebuilds them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Garage : MonoBehaviour
{
	/// <summary>
	/// Set only by the first Init call; later calls leave it unchanged.
	/// </summary>
	public static Garage instance;

	public Transform TruckCamera;
	/// <summary>
	/// Index shared by Database.instance.AllTrucks, Trucks and PreviewInstances, so all three must
	/// list trucks in the same order.
	/// </summary>
	private int curTruck = 0;
	/// <summary>
	/// The database's own Player entry, not a preview copy; upgrades and unlocking write straight
	/// into its myStats.
	/// </summary>
	private Player selectedTruck;

	public List<Transform> Trucks = new List<Transform>();
	/// <summary>
	/// Fixed slots: 0 engine, 1 tires, 2 exhaust, the same numbering as curUpgrade.
	/// </summary>
	public List<UpgradeSelectButton> UpgradeButtons = new List<UpgradeSelectButton>();

	private int curUpgrade = 0;

	/// <summary>
	/// Filled by SelectUpgrade and charged by UpgradeSelected.
	/// </summary>
	private int curSoftCost;
	private int curHardCost;

	//UI
	public Text Name;
	public Text BuySoftPrice;
	public Text BuyHardPrice;
	public GameObject LicenseRequired;
	public Text LicenseText;
	public Text SoftPrice;
	public Text HardPrice;
	public GameObject Equipped;
	public GameObject NotEquipped;
	public GameObject BuyButton;
	public GameObject EquipButton;
	public GameObject BuyUpgradesButtons;
	public Button CustomizeButton;
	public GameObject IAPbutton;
	public UnibillMenuItem IAPPack;
	public GameObject GoldBonus;
	public Text GoldTextBonus;

	[Header("Stats")]
	public Sprite StatBoughtSprite;
	public Sprite StatAddedSprite;
	public Sprite StatEmptySprite;
	public Text HorsePowerAmount;
	public List<Image> HorsePowerBlocks;
	public Text AccelerationAmount;
	public List<Image> AccelerationBlocks;
	public Text BrakeAmount;
	public List<Image> BrakeBlocks;
	public Text FuelAmount;

	/// <summary>
	/// One preview per database truck, at the same index.
	/// </summary>
	GameObject[] PreviewInstances;

	[HideInInspector]
	public GameObject CurrentPreviewModel;

	bool VehiclesAreSetup = false;

	/// <summary>
	/// Only the call that claims instance also hides the garage; later calls return at once.
	/// </summary>
	public void Init()
	{
		if(instance != null)
			return;

		instance=this;

		gameObject.SetActive(false);
	}

	void SetupVehicles()
	{
		// Sized by the database count, so Trucks needs at least that many slot entries.
		PreviewInstances = new GameObject[Database.instance.AllTrucks.Count];

		for(int i=0; i<PreviewInstances.Length; i++)
		{
			PreviewInstances[i]=Instantiate(Database.instance.AllTrucks[i].gameObject);
			// The copy is only for display, so its sound, audio listener, collisions, windows and
			// flares are switched off and its audio source is muted.
			PreviewInstances[i].GetComponent<TruckControls.SoundController>().enabled = false;
			PreviewInstances[i].transform.parent = Trucks[i].transform;
			PreviewInstances[i].GetComponent<AudioListener>().enabled = false;
			PreviewInstances[i].GetComponent<Rigidbody>().detectCollisions = false;
			GameObject aWindows= PreviewInstances[i].GetComponent<Player>().Windows;
			if(aWindows != null)
				aWindows.SetActive(false);
			PreviewInstances[i].GetComponent<AudioSource>().mute=true;
			// Zero local position puts each copy exactly on its slot's origin.
			PreviewInstances[i].transform.localPosition = new Vector3(0, 0, 0);
			PreviewInstances[i].GetComponent<Player>().Flares.SetActive(false);
		}
		CurrentPreviewModel = PreviewInstances[0];
		VehiclesAreSetup = true;
	}

	void ClearVehicles()
	{
		// The array still holds the destroyed objects until SetupVehicles replaces it.
		foreach(GameObject go in PreviewInstances)
			Destroy(go);
		VehiclesAreSetup = false;
	}

	public int CurrentVehicleIndex{
		get{
			return curTruck;
		}
	}

	public void OpenGarage()
	{
		// Opening an already open garage does nothing, so its state is not reset.
		if(gameObject.activeSelf)
			return;

		// The garage always opens on the equipped truck.
		curTruck = Account.instance.CurrentTruck;
		SelectTruck();
		SetUpgradeLevels();
		SelectUpgrade(curUpgrade);
		MenuManager.instance.MenuTrucks.SetActive(true);
		MenuManager.instance.MainMenu.SetActive(false);
		gameObject.SetActive(true);

		AnalyticsManager.instance.CreateScreen("Garage");
	}

	public void CloseGarage()
	{

		// Destroying the previews makes the next SelectTruck build them again.
		ClearVehicles();

		MenuManager.instance.MainMenu.SetActive(true);
		gameObject.SetActive(false);
		MenuManager.instance.MenuTrucks.SetActive(false);
	}

	void SetUpgradeLevels()
	{
		UpgradeButtons[0].SetButton(selectedTruck.myStats.EngineUpgradeCounter);
		UpgradeButtons[1].SetButton(selectedTruck.myStats.TiresUpgradeCounter);
		UpgradeButtons[2].SetButton(selectedTruck.myStats.ExhaustUpgradeCounter);
	}

	void DeselectUpgrades()
	{
		foreach(UpgradeSelectButton b in UpgradeButtons)
			b.SetSelection(false);
	}

	/// <summary>
	/// For an unlocked truck, the price of the next level is base price × (counter + 1)²; for
	/// example, EngineSoftPrice 100 at counter 2 costs 100 × 9 = 900. For a locked truck, prices
	/// and curUpgrade stay as they were, and only levels and stats are redrawn. index must be 0, 1
	/// or 2.
	/// </summary>
	public void SelectUpgrade(int index)
	{
		DeselectUpgrades();
		if(selectedTruck.myStats.Unlocked)
		{
			if(index == 0)
			{
				curSoftCost = selectedTruck.myStats.EngineSoftPrice *(int)Mathf.Pow(selectedTruck.myStats.EngineUpgradeCounter+1, 2);
				curHardCost = selectedTruck.myStats.EngineHardPrice *(int)Mathf.Pow(selectedTruck.myStats.EngineUpgradeCounter+1, 2);

				// Level 4 is the cap, so the buy controls are hidden from then on.
				BuyUpgradesButtons.SetActive((selectedTruck.myStats.EngineUpgradeCounter >=4) ? false : true);
			}
			else if(index == 1)
			{
				curSoftCost = selectedTruck.myStats.TiresSoftPrice *(int)Mathf.Pow(selectedTruck.myStats.TiresUpgradeCounter+1, 2);
				curHardCost = selectedTruck.myStats.TiresHardPrice *(int)Mathf.Pow(selectedTruck.myStats.TiresUpgradeCounter+1, 2);

				BuyUpgradesButtons.SetActive((selectedTruck.myStats.TiresUpgradeCounter >=4) ? false : true);
			}
			else if(index == 2)
			{
				curSoftCost = selectedTruck.myStats.ExhaustSoftPrice *(int)Mathf.Pow(selectedTruck.myStats.ExhaustUpgradeCounter+1, 2);
				curHardCost = selectedTruck.myStats.ExhaustHardPrice *(int)Mathf.Pow(selectedTruck.myStats.ExhaustUpgradeCounter+1, 2);

				BuyUpgradesButtons.SetActive((selectedTruck.myStats.ExhaustUpgradeCounter >=4) ? false : true);
			}

			SoftPrice.text = MenuManager.instance.ConvertToMoney(curSoftCost);
			HardPrice.text = MenuManager.instance.ConvertToMoney(curHardCost);

			UpgradeButtons[index].SetSelection(true);
			curUpgrade = index;
		}
		SetUpgradeLevels();
		SetStats();
	}

	/// <summary>
	/// Each stat moves linearly from its Start value toward its End value in fifths of the gap. For
	/// example, Start 200, End 300 and counter 4 give 200 + 20 × 4 = 280. Acceleration follows the
	/// exhaust counter and brake follows the tires counter.
	/// </summary>
	void SetStats()
	{
		float fPower = selectedTruck.myStats.MaxPowerStart + ((selectedTruck.myStats.MaxPowerEnd - selectedTruck.myStats.MaxPowerStart)/5f)*selectedTruck.myStats.EngineUpgradeCounter;
		float fAcceleration = selectedTruck.myStats.EngineInertiaStart + ((selectedTruck.myStats.EngineInertiaEnd - selectedTruck.myStats.EngineInertiaStart)/5f)*selectedTruck.myStats.ExhaustUpgradeCounter;
		float fBrake = selectedTruck.myStats.TiresStart + ((selectedTruck.myStats.TiresEnd - selectedTruck.myStats.TiresStart)/5f)*selectedTruck.myStats.TiresUpgradeCounter;

		HorsePowerAmount.text = Mathf.Round(fPower).ToString();
		AccelerationAmount.text = Mathf.Round(fAcceleration).ToString();
		BrakeAmount.text = Mathf.Round(fBrake).ToString();

		FuelAmount.text = selectedTruck.myStats.MaxFuel.ToString();

		SetBlocks();
	}

	void SetBlocks()
	{
		bool aSelected = false;
		aSelected = (curUpgrade == 0) ? true : false;
		// Bars are paired with categories: power with engine, brake with tires, acceleration with
		// exhaust. Only the bar of curUpgrade shows the next-level preview.
		SetBlock(HorsePowerBlocks, selectedTruck.myStats.EngineUpgradeCounter, aSelected);
		aSelected = (curUpgrade == 1) ? true : false;
		SetBlock(BrakeBlocks, selectedTruck.myStats.TiresUpgradeCounter, aSelected);
		aSelected = (curUpgrade == 2) ? true : false;
		SetBlock(AccelerationBlocks, selectedTruck.myStats.ExhaustUpgradeCounter, aSelected);
	}

	/// <summary>
	/// blocks needs at least five images. Blocks 0 through counter show as bought, so counter 0
	/// already fills one block. On the equipped truck's selected stat, the next block turns green
	/// as a preview. For example, counter 2 gives blocks 0–2 bought, block 3 green and block 4
	/// empty.
	/// </summary>
	void SetBlock(List<Image> blocks, int counter, bool isSelected)
	{
		for(int i=0;i<5;i++)
		{
			if(i <= counter)
			{
				blocks[i].color = Color.white;
				blocks[i].sprite = StatBoughtSprite;
			}
			else
			{
				if(Account.instance.CurrentTruck == curTruck && isSelected)
				{
					if(i == counter + 1)
					{
						blocks[i].color = Color.green;
						blocks[i].sprite = StatAddedSprite;
					}
					else
					{
						blocks[i].color = Color.white;
						blocks[i].sprite = StatEmptySprite;
					}
				}
				else{
					blocks[i].color = Color.white;
					blocks[i].sprite = StatEmptySprite;
				}
			}
		}
	}

	public void UpgradeSelected(bool withSoft)
	{
		int aPrice = (withSoft == true) ? curSoftCost : curHardCost;
		// Upgrade is handed over as the callback, so its effects depend on ConfirmPurchase.
		ConfirmPurchase.instance.HandlePayment(aPrice, withSoft, Upgrade);
	}

	/// <summary>
	/// Raises the counter of the category in curUpgrade, saves, then calls SelectUpgrade to
	/// recompute the next price and hide the buy controls at level 4.
	/// </summary>
	public void Upgrade()
	{
		if(curUpgrade == 0)
		{
			selectedTruck.myStats.EngineUpgradeCounter ++;
			AnalyticsManager.instance.CreateEvent("Truck", "Upgrade: " + selectedTruck.myStats.Name + " Engine " + selectedTruck.myStats.EngineUpgradeCounter);
		}
		else if(curUpgrade == 1)
		{
			selectedTruck.myStats.TiresUpgradeCounter ++;
			AnalyticsManager.instance.CreateEvent("Truck", "Upgrade: " + selectedTruck.myStats.Name + " Tires " + selectedTruck.myStats.TiresUpgradeCounter);
		}
		else if(curUpgrade == 2)
		{
			selectedTruck.myStats.ExhaustUpgradeCounter ++;

			AnalyticsManager.instance.CreateEvent("Truck", "Upgrade: " + selectedTruck.myStats.Name + " Exhaust " + selectedTruck.myStats.ExhaustUpgradeCounter);
		}
		Debug.Log("Currente engine is " + selectedTruck.myStats.EngineUpgradeCounter);

		Database.instance.Save();
		SelectUpgrade(curUpgrade);

		// Requires all three counters at exactly 4, so the achievement is counted on the upgrade
		// that completes the set.
		if(selectedTruck.myStats.EngineUpgradeCounter == 4 && selectedTruck.myStats.TiresUpgradeCounter == 4 && selectedTruck.myStats.ExhaustUpgradeCounter == 4)
		{
			AchievementManager.instance.IncrementAchievement(AchievementManager.AchievementType.FullyUpgradeTruck, 1);
			AnalyticsManager.instance.CreateEvent("Truck", "Upgrade: " + selectedTruck.myStats.Name + " Full Upgrade");
		}
	}

	public void SelectTruck()
	{
		if(!VehiclesAreSetup)
			SetupVehicles();

		selectedTruck = Database.instance.AllTrucks[curTruck];
		Name.text = selectedTruck.myStats.Name;
		// IAP controls start hidden; only the purchase branch below shows them again.
		IAPbutton.SetActive(false);
		IAPPack.gameObject.SetActive(false);

		GoldBonus.SetActive(false);
		if(selectedTruck.myStats.GoldMultiplier > 1)
		{
			// Turns the multiplier into a percentage: 1.5 becomes 0.5, then 50, shown as "50% more
			// Cash!".
			float aPercentage = selectedTruck.myStats.GoldMultiplier;
			aPercentage--;
			aPercentage *= 100;
			GoldBonus.SetActive(true);
			GoldTextBonus.text = aPercentage + "% more Cash!";
		}
			
		// The equipped truck shows upgrade controls; Equipped appears only if the truck can be
		// upgraded.
		if(Account.instance.CurrentTruck == curTruck)
		{
			Equipped.SetActive(selectedTruck.myStats.CanUpgrade);
			NotEquipped.SetActive(false);
			LicenseRequired.SetActive(false);

			BuyUpgradesButtons.SetActive(true);
		}
		else
		{
			Equipped.SetActive(false);
			NotEquipped.SetActive(true);
			BuyUpgradesButtons.SetActive(false);
			// Trucks sold through a store pack hide normal buying. If a scene pack with the
			// matching ID is found it is shown; otherwise the plain IAP button appears. Once the
			// truck is unlocked, Equip replaces both.
			if(selectedTruck.myStats.BoughtByIAP != string.Empty)
			{
				BuyButton.SetActive(false);
				EquipButton.SetActive(false);
				LicenseRequired.SetActive(false);

				UnibillPack aPack = null;
				// Searches only the loaded scene objects, so a pack that is not present falls
				// through to IAPbutton.
				foreach(UnibillPack p in FindObjectsOfType(typeof(UnibillPack)) as UnibillPack[])
				{
					if(p.ID == selectedTruck.myStats.BoughtByIAP)
					{
						aPack = p;
						break;
					}
				}

				if(aPack != null)
				{
					IAPPack.myPack = aPack;
					IAPPack.SetPack();
					IAPPack.gameObject.SetActive(true);
				}
				else{
					IAPbutton.SetActive(true);
				}
					
				if(selectedTruck.myStats.Unlocked)
				{
					IAPbutton.SetActive(false);
					EquipButton.SetActive(true);
				}
			}
			else if(selectedTruck.myStats.Unlocked)
			{
				EquipButton.SetActive(true);
				BuyButton.SetActive(false);
				LicenseRequired.SetActive(false);
				IAPbutton.SetActive(false);
			}
			else
			{
				EquipButton.SetActive(false);
				BuyButton.SetActive(true);
				BuySoftPrice.text = MenuManager.instance.ConvertToMoney(selectedTruck.myStats.SoftCost);
				BuyHardPrice.text = MenuManager.instance.ConvertToMoney(selectedTruck.myStats.HardCost);

				// This only displays the requirement; buying is not blocked here.
				if(selectedTruck.myStats.licenseRequired > Account.instance.License)
				{
					LicenseRequired.SetActive(true);
					LicenseText.text = selectedTruck.myStats.licenseRequired + " License required";
				}
				else
					LicenseRequired.SetActive(false);
			}
		}

		TruckCamera.position = Trucks[curTruck].position;

		// Upgrade selection applies only to the equipped truck; other trucks show stats without
		// highlighting.
		if(Account.instance.CurrentTruck == curTruck)
		{
			SelectUpgrade(0);
		}
		else
		{
			SetStats();
		}

		// A locked truck shows no selected upgrade.
		if(!selectedTruck.myStats.Unlocked)
		{
			DeselectUpgrades();
			SetUpgradeLevels();
		}

		// Hiding every preview first leaves exactly one visible.
		foreach(GameObject go in PreviewInstances)
			go.SetActive(false);

		CurrentPreviewModel = PreviewInstances[curTruck];
		CurrentPreviewModel.SetActive(true);

		if(CustomizeButton != null)
		{
			CustomizeButton.interactable = CurrentPreviewModel.GetComponent<Stats>().CanCustomize;
			// Half transparency dims the button when customizing is off.
			CustomizeButton.GetComponent<CanvasGroup>().alpha = CurrentPreviewModel.GetComponent<Stats>().CanCustomize ? 1.0f : 0.5f;
		}
	}

	public void SetTruckTo(int NewCurrtruck)
	{
		curTruck = NewCurrtruck;
		SelectTruck();
	}
		
	/// <summary>
	/// Steps wrap around the list; with 8 trucks, 7 + 1 goes to 0 and 0 − 1 goes to 7.
	/// </summary>
	public void ChangeTruck(int change)
	{
		curTruck += change;
		if(curTruck == Database.instance.AllTrucks.Count)
			curTruck = 0;
		else if(curTruck < 0)
			curTruck = Database.instance.AllTrucks.Count -1;
		SelectTruck();
	}

	public void BuyTruck(bool withSoft)
	{
		int aPrice = (withSoft == true) ? selectedTruck.myStats.SoftCost : selectedTruck.myStats.HardCost;
		ConfirmPurchase.instance.HandlePayment(aPrice, withSoft, UnlockTruck);
	}

	public void UnlockTruck()
	{
		// A purchase also equips the truck right away.
		Account.instance.CurrentTruck = curTruck;
		selectedTruck = Database.instance.AllTrucks[curTruck];
		selectedTruck.myStats.Unlocked = true;

		Account.instance.Save();
		Database.instance.Save();

		AnalyticsManager.instance.CreateEvent("Truck", "Buy: " + Database.instance.AllTrucks[curTruck].myStats.Name);

		// Indices 5 and 6 start fully upgraded. These counters are set after the Save calls above.
		if(curTruck == 5 || curTruck == 6){
			selectedTruck.myStats.EngineUpgradeCounter = 4;
			selectedTruck.myStats.ExhaustUpgradeCounter = 4;
			selectedTruck.myStats.TiresUpgradeCounter = 4;
		}

		// Redraws the panel now that the truck is owned and equipped.
		SelectTruck();

		AchievementManager.instance.IncrementAchievement(AchievementManager.AchievementType.BuyTruck, 1);
		PlayerPrefs.Save();
	}

	public void EquipTruck()
	{
		// Saving before the redraw lets SelectTruck take the equipped branch for this truck.
		Account.instance.CurrentTruck = curTruck;
		Account.instance.Save();
		SelectTruck();
	}
}
