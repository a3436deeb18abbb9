/*
 * Each time the card is enabled, refreshes it from curMission: day markers, cooldown timer
 * visibility, the next day's reward, and a lock overlay when the account license is below the
 * mission's requirement.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DailyMissionCard : MonoBehaviour {

    public GameObject Locked;
    public Text Timer;
    public Sprite DayCompletedSprite;
    public Sprite DayNormalSprite;
    public List<Image> DayButtons = new List<Image>();
    public Text RewardText;
    public Text RewardAmount;

    public DailyMission curMission;

    private void OnEnable() {

        for (int i = 0; i < DayButtons.Count; i++) {
            // Days before CurrentDay show as completed; with CurrentDay 2, buttons 0 and 1 get the
            // completed sprite.
            if (i < curMission.CurrentDay) {
                DayButtons[i].sprite = DayCompletedSprite;
            } else {
                DayButtons[i].sprite = DayNormalSprite;
            }
        }

        if (curMission.cooldownStarted) {
            Timer.gameObject.SetActive(true);
        } else {
            Timer.gameObject.SetActive(false);
        }

        RewardText.text = "DAY " + (curMission.CurrentDay + 1) + " REWARD";
        // CurrentDay indexes Rewards directly, so Rewards needs an entry for every day value.
        RewardAmount.text = MenuManager.instance.ConvertToMoney(curMission.Rewards[curMission.CurrentDay]);

        if (Account.instance.License < curMission.licenseRequired) {
            Locked.SetActive(true);
        } else {
            Locked.SetActive(false);
        }
    }
}
