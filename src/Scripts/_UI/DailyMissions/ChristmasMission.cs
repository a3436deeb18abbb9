/*
 * Drives a mission card that needs a pack purchase and locks after each play. SetCard runs on
 * every enable. It loads the cooldown and purchase flags from PlayerPrefs and toggles the Locked,
 * NotPurchased and Purchased overlays. PlayedMission stores the start day and time. FixedUpdate
 * unlocks the card once the day of year changes and otherwise updates the countdown. PlayMission
 * does nothing while locked, starts a purchase if the pack isn't owned, and otherwise starts the
 * mission.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ChristmasMission : MonoBehaviour {

    public GameObject NotPurchased;
    public GameObject Purchased;
    public GameObject Locked;
    public Text Timer;

    /// <summary>
    /// Stored as seconds since midnight, in the range 0 to 86399.
    /// </summary>
    int cooldownStartTime;
    int cooldownStartDay;
    int cooldownStarted;
    int hasPurchased;

    public UnibillPack myPack;

    private void OnEnable() {
        SetCard();
    }

    public void SetCard () {
        cooldownStarted = PlayerPrefs.GetInt("ChristmasCooldownStarted", 0);
        cooldownStartDay = PlayerPrefs.GetInt("ChristmasCooldownStartDay", 0);
        cooldownStartTime = PlayerPrefs.GetInt("ChristmasCooldownStartTime", 0);
        Locked.SetActive(cooldownStarted == 1);

        // Only the values 0 and 1 show an overlay. Any other stored value hides both.
        hasPurchased = PlayerPrefs.GetInt("e34_pack_santatruck", 0);
        NotPurchased.SetActive(hasPurchased == 0);
        Purchased.SetActive(hasPurchased == 1);
    }

    void FixedUpdate() {
        if (cooldownStarted == 1) {

            // Check for midnight crossing
            if (Mathf.Abs(System.DateTime.Now.DayOfYear - cooldownStartDay) > 0) {
                CompleteTimer();
                return;
            } 


            int resetTime = 86400;
            int secondsSinceMidnight = System.DateTime.Now.Hour * 3600 + System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second;
            int difference = resetTime - secondsSinceMidnight;

            // Check if current time is greater than reset time
            if (cooldownStartTime + resetTime <= secondsSinceMidnight) {
                CompleteTimer();
                return;
            } else {
                // The countdown runs to midnight. At 22:30:15, secondsSinceMidnight is 81015 and
                // difference is 5385, which shows as "1:29:45".
                Timer.text = "New mission in: \n " + string.Format("{0:0}:{1:00}:{2:00}", Mathf.Floor(difference / 3600), Mathf.Floor((difference % 3600) / 60), Mathf.Floor((difference % 3600) % 60));
            }
        }   
    }

    void CompleteTimer() {
        // Only the in-memory flag changes. PlayerPrefs still hold 1, so SetCard relocks the card
        // on re-enable until the next day check here clears it again.
        cooldownStarted = 0;
        Locked.SetActive(cooldownStarted == 1);
    }

    public void PlayedMission() {
        cooldownStartDay = System.DateTime.Now.DayOfYear;
        cooldownStartTime = System.DateTime.Now.Hour * 3600 + System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second;
        cooldownStarted = 1;
        PlayerPrefs.SetInt("ChristmasCooldownStarted", cooldownStarted);
        PlayerPrefs.SetInt("ChristmasCooldownStartDay", cooldownStartDay);
        PlayerPrefs.SetInt("ChristmasCooldownStartTime", cooldownStartTime);
        PlayerPrefs.Save(); //just to be sure
    }

    public void PlayMission() {
        if (cooldownStarted == 1) {
            return;
        }

        // Check if user purchased the pack
        if (hasPurchased == 0) {
            myPack.InitiatePurchase();
        } else {
            MissionManager.instance.StartChristmasMission();
        }
    }
}
