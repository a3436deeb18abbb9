/*
 * Runs one driving session: OnEnable registers the first instance, disables the camera presets and
 * initializes the UI parts. StartGameAfterLoading saves, picks and spawns the player truck by
 * mode, builds the world, starts the mission and sets the clock. ResetWorld undoes this and stores
 * the clock back into Account. Pause freezes time and mutes. Mute never unmutes while the
 * account's sound setting is muted.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TruckControls;

public class GameManager : MonoBehaviour {
	public static GameManager instance;
	private CarCameras curCam;
	public CarCameras mainCamera;
	public CarCameras gpsCamera;
	/// <summary>
	/// Camera presets; they stay disabled, and SetCamera only copies their settings into
	/// mainCamera.
	/// </summary>
	public List<CarCameras> CarCameras = new List<CarCameras>();
	public InterfaceManager interfaceManager;
	public EndScreen endScreen;
	public GameObject Pause;
	public FuelShop fuelShop;
	public FuelShop emergencyFuel;
	public GameObject TrailerParkingSpot;
	public TutorialManager myTutorialManager;

	void OnEnable () {
		// A second instance returns before any Init call, so only the first one sets up the UI.
		if (instance != null) return;
		instance = this;
		
		foreach (var cam in CarCameras){
			cam.enabled = false;
		}
		
		interfaceManager.Init();
		endScreen.Init();
		fuelShop.Init();
		emergencyFuel.Init();
		Pause.SetActive(false);
	}
	
	

	void Start () {
		//Setup all Scripts
		StartGameAfterLoading();
		// StartGameAfterLoading called Mute(false); this applies the saved setting, pausing audio
		// when SoundMuted is 1.
		Mute(Account.instance.SoundMuted == 1);
	}

	void Update () {
		if ( Input.GetKeyDown( KeyCode.Escape ) )
		{
			// Escape only closes the pause screen; it never opens it.
			if (Pause.activeSelf) ClosePause();
		}
	}

	public void DisableSounds(bool state){
		//save to Account
		Account.instance.SoundMuted = state?1:0;
		Account.instance.Save();
		Mute(state);
	}
	
	public void Mute (bool state) {
		// Unmuting is refused while the account is muted: with SoundMuted 1, ClosePause leaves
		// audio paused.
		if (!state && Account.instance.SoundMuted == 1) return;
		AudioListener.pause = state;
	}

	public void StartGame(){
		StartGameAfterLoading();
	}
	public void StartGameAfterLoading(){
		Account.instance.Save();
		Database.instance.Save();
		PlayerPrefs.Save();
		Mute(false);
		MenuManager.instance.SetGame();
				
		LocationManager.instance.SetLocations();

		//FIRST OF ALL: Spawn StartingamePlayer
		if (GameData.instance.IsTutorial) {
			myTutorialManager.StartTutorialAfterLoading();
		}

		// The tutorial always uses truck 4; otherwise the mission's WithTruck is used, and -1
		// means the account's current truck, e.g. CurrentTruck 2 gives AllTrucks[2].
		int truckIndex = GameData.instance.IsTutorial ? 4 : (GameData.instance.curMission.WithTruck == -1 ? Account.instance.CurrentTruck : GameData.instance.curMission.WithTruck);
		GameObject playerTruck = Instantiate (Database.instance.AllTrucks[truckIndex].gameObject,
															Vector3.zero,
															Quaternion.identity);
		Debug.Log("Player : " + playerTruck);
		
		Transform SpawnPosition;
		if (!GameData.instance.IsTutorial) {
			SpawnPosition = null;

			//STANDARD STATE, MODE ARCADE / NORMAL
			//-> NO TRAILER, JUST SPAWN AT STARTPOINT && FOLLOW MISSION
			if (GameData.instance.gameState == GameData.GameState.Arcade || GameData.instance.gameState == GameData.GameState.Normal) {
				GameData.instance.MissionManager.StartMission();
				SpawnPosition = GameData.instance.MissionManager.CurrentMission.GetStartPoint;
			} 
				
			//STATE FREERIDE - START AT LOCATION WITHOUT TRAILER
			else {
				SpawnPosition = GameData.instance.LastLocation.PlayerStart;
				GPSMap.instance.ResetGPSMap();
			}
		}
			
		//DONT SPAWN SOMEWHERE SPECIAL BUT ON PARKINGLOT
		else {
			Debug.Log("test");
			SpawnPosition = GameData.instance.LastLocation.PlayerStart;
			Debug.Log("Is In Tutorial - SpawnPosition : " + SpawnPosition);
		}
			
		//--setting Player Position
		playerTruck.transform.position = SpawnPosition.position;
		playerTruck.transform.rotation = SpawnPosition.rotation;

		GameData.instance.curPlayer = playerTruck.GetComponent<Player>();
		GameData.instance.curPlayer.SetValues();
		
		//WorldManager		
		WorldManager.instance.SetWorld();
		// Realistic missions start here, after the world is set, while Arcade and Normal missions
		// were started before spawning to get their start point.
		if (GameData.instance.gameState == GameData.GameState.Realistic && !GameData.instance.IsTutorial)
			MissionManager.instance.StartMission(GameData.instance.curMission);
		// lastRecordedTime is minutes of the day: 605 gives Hour 10 and Minute 5.
		GameData.instance.Hour = Account.instance.lastRecordedTime/60;
		GameData.instance.Minute = Account.instance.lastRecordedTime%60;
		TimeManager.instance.InitSun();
		InterfaceManager.instance.SetInterface();
		
		// Resets a time scale that the pause screen may have left at 0.
		Time.timeScale = 1;
		
		GameData.instance.GameStarted = true;

		if (GameData.instance.gameState == GameData.GameState.FreeRide) {
			AchievementManager.instance.IncrementAchievement(AchievementManager.AchievementType.FreeRide, 1);
		}
		
		AnalyticsManager.instance.CreateScreen(GameData.instance.gameState.ToString());
		if (Account.instance.NoAds != 1) AdsManager.Instance.bannerAd.Show();
	}

	public void QuitGame(){
		ResetWorld();
		QuitGameAfterLoading();
		SidarLoadingScreen.LoadingScreen.Instance.Load("Menu");
	}
	
	//RESET WORLD and Leaving GameState
	public void ResetWorld(){
		GameData.instance.GameStarted = false;
		// Requires a spawned player; the trailer reference is read before curMission is cleared
		// below.
		GameObject playerTruck = GameData.instance.curPlayer.gameObject;
		GameObject trailer = null;
		if (GameData.instance.curMission != null) {
			trailer = GameData.instance.curMission.curTrailer;
		}
		
		GameData.instance.curMission = null;
		WorldManager.instance.ClearWorld();

		GameData.instance.curPlayer = null;
		GameData.instance.curTrailer = null;
		
		if (playerTruck)
			Destroy(playerTruck);
		if (trailer)
			Destroy(trailer);

		Time.timeScale = 1;
		
		//MapGPS
		gpsCamera.gameObject.SetActive(false);
		gpsCamera.target = null;
		
		foreach (Location loc in LocationManager.instance.Locations){
			loc.SetDropOff(false);
		}
		GPS.instance.ResetGPS();
		GPSMap.instance.ResetGPSMap();
		
		
		GameData.instance.UpdateMaxHealth(9999);
		GameData.instance.UpdateHealth(9999);
		
		// Inverse of the conversion at start: 10:05 is stored as 605.
		Account.instance.lastRecordedTime = GameData.instance.Hour * 60 + GameData.instance.Minute;
		Account.instance.Save();
		
		//hide banner
		AdsManager.Instance.bannerAd.Hide();
	}

	public void QuitGameAfterLoading(){
		MenuManager.instance.SetMenu();
		
	}
	
	public void OpenFuelShop(){
		fuelShop.OpenFuelShop(false);
	}

	public void OpenEmergencyFuel () {
		emergencyFuel.OpenFuelShop(true);
		AnalyticsManager.instance.CreateEvent("Fuel","Out of Fuel");
	}

	public void OpenPause(){
		FadeManager.instance.DoFade(null,Pause.GetComponent<CanvasGroup>(),null);
		// Zero time scale freezes physics and time-scaled updates until ClosePause sets it back to
		// 1.
		Time.timeScale = 0;
		Mute(true);
		Account.instance.Save();
		Database.instance.Save();
	}
	public void ClosePause(){
		FadeManager.instance.DoFade(Pause.GetComponent<CanvasGroup>(),null,null);
		Time.timeScale = 1;
		Mute (false);
	}
	
	/// <summary>
	/// Only health below zero ends the run: Health 10 with damage 10 leaves 0 and continues, damage
	/// 12 gives -2, marks the mission failed and shows the end screen, so curMission must exist
	/// then.
	/// </summary>
	public void GetDamage(float damage){
		float newHealth = GameData.instance.Health-damage;
		if (newHealth < 0){
			GameData.instance.Health = newHealth;
			GameData.instance.curMission.Completed = false;
			EndScreen.instance.ShowEndScreen();
		} else {
			GameData.instance.UpdateHealth(newHealth);
		}
	}
	
	public void HookTrailer(){
		if (GameData.instance.IsTutorial) {
			Debug.Log("Tutorialstate is: " + TutorialManager.instance.GetTutState());
			GameData.instance.curPlayer.HookTrailer(GameData.instance.curMission.curTrailer.GetComponent<Trailer>());
		} else if ( Account.instance.CurrentTruck == 0 ){
			GameData.instance.UpdateTrailer(GameData.instance.curMission.curTrailer.GetComponent<Trailer>());
			instance.SetHookedTrailer();
			GameData.instance.curMission.cargoLocation.SetDropOff(false);
			GameData.instance.curMission.endLocation.SetDropOff(true);
			GPSMap.instance.CurBlockChanged();
			Debug.Log ("Update GPS with: " + GameData.instance.curMission.cargoLocation.myBlock.name + " and " + GameData.instance.curMission.endLocation.myBlock.name);
			GameData.instance.UpdateGPSBlocks(GameData.instance.curMission.cargoLocation.myBlock,GameData.instance.curMission.endLocation.myBlock);
		} else {
			GameData.instance.curPlayer.HookTrailer(GameData.instance.curMission.curTrailer.GetComponent<Trailer>());
		}
	}

	public void SetHookedTrailer(){
		float mult = 1f;
		// Fragile cargo halves the trailer's health: 200 gives max and current health 100.
		if (GameData.instance.curMission != null && GameData.instance.curMission.curCategory == MissionManager.MissionCategory.Fragile) mult = 0.5f;
		GameData.instance.UpdateMaxHealth(GameData.instance.curTrailer.Health * mult);
		GameData.instance.UpdateHealth(GameData.instance.curTrailer.Health * mult);
	}

	/// <summary>
	/// Copies the preset's settings into mainCamera instead of switching cameras; with no player
	/// nothing changes, and index must be within CarCameras.
	/// </summary>
	public void SetCamera(int index, Transform target){
		Debug.Log("Index: "+index);
		if (GameData.instance.curPlayer == null) return;
		curCam = CarCameras[index];
		mainCamera.target = target;
		mainCamera.mycamera = curCam.mycamera;
		mainCamera.distance = curCam.distance;
		mainCamera.height = curCam.height;
		mainCamera.yawAngle = curCam.yawAngle;
		mainCamera.pitchAngle = curCam.pitchAngle;
		mainCamera.rotationDamping = curCam.rotationDamping;
		mainCamera.heightDamping = curCam.heightDamping;
		mainCamera.OrbitAngle = curCam.OrbitAngle;
		mainCamera.MayOrbit = curCam.MayOrbit;
		mainCamera.PauseFollowTime = curCam.PauseFollowTime;
	}
}
