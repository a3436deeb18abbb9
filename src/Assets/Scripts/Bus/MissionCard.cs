/*
 * Fills one mission card's UI from a MissionManager.Mission and toggles its locked and selected
 * overlays.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MissionCard : MonoBehaviour
{
    public Image MissionTitleImage;
    public Image MissionImage;
    public Text Destination;
    public Text Distance;
    public Text Description;
    public Image CargoClass;
    public GameObject Selected;
    public GameObject Locked;
    public MissionManager.Mission curMission;

    public void SetMission(MissionManager.Mission mission)
    {
        curMission = mission;
		Destination.text = curMission.startLocation.gameObject.name + " - " + curMission.endLocation.gameObject.name;
        // CargoClass and the category enum's int value index MissionScreen's sprite arrays
        // directly, so both must lie within those arrays' bounds. The title image is optional.
        CargoClass.sprite = MissionScreen.instance.ClassSprites[mission.CargoClass];
        if (MissionTitleImage != null)
            MissionTitleImage.sprite = MissionScreen.instance.CategorySprites[(int)mission.curCategory];
        // For example, a distance of 120 shows as "120 Kilometer".
        Distance.text = mission.Distance + " Kilometer";
    }

    public void SetLocked(bool state)
    {
        Locked.SetActive(state);
    }

    public void SetSelected(bool state)
    {
        Selected.SetActive(state);
    }
}
