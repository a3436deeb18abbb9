/*
 * Drives the city side panel, which has two views. The city view lists a chosen CityInfo's three
 * connection tiers, and the trucker-job view shows one trucker, one job and a live countdown.
 * Every entry point first calls GetDeselected and then GetSelected. So whichever view was open is
 * hidden, currSelected is cleared and the map truck is deselected before the new view appears.
 * PlaceEmpire acts on the city kept in currSelected, so it only has a target after
 * SetCityInspectorValues has run and before the next deselect.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CityInspector : MonoBehaviour
{
    public GameObject myParent;
    public GameObject CityValuesParent;
    public GameObject TruckerJobsParent;
    /// <summary>
    /// Set only by SetCityInspectorValues and cleared by GetDeselected; PlaceEmpire passes it to
    /// setHQ.
    /// </summary>
    CityInfo currSelected;

    [Space(10)]
    public Text cityNameText;
    public Text connectionsLVL1;
    public Text connectionsLVL2;
    public Text connectionsLVL3;
    public Button PlaceEmpireBtn;

    [Space(10)]
    public TruckerSlot customTruckerSlot;
    public JobSlot customJobSlot;
    public Text timeLoc;

    /// <summary>
    /// The deselect/select pair must run before currSelected is assigned, because GetDeselected
    /// nulls it.
    /// </summary>
    public void SetCityInspectorValues (CityInfo info)
    {
        GetDeselected();
        GetSelected();

        cityNameText.text = info.cityName;
        currSelected = info;
        CityValuesParent.SetActive(true);

        RectTransform lvl1Rect = connectionsLVL1.GetComponent<RectTransform>();
        connectionsLVL1.text = string.Empty;
        // Each tier is written as one city name per line, so the text ends with a trailing
        // newline.
        for (int i = 0; i < info.lvl1connections.Length; i++)
        {
            connectionsLVL1.text += (info.lvl1connections[i].cityName + "\n");
        }
        // Grows or shrinks the label's rect height to the text's preferred height, so a long list
        // is not clipped and a short one leaves no gap.
        lvl1Rect.sizeDelta = new Vector2(lvl1Rect.sizeDelta.x, connectionsLVL1.preferredHeight);

        RectTransform lvl2Rect = connectionsLVL2.GetComponent<RectTransform>();
        connectionsLVL2.text = string.Empty;
        for (int i = 0; i < info.lvl2connections.Length; i++)
        {
            connectionsLVL2.text += (info.lvl2connections[i].cityName + "\n");
        }
        lvl2Rect.sizeDelta = new Vector2(lvl2Rect.sizeDelta.x, connectionsLVL2.preferredHeight);

        RectTransform lvl3Rect = connectionsLVL3.GetComponent<RectTransform>();
        connectionsLVL3.text = string.Empty;
        for (int i = 0; i < info.lvl3connections.Length; i++)
        {
            connectionsLVL3.text += (info.lvl3connections[i].cityName + "\n");
        }
        lvl3Rect.sizeDelta = new Vector2(lvl3Rect.sizeDelta.x, connectionsLVL3.preferredHeight);
    }

    public void SetTruckerJobInspector(JobData myJob, TruckerData myTrucker)
    {
        GetDeselected();
        GetSelected();

        TruckerJobsParent.SetActive(true);

        customTruckerSlot.SetData(myTrucker);
        customJobSlot.SetValues(myJob);



        // Started by its string name, which lets it be stopped by name with StopCoroutine.
        StartCoroutine("RefreshTime", myJob);
    }

    IEnumerator RefreshTime(JobData myData)
    {
        while (gameObject.activeSelf)
        {
            // Counts seconds from local day-of-year, hour, minute and second, the same clock
            // timeEnd is measured on. Example: day 10 at 14:30:05 gives 864000 + 52200 + 5 =
            // 916205.
            int timeLeft = myData.timeEnd - ((System.DateTime.Now.DayOfYear * 86400) + (System.DateTime.Now.Hour * 3600) + (System.DateTime.Now.Minute * 60) + (System.DateTime.Now.Second));
            // Renders h:mm:ss, so 3725 seconds shows as 1:02:05. The divisions are integer
            // divisions before Floor.
            timeLoc.text = string.Format("{0:0}:{1:00}:{2:00}", Mathf.Floor(timeLeft / 3600), Mathf.Floor((timeLeft % 3600) / 60), Mathf.Floor((timeLeft % 3600) % 60));

            if(timeLeft < 0)
            {
                GetDeselected();
            }

            yield return new WaitForSeconds(1.0f);
        }
        yield return null;
    }

    public void PlaceEmpire ()
    {
        // The timestamp is stored before setHQ runs, and the button is then hidden so the
        // headquarters can be placed only once from this panel.
        EmpireManager.instance.lastChecked = System.DateTime.Now;
        EmpireManager.instance.setHQ(currSelected);
        PlaceEmpireBtn.gameObject.SetActive(false);
    }

    public void GetSelected ()
    {
        myParent.SetActive(true);
    }

    public void GetDeselected()
    {
        if(Application.isEditor)
            Debug.Log("DESELECT CALLED");

        myParent.SetActive(false);
        CityValuesParent.SetActive(false);
        TruckerJobsParent.SetActive(false);

        currSelected = null;
        MapManager.instance.DeSelectTruck();
    }
}
