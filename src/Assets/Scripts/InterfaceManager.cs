/*
 * Drives the in-game driving HUD: it skins the steering, dashboard and pedal graphics for each
 * truck, shows or hides controls by control type, and turns UI events into calls on GameData and
 * its current player. Each frame, Update handles Escape and builds a steering value for arrow or
 * tilt control, which it passes to GameData.UpdateSteerInput. Init must run first to register the
 * static instance and initialise the GPS map. SetInterface then applies the truck skin, selects
 * camera 0 and updates which controls are visible. The methods ending in Changed copy GameData
 * values into labels and sliders when called.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class InterfaceManager : MonoBehaviour
{
	/// <summary>
	/// Set only by the first Init call; later Init calls leave it pointing at the first manager.
	/// </summary>
	public static InterfaceManager instance;
	[System.Serializable]
	public class CustomInterface
	{
		public string Name;
		public Sprite Arrows;
		public Sprite SteeringWheel;
		public Sprite Dashboard;
		public Sprite Gas;
		public Sprite GasPressed;
		public Sprite Brake;
		public Sprite BrakePressed;
	}
	public List<CustomInterface> CustomInterfaces = new List<CustomInterface>();

	//For dynamic interface
	public Image SteeringWheel;
	public Image LeftArrow;
	public Image RightArrow;

	public Image Dashboard;

	public Button GasButton;
	public Button BrakeButton;

	public GameObject HornButton;

	/// <summary>
	/// Set by the arrow button events through UpdateLeftArrow and UpdateRighArrow.
	/// </summary>
	bool leftPressed = false;
	bool rightPressed = false;

	/// <summary>
	/// Latches true once both arrows are released with a nonzero steer, and is cleared again when
	/// an arrow is held.
	/// </summary>
	bool resetSteering = false;

	//Members
	public Text Gear;

	public GPSMap gpsMap;

	public Text TimeLabel;

	public GameObject Stats;

	public List<Image> CameraButtons = new List<Image>();

	public Toggle IndicatorLeftToggle;
	public Toggle IndicatorRightToggle;

	public Toggle MuteSound;

	public Slider Energy;
	public Slider Fuel;
	public Slider Health;
	public Slider DashboardFuel;

	public WorldMap worldMap;

	public void Init()
	{
		if(instance != null)
			return;
		instance = this;
		gpsMap.Init();
	}

	void Start()
	{
	}

	void Update()
	{
		// Escape closes the world map if it is open and opens the pause menu otherwise.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(worldMap.gameObject.activeSelf)
			{
				worldMap.CloseWorldMap();
			}
			else
			{
				OpenPause();
			}
		}

		if(Account.instance.myControlType == Account.ControlType.Arrows)
		{
			float aInput = GameData.instance.GetSteerInput();

			// Pressing right while steering left first snaps to 0, then moves toward 1 at one unit
			// per second, so centre to full lock takes one second. If both arrows are held, both
			// blocks run in the same frame.
			if(rightPressed && GameData.instance.GetSteerInput() < 1)
			{
				if(aInput < 0)
					aInput = 0;

				aInput = Mathf.MoveTowards(aInput, 1, Time.deltaTime);
				resetSteering = false;
			}
			if(leftPressed && aInput > -1)
			{
				if(aInput > 0)
					aInput = 0;

				aInput = Mathf.MoveTowards(aInput, -1, Time.deltaTime);
				resetSteering = false;
			}

			if(!rightPressed && !leftPressed && aInput != 0)
			{
				resetSteering = true;
			}

			// Above 0.1 in magnitude the value returns toward 0 at 1.5 units per second, and
			// anything within 0.2 of centre is then zeroed. For example, 0.6 at 60 fps drops 0.025
			// per frame until it passes below 0.2 and snaps to 0.
			if(resetSteering)
			{
				if(aInput*10 < -1)
				{
					aInput += (Time.deltaTime * 1.5f);
					if(aInput > 0)
						aInput = 0;
				}
				if(aInput*10 > 1)
				{
					aInput -= (Time.deltaTime * 1.5f);
					if(aInput < 0)
						aInput = 0;
				}
				if(aInput*10 > -2 && aInput*10 < 2)
					aInput = 0;
			}

			GameData.instance.UpdateSteerInput(aInput);
		}
		else if(Account.instance.myControlType == Account.ControlType.Tilt)
		{
			// Only the device's x acceleration is used. It is capped at magnitude 1, then doubled,
			// so the steer value ranges from -2 to 2.
			Vector3 aTilt = Vector3.zero;
			aTilt.x = Input.acceleration.x;
			if (aTilt.sqrMagnitude > 1)
				aTilt.Normalize();

			GameData.instance.UpdateSteerInput(aTilt.x * 2);
		}
	}

	public void SetInterface()
	{
		// && binds before ||, so stats are hidden in free ride or in an arcade mission that is not
		// Fragile, and shown otherwise.
		if(GameData.instance.gameState == GameData.GameState.Arcade && GameData.instance.curMission.curCategory != MissionManager.MissionCategory.Fragile || GameData.instance.gameState == GameData.GameState.FreeRide)
			Stats.SetActive(false);
		else
			Stats.SetActive(true);

		// The tutorial always uses skin 4. Otherwise the mission's truck is used, or the account's
		// current truck when WithTruck is -1. The index must lie within CustomInterfaces.
		int aTruckIndex = GameData.instance.IsTutorial ? 4 : ((GameData.instance.curMission.WithTruck ==-1) ? Account.instance.CurrentTruck : GameData.instance.curMission.WithTruck );

		CustomInterface aCustom = CustomInterfaces[aTruckIndex];

		SteeringWheel.sprite = aCustom.SteeringWheel;
		Dashboard.sprite = aCustom.Dashboard;

		LeftArrow.sprite = aCustom.Arrows;
		RightArrow.sprite = aCustom.Arrows;

		GasButton.targetGraphic.GetComponent<Image>().sprite = aCustom.Gas;
		// A fresh SpriteState carries only the pressed sprite, so the button's other state sprites
		// are left empty.
		SpriteState aGasState; aGasState = new SpriteState();
		aGasState.pressedSprite = aCustom.GasPressed;
		GasButton.spriteState = aGasState;

		BrakeButton.targetGraphic.GetComponent<Image>().sprite = aCustom.Brake;
		SpriteState aBrakeState; aBrakeState = new SpriteState();
		aBrakeState.pressedSprite = aCustom.BrakePressed;
		BrakeButton.spriteState = aBrakeState;

		HornButton.SetActive(GameData.instance.curPlayer.myStats.Horn != null);

		// SoundMuted is stored as an int, where 1 means muted.
		MuteSound.isOn = Account.instance.SoundMuted == 1;

		SwitchCamera(0);

		SetControlType();
	}

	public void SetControlType()
	{
		SteeringWheel.gameObject.SetActive(Account.instance.myControlType == Account.ControlType.SteeringWheel);
		LeftArrow.gameObject.SetActive(Account.instance.myControlType == Account.ControlType.Arrows);
		RightArrow.gameObject.SetActive(Account.instance.myControlType == Account.ControlType.Arrows);
	}

	public void UpdateLeftArrow(bool state)
	{
		leftPressed = state;
	}

	public void UpdateRighArrow(bool state)
	{
		rightPressed = state;
	}

	public void MutePressed(bool state)
	{
		GameManager.instance.DisableSounds(state);
	}

	public void LightPressed(bool state)
	{
		GameData.instance.curPlayer.SetFrontLights(state);
		GameData.instance.SetLights(state);
	}

	public void IndicatorLeftPressed(bool state)
	{
		GameData.instance.curPlayer.SetIndicatorLeft(state);
		GameData.instance.SetBlinkers(state, false);
	}

	public void IndicatorRightPressed(bool state)
	{
		GameData.instance.curPlayer.SetIndicatorRight(state);
		GameData.instance.SetBlinkers(false, state);
	}

	public void SeatBeltPressed(bool state)
	{
		GameData.instance.SetSeatBelt(state);
	}

	public void TrailerChanged()
	{
	}

	public void TimeChanged()
	{
		// Zero-pads both parts, so hour 9 and minute 5 show as "09:05".
		TimeLabel.text = ((GameData.instance.Hour < 10) ? "0" : string.Empty) 
						+ GameData.instance.Hour 
						+ ":" 
						+ ((GameData.instance.Minute < 10) ? "0" : string.Empty) 
						+ GameData.instance.Minute;
	}

	public void FuelChanged()
	{
		Fuel.value = GameData.instance.Fuel;
		DashboardFuel.value = GameData.instance.Fuel;
	}

	public void MaxFuelChanged()
	{
		Fuel.maxValue = GameData.instance.MaxFuel;
		DashboardFuel.maxValue = GameData.instance.MaxFuel;
	}

	public void HealthChanged(){
		Health.value = GameData.instance.Health;
	}

	public void MaxHealthChanged(){
		Health.maxValue = GameData.instance.MaxHealth;
		// The value is reassigned because the slider keeps its value within its range, and the
		// range has just changed.
		Health.value = GameData.instance.Health;
	}

	public void GearChanged()
	{
		string aValue="";
		// Gear 0 is reverse and 1 is neutral; higher gears show their number. Leaving reverse
		// stops the reverse beep.
		if(GameData.instance.Gear == 0)
			aValue="R";
		else if(GameData.instance.Gear == 1)
		{
			aValue="N";
			GameData.instance.curPlayer.ReverseBeeping.Stop();
		}
		else
		{
			aValue = GameData.instance.Gear.ToString();
			GameData.instance.curPlayer.ReverseBeeping.Stop();
		}
		Gear.text = aValue;
	}

	public void Unhook()
	{
		GameData.instance.curPlayer.UnhookTrailer();
	}

	public void SwitchCamera(int index)
	{
		GameData.instance.curPlayer.SwitchCamera(index);
		// Every button is reset to white and the chosen one turns green; index must be valid for
		// CameraButtons.
		foreach(Image im in CameraButtons)
			im.color = Color.white;

		CameraButtons[index].color = Color.green;
	}

	public void StartMission()
	{
		MissionScreen.instance.OpenMissionSelection(0);
	}

	public void OpenWorldMap()
	{
		// The world map cannot be opened during the tutorial.
		if(!GameData.instance.IsTutorial)
		{
			worldMap.OpenWorldMap();
		}
	}

	public void OpenPause()
	{
		GameManager.instance.OpenPause();
	}

	public void PlayHorn()
	{
		GameData.instance.curPlayer.PlayHorn();
	}

	public void UpdateThrottle(float input)
	{
		GameData.instance.UpdateThrottle(input);
	}

	public void CheckBeeping()
	{
		if(!GameData.instance.GameStarted)
			return;
		
		if(!GameData.instance.curPlayer.ReverseBeeping.isPlaying && GameData.instance.Gear == 0 && GameData.instance.Speed > 5.0f)
		{
		}
		else if(GameData.instance.curPlayer.ReverseBeeping.isPlaying )
		{
			// A playing reverse beep stops once the truck leaves reverse or slows below speed 5.
			if( GameData.instance.Gear != 0 || GameData.instance.Speed < 5.0f)
			{
				GameData.instance.curPlayer.ReverseBeeping.Stop();
			}
		}
			
	}

	public void UpdateBrake(float input)
	{
		GameData.instance.UpdateBrake(input);

		if(!GameData.instance.curPlayer.ReverseBeeping.isPlaying && input > 0)
		{
		}
		else if(GameData.instance.curPlayer.ReverseBeeping.isPlaying && input <= 0)
		{
			GameData.instance.curPlayer.ReverseBeeping.Stop();
		}

		// Brake lights stay on while any positive brake input is applied.
		GameData.instance.curPlayer.SetBrakeLights(input > 0);
	}
}
