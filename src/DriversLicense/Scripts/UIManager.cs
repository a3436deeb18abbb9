using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {

    public static UIManager instance;

    #region WindowRefs

    //Parent to the popupwindows
    public RectTransform PopupParent;

    [Space(10)]
    public StandardWindow MainMenuWindow;
    public StandardWindow EmployeesWindow;

    public StandardWindow WorldmapWindow;

    #endregion WindowRefs

    //The opened window
    public StandardWindow currOpendWindow;

    public List<StandardWindow> allMainWindows = new List<StandardWindow>();

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Inits the singleton. Sets instance to this instance as long as stance is null.
    /// </summary>
    public void Init()
    {
        if (instance != null) return;

        instance = this;
        CloseAll();
    }

    /// <summary>
    /// Open the MainMenu on start. This is not done in the init, so the start can differ from window to window.
    /// </summary>
    public void Start()
    {
        OpenSpecific(MainMenuWindow);
    }

    /// <summary>
    /// Close all the main windows // Except popups
    /// </summary>
    public void CloseAll()
    {
        for(int i = 0; i < allMainWindows.Count; i++)
        {
            allMainWindows[i].Close();
        }
    }

    /// <summary>
    /// Close and open are Button events, which get called by buttons. Thereby one method for close and one for open.
    /// Close the currently open window
    /// </summary>
    public void CloseCurrentWindow()
    {
        currOpendWindow.Close();
    }

    /// <summary>
    /// Close the specified window
    /// </summary>
    /// <param name="specific"> The window, which should be closed.</param>
    public void CloseSpecific(StandardWindow specific)
    {
        specific.Close();
    }

    /// <summary>
    /// HAS TO BE USED IN ORDER TO OPEN A MAIN WINDOW
    /// Open the specified window and set it to the currently open window
    /// </summary>
    /// <param name="specific"> The window, which should be opened.</param>
    public void OpenSpecific(StandardWindow specific)
    {
        specific.Open();
        currOpendWindow = specific;
    }

}
