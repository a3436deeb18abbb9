using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// This script takes care of the tutorial scene and gameplay which comes with it.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public static TutorialManager instance; // Singleton instance
    public List<GameObject> TutorialWindows = new List<GameObject>();   // Contains the tutorial windows (4 windows at the start of the tutorial scene)
    public List<GameObject> EmpireTutorial = new List<GameObject>();    // Contains the tutorial windows for the empire tutorial (unused)

    private bool isActive = false;  // Determines wether the tutorial scene is active
    private GameObject curTutorialWindow;   // Contains the tutorial windows
    private int EmpiretutState = 0;

    [Header("World stuff")]
    public GameObject TutorialWorld;    // Contains the tutorial prefab
    public Transform PlayerSpawn;   // Contains the player spawn point
    public RoadBlock StartBlock;    // Contains a reference to the start roadblock of the tutorial level
    public RoadBlock EndBlock;  // Contains a reference to the last roadblock of the tutoral level
    private int tutState = 0;   // Contains tutorial world state (Players need to do stuff in the world before certain tutorial window show up, so this variable keeps track of that)
    private bool closeCurWindow = false;    // Contains wether the current window needs to be closed, automatically at end of window display timer

    [Header("Locations")]
    public Transform LearnParkLocation; // Contains reference to location where the player has to park
    public Transform CargoSpawnLocation; // Contains reference to spawn location for the cargo trailer
    public Transform CargoDropLocation; // Contains reference to drop off location for the cargo trailer
    public GameObject ParkingTrigger;   // Contains a reference to the trigger instance for the parking location
    public GameObject CargoTrigger; // Contains a reference to the trigger instance for cargo pickup location
    public GameObject FuelTrigger;  // Contains a reference to the trigger instance for fuel pumt location
    public GameObject DropInstructionTrigger;   // Contains a reference to the trigger instance for cargo drop off location

    [Header("Interface stuff")]
    // These elements contain a reference to the elements that need to be invisible in the tutorial and visible in normal game
    public GameObject GPSMap;
    public GameObject Viewports;
    public GameObject TimeWindow;
    public GameObject Stats;

    private void OnEnable()
    {
        Init();
    }

    /// <summary>
    /// This resets the singleton instance, in order to ensure a new one is ready for correct display
    /// </summary>
    public void Init()
    {
        // Only the first TutorialManager is kept. Re-enabling that same object skips this too, so
        // ResetUI here runs only once.
        if (instance != null) return;   // Only on startup, the instance is null

        Debug.Log("Set new tutorial instance");

        instance = this;    // Set new instance
        gameObject.SetActive(true); // This is not required since any call to a monobehaviour instance might cause the the script to reactive itself anyway, but is used for ensuring stability
        ResetUI();  // Reset the interface
    }

    public void Awake()
    {
    }

    #region Scripts
    /// <summary>
    /// This resets the whole scene to a clean state
    /// </summary>
    public void Reset()
    {
        // curMission becomes a new Mission with default fields (WithTruck -1). Any trailer
        // reference it held is dropped, not destroyed.
        GameData.instance.IsTutorial = false;   // Say that this is no longer the tutorial

        GameData.instance.curMission = new MissionManager.Mission();    // Recreate new mission
        ResetUI();  // Reset the interface
    }

    /// <summary>
    /// This resets all of the UI elements in the tutorial scene
    /// </summary>
    public void ResetUI()
    {
        foreach (GameObject go in TutorialWindows)
        {
            if (go != null)
            {
                go.SetActive(false);    // Reset tutorial window states
            }
        }
        foreach (GameObject go in EmpireTutorial)
        {
            if (go != null)
            {
                go.SetActive(false);    // Reset empire tutorial window states
            }
        }
    }

    /// <summary>
    /// This function is called when the tutorial is started
    /// </summary>
    public void StartTutorial()
    {
        Debug.Log("StartTutorial");
        Reset();    // Reset the game state

        tutState = 0;   // Start from the beginning of the tutorial
        isActive = true;    // Tutorial is now active
        // Unlike ResetUI, this loop does not skip null entries.
        foreach (GameObject tut in TutorialWindows) // Hide all inactive tutorial windows
        {
            tut.SetActive(false);
        }
        // tutState is 0 here, so the first tutorial window opens.
        ShowNextTutorial(); // Show the next tutorial and wait for the player to continue with tutstate
        AnalyticsManager.instance.CreateEvent("Tutorial", "Start"); // Update analytics
        AnalyticsManager.instance.CreateScreen("Tutorial"); // Update analytics
    }

    /// <summary>
    /// This function starts the second tutorial of the game and is actually never called
    /// </summary>
    public void StartEmpireTutorial()
    {
    }

    /// <summary>
    /// This is called when the player quits the tutorial
    /// </summary>
    public void QuitTutorial()
    {
        Debug.Log("QuitTutorial");
        GameData.instance.IsTutorial = false;   // Say that this is no longer the tutorial
        // The name must match the method exactly for a timed CloseAndNext call to be cancelled.
        CancelInvoke("CloseAndNext");
        foreach (GameObject tut in TutorialWindows)     // Hide all tutorial windows
        {
            tut.SetActive(false);
        }
    }

    /// <summary>
    /// This is called when a new tutorial window needs to be shown
    /// </summary>
    public void ShowNextTutorial()
    {
        ResetUI();  // Start by resetting the interface
        // tutState must stay below TutorialWindows.Count.
        OpenTutorialWindow(TutorialWindows[tutState]);  // Show the tutorial window corresponding with the current tutorial state
    }

    /// <summary>
    /// This shows the next part of the empire tutorial (unused)
    /// </summary>
    public void showNextEmpireTut()
    {
        ResetUI();
    }

    /// <summary>
    /// Returns the current tutorial state
    /// </summary>
    /// <returns></returns>
    public int GetTutState()
    {
        return tutState;
    }

    /// <summary>
    /// This opens a tutorial window
    /// </summary>
    /// <param name="tut"></param>
    void OpenTutorialWindow(GameObject tut)
    {
        // This branch needs curTutorialWindow set by an earlier call; on the very first open it is
        // still null.
        if (FadeManager.instance.inTransition)  // Check if a transition is already active, in that case cancel current and reactivate tutorial window faded in
        {
            curTutorialWindow.SetActive(false);
            FadeManager.instance.DoFade(null, tut.GetComponent<CanvasGroup>());
        }
        else if (closeCurWindow) // Check if current window needs to be faded out if active, if so, fade in next window afterwards
        {
            // closeCurWindow is set by CloseAndNext, so the outgoing window fades out before the
            // next fades in.
            FadeManager.instance.DoFade(curTutorialWindow.GetComponent<CanvasGroup>(), tut.GetComponent<CanvasGroup>());
        }
        else   // No transition active and no fade needed, just fade new tutorial window normally
        {
            FadeManager.instance.DoFade(null, tut.GetComponent<CanvasGroup>());
        }

        curTutorialWindow = tut;    // Update current tutorial window
        closeCurWindow = false; // Current tutorial window does not need to close
    }

    /// <summary>
    /// This closes a tutorial window manually when activated
    /// </summary>
    public void CloseTutorialWindow()
    {
        // A click during a fade is ignored without advancing tutState.
        if (FadeManager.instance.inTransition) return;  // Just exit when already in transition
        
        FadeManager.instance.DoFade(curTutorialWindow.GetComponent<CanvasGroup>(), null);   // Start normal fadeout

        // tutState is advanced before the switch, so each case matches the state being entered.
        tutState++; // Update tutorial state to next position when this function gets called

        switch (tutState)   // Do some scriptting in world here, for example starting timer or stopping game
        {
            // Closing the first window loads the tutorial scene. StartTutorialAfterLoading then
            // resumes at state 1.
            case 1:
                SetTutorial();
                break;
            case 5:
                InterfaceManager.instance.SwitchCamera(4);
                break;
            // States 6 to 8 restore normal time scale and sound.
            case 6:
                InterfaceManager.instance.SwitchCamera(0);
                Time.timeScale = 1;
                GameManager.instance.Mute(false);
                break;
            case 7:
                Time.timeScale = 1;
                GameManager.instance.Mute(false);
                break;
            case 8:
                Time.timeScale = 1;
                GameManager.instance.Mute(false);
                break;
        }
        closeCurWindow = false; // Current window doesn't need to be
    }

    /// <summary>
    /// This closes a window in the empire tutorial and is actually never called
    /// </summary>
    public void CloseEmpireWindow()
    {
    }

    /// <summary>
    /// This closes a tutorial window and shows the next on automatically. It saves the user the action to press a button
    /// </summary>
    public void CloseAndNext()
    {
        if (FadeManager.instance.inTransition) return;  // Return when already in transition

        // Unlike CloseTutorialWindow, this path skips the scripted world actions in the switch.
        tutState++; // Update tutorial state

        closeCurWindow = true;  // Activate current window close

        ShowNextTutorial(); // Trigger showing next window
    }

    /// <summary>
    /// This closes the empire windows and directly shows the next automatically (unused)
    /// </summary>
    public void EmpireCloseAndNext()
    {
    }

    /// <summary>
    /// This fades in an empire tutorial window (unused)
    /// </summary>
    /// <param name="tut"></param>
    void OpenEmpireTutorial(GameObject tut)
    {
    }
    #endregion

    /// <summary>
    /// This sets the scene ready for tutorial play
    /// </summary>
    public void SetTutorial()
    {
        GameData.instance.IsTutorial = true;    // Assign new state
        MenuManager.instance.StartGame();   // This loads the scene
    }

    /// <summary>
    /// This is called after the tutorial scene has been loaded
    /// </summary>
    public void StartTutorialAfterLoading()
    {
        Viewports.SetActive(false); // Hide interface element
        TimeWindow.SetActive(false);    // Hide interface element
        // The tutorial always uses trailer index 0, the first class-0 prefab.
        GameObject trailer = Instantiate(Database.instance.AllTrailers[0], CargoSpawnLocation.position, CargoSpawnLocation.rotation);  // Spawn the cargo trailer at its spawn location
        GameData.instance.curMission.curTrailer = trailer;
        // Only the parking spot position is set here; its rotation is left as it was.
        GameManager.instance.TrailerParkingSpot.transform.position = trailer.GetComponent<Trailer>().ParkingSpotLocation.position;   // The truck hooks it at its parking spot
        GameManager.instance.TrailerParkingSpot.SetActive(true);
        // Matches the state CloseTutorialWindow left when it triggered the scene load.
        tutState = 1;   // Start from first tutorial window
        isActive = true;    // Say that the tutorial is actively running
        ShowNextTutorial(); // Show next tutorial window
    }

    /// <summary>
    /// This is called when the player hooks onto the trailer
    /// </summary>
    public void HookTrailer()
    {
        if (!isActive) return;  // Do nothing when not tutorial scene is active

        // Only the state that waits for hooking reacts; later hooks do nothing.
        if (tutState != 5) return;  // Only call this when tutstate is 5

        OpenTutorialWindow(TutorialWindows[tutState]);  // Open the next tutorial window, it is basically the same as the displayed window but with different text and a next button
    }

    #region EndTutorial
    /// <summary>
    /// This is called when the player has completed the tutorial entirely
    /// </summary>
    public void TutorialCompleted()
    {
        Debug.Log("Completed");
        AchievementManager.instance.IncrementAchievement(AchievementManager.AchievementType.TutorialComplete, 1);    // Update achievement
        // Saved before Reset, so completion is stored even though the mission and UI are cleared
        // afterwards.
        Account.instance.TutorialCompleted = 1; // Set to true
        Account.instance.Save();    // Save account
        Reset();    // Reset world
        GameData.instance.IsTutorial = false;   // Say that this is no longer the tutorial

        // Restores the two elements hidden by StartTutorialAfterLoading.
        Viewports.SetActive(true);  // Activate interface element
        TimeWindow.SetActive(true); // Activate interface element

        AnalyticsManager.instance.CreateEvent("Tutorial", "Finish");    // Update analytics
        GameManager.instance.QuitGame();    // Do quit actions
    }

    /// <summary>
    /// This function is deprecated and is an artifact from an idea that was sort of played out, but couldn't be implemented in time
    /// </summary>
    public void HireATrucker()
    {
    }

    /// <summary>
    /// This function is deprecated and is an artifact from an idea that was sort of played out, but couldn't be implemented in time
    /// </summary>
    public void SendOnMission()
    {
    }

    /// <summary>
    /// This function ends and resets the empire tutorial (unused)
    /// </summary>
    public void EndEmpireTut()
    {
    }
    #endregion
}
