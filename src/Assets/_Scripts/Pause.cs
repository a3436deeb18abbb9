/*
 * Pause-menu toggles for muting music and choosing one of three control schemes, kept in step with
 * the settings stored on Account.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pause : MonoBehaviour
{

    public Toggle MuteMusic;

    public Toggle Tilt;
    public Toggle Steering;
    public Toggle Arrows;

    void Start()
    {
        MuteMusic.isOn = (Account.instance.SoundMuted == 1);
        SetToggles();
    }

    public void MutePressed(bool state)
    {
        GameManager.instance.DisableSounds(state);
    }

    public void SetControlType(int type)
    {
        // The int from the UI is cast straight to ControlType, saved, and pushed to
        // InterfaceManager before the toggles are resynced.
        Account.instance.myControlType = (Account.ControlType)type;
        Account.instance.Save();
        InterfaceManager.instance.SetControlType();
        Debug.Log(((Account.ControlType)type).ToString());

        AnalyticsManager.instance.CreateEvent("Controltype", ((Account.ControlType)type).ToString());

        SetToggles();
    }

    private void SetToggles()
    {
        // Each toggle is on only when it matches the stored type.
        Tilt.isOn = Account.instance.myControlType == Account.ControlType.Tilt;
        Steering.isOn = Account.instance.myControlType == Account.ControlType.SteeringWheel;
        Arrows.isOn = Account.instance.myControlType == Account.ControlType.Arrows;
    }
}
