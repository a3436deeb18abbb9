/*
 * Offers a free gold popup at most once per day, starting from the second Start. The first Start
 * only sets the counter. Watching the video ad grants 10 hard currency, saves the account,
 * refreshes the top bar and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class FreeGoldPopup : MonoBehaviour {

    public GameObject Canvas;
	
	void Start () {
        int counter = PlayerPrefs.GetInt("FreeGoldCounter", 0);

        if (counter == 1) {
            int currentDay = System.DateTime.Now.DayOfYear;

            if (currentDay != PlayerPrefs.GetInt("FreeGoldDay", -1)) {
                Show();
            }
        } else {
            PlayerPrefs.SetInt("FreeGoldCounter", 1);
        }
	}

    void Show () {
        // The day is recorded when the popup is shown, so closing it without watching still uses
        // up that day.
        PlayerPrefs.SetInt("FreeGoldDay", System.DateTime.Now.DayOfYear);
        Canvas.SetActive(true);
    }

    public void ShowVideo() {
        VideoAdHandler.instance.ShowAdvertisement(OnComplete);
    }

    public void OnComplete() {

        Account.instance.HardCurrency += 10;
        Account.instance.Save();
        MenuManager.instance.topBar.UpdateTopBar();
        AnalyticsManager.instance.CreateEvent("Video Reward", "Free Gold Popup");
        Close();
    }


    public void Close() {
        Canvas.SetActive(false);
    }
}
