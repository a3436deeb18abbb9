/*
 * Shows the mission result screen and settles the account for it. ShowEndScreen fades the panel in
 * and pauses the game by setting timeScale to 0. On success it pays the reward scaled by the
 * current truck's gold multiplier, minus a damage penalty; on failure it charges the full penalty;
 * it saves the account either way. Video ad callbacks grant an extra reward or refund the penalty.
 * Every exit goes through CloseEndScreen, which kills the looping button tweens and restores
 * timeScale to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EndScreen : MonoBehaviour {

    public static EndScreen instance;

    public GameObject Success;
    public Text Time;
    public Text Fuel;
    public Text CashReward;
    public Text XPReward;
    public GameObject VideoRewardButton;
    public RectTransform VideoRewardTween;
    public Text RewardAddition;
    public GameObject GoldBonus;
    public Text goldTextBonus;

    public GameObject Failed;
    public GameObject VideoPenaltyButton;
    public RectTransform VideoPenaltyTween;
    public MissionCard missionCard;
    public Text DamagePenalty;

    /// <summary>
    /// Looping pulse tweens on the video reward highlight, created in the success branch and killed
    /// on reward, penalty refund or close.
    /// </summary>
    Tween sizeTween;
    Tween opacityTween;

    public void Init() {
        if (instance != null) {
            return;
        }

        instance = this;
        gameObject.SetActive(false);
    }

    public void ShowEndScreen() {
        FadeManager.instance.DoFade(null, gameObject.GetComponent<CanvasGroup>());
        UnityEngine.Time.timeScale = 0;

        // Penalty ceiling as a share of the reward, with Reward / 100 taken first and then
        // multiplied by BreachFee: Reward 1000 and BreachFee 20 give 200.
        int damageBuffer = Mathf.RoundToInt(GameData.instance.curMission.Reward / 100 * GameData.instance.curMission.BreachFee);
        

        if (GameData.instance.curMission.Completed) {
            // Health as a percentage of MaxHealth: Health 60 of MaxHealth 80 gives 60 / 0.8 = 75.
            float curPercentage = GameData.instance.Health / (GameData.instance.MaxHealth / 100f);
            // The penalty grows with missing health and is capped at damageBuffer: a buffer of 200
            // at 75% health gives 200 / 100 * 25 = 50.
            GameData.instance.curMission.Penalty = Mathf.Clamp(Mathf.RoundToInt(damageBuffer / 100f * (100 - curPercentage)), 0, damageBuffer);

            VideoRewardButton.SetActive(true);
            VideoRewardTween.gameObject.SetActive(true);
            // Grows the highlight to 1.2x width and 1.5x height over 1.5 seconds and repeats
            // forever, while the next line fades its image out on the same cycle.
            sizeTween = VideoRewardTween.DOSizeDelta(new Vector2(VideoRewardTween.sizeDelta.x * 1.2f, VideoRewardTween.sizeDelta.y * 1.5f), 1.5f).SetLoops(-1);
            opacityTween = VideoRewardTween.GetComponent<Image>().DOFade(0, 1.5f).SetLoops(-1);

            GoldBonus.SetActive(false);

            if (Database.instance.AllTrucks[Account.instance.CurrentTruck].myStats.GoldMultiplier > 1) {
                float bonusPct = Database.instance.AllTrucks[Account.instance.CurrentTruck].myStats.GoldMultiplier;
                // A multiplier of 1.25 becomes 0.25 and then 25, shown as "25% More cash!".
                bonusPct--;
                bonusPct *= 100;
                GoldBonus.SetActive(true);
                goldTextBonus.text = bonusPct.ToString() + "% More cash!";
            }

            // The displayed cash uses the same formula as the credit below: reward times
            // multiplier, cast to int, minus penalty.
            CashReward.text = MenuManager.instance.ConvertToMoney((int) (GameData.instance.curMission.Reward * Database.instance.AllTrucks[Account.instance.CurrentTruck].myStats.GoldMultiplier) - GameData.instance.curMission.Penalty) + ",-";
            XPReward.text = MenuManager.instance.ConvertToMoney(GameData.instance.curMission.XPReward) + " XP";
            Account.instance.SoftCurrency += (int) (GameData.instance.curMission.Reward * Database.instance.AllTrucks[Account.instance.CurrentTruck].myStats.GoldMultiplier) - GameData.instance.curMission.Penalty;
            Account.instance.Experience += GameData.instance.curMission.XPReward;
            Account.instance.Save();

            // Check if mission was a daily.
            if (GameData.instance.curMission.isDaily) {
                // Records when the daily cooldown began as day of year plus seconds since
                // midnight: 14:30:05 gives 52205.
                GameData.instance.curMission.curDaily.cooldownStartDay = System.DateTime.Now.DayOfYear;
                GameData.instance.curMission.curDaily.cooldownStartTime = System.DateTime.Now.Hour * 3600 + System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second;
                GameData.instance.curMission.curDaily.cooldownStarted = true;
                // Advances to the next daily day, capped at 5.
                GameData.instance.curMission.curDaily.CurrentDay = Mathf.Clamp(GameData.instance.curMission.curDaily.CurrentDay + 1, 0, 5);
                Database.instance.SaveDailies();
                MissionManager.instance.GenerateDailies();
            } else if (GameData.instance.curMission.isChristmas) {
                MissionManager.instance.christmasMission.PlayedMission();
            }
            
            // For dailies, the event label uses CurrentDay after the increment above.
            AnalyticsManager.instance.CreateEvent("Mission", "Completed: " + (GameData.instance.curMission.isDaily ? "Daily: " + GameData.instance.curMission.curDaily.CurrentDay + ", Class: " + GameData.instance.curMission.curDaily.licenseRequired.ToString() : GameData.instance.curMission.curCategory.ToString()));
        } else {
            // A failed mission is charged the full damage buffer from soft currency.
            GameData.instance.curMission.Penalty = damageBuffer;
            Account.instance.SoftCurrency -= GameData.instance.curMission.Penalty;
            Account.instance.Save();
            
            AnalyticsManager.instance.CreateEvent("Mission", "Failed: " + (GameData.instance.curMission.isDaily ? "Daily: " + GameData.instance.curMission.curDaily.CurrentDay + ", Class: " + GameData.instance.curMission.curDaily.licenseRequired.ToString() : GameData.instance.curMission.curCategory.ToString()));
        }
        
        Success.SetActive(GameData.instance.curMission.Completed);
        Failed.SetActive(!GameData.instance.curMission.Completed);
        missionCard.SetMission(GameData.instance.curMission);
        DamagePenalty.text = "Damage Penalty: <color=orange>" + MenuManager.instance.ConvertToMoney(GameData.instance.curMission.Penalty) + ",- </color>";

        // Stays hidden until a video reward is granted.
        RewardAddition.gameObject.SetActive(false);
    }

    public void WatchVideoReward() {
        VideoAdHandler.instance.ShowAdvertisement(GiveVideoReward);
    }

    public void GiveVideoReward() {
        // The extra credit is the mission's fixed VideoReward and is not scaled by the gold
        // multiplier.
        Account.instance.SoftCurrency += GameData.instance.curMission.VideoReward;
        Account.instance.Save();
        RewardAddition.text = "+" + MenuManager.instance.ConvertToMoney(GameData.instance.curMission.VideoReward);
        RewardAddition.gameObject.SetActive(true);
        sizeTween.Kill();
        opacityTween.Kill();
        VideoRewardButton.SetActive(false);
        VideoRewardTween.gameObject.SetActive(false);

        AnalyticsManager.instance.CreateEvent("Video Reward", "End Screen Reward");
    }

    public void WatchVideoPenalty() {
        VideoAdHandler.instance.ShowAdvertisement(GiveVideoPenalty);
    }

    public void GiveVideoPenalty() {
        // Refunds the Penalty value set in ShowEndScreen, then closes the screen and restores
        // health to full.
        Account.instance.SoftCurrency += GameData.instance.curMission.Penalty;
        Account.instance.Save();
        DamagePenalty.text = "Damage Penalty: <color=orange>" + 0 + ",- </color>";
        sizeTween.Kill();
        opacityTween.Kill();
        CloseEndScreen();
        gameObject.SetActive(false);

        GameData.instance.Health = GameData.instance.MaxHealth;
        InterfaceManager.instance.HealthChanged();
        AnalyticsManager.instance.CreateEvent("Video Reward", "End Screen Penalty");
    }

    public void CloseEndScreen() {
        sizeTween.Kill();
        opacityTween.Kill();
        // Resumes game time paused in ShowEndScreen.
        UnityEngine.Time.timeScale = 1;
    }

    public void Claim() {
        // Claiming only quits, because the reward was already credited when the screen opened.
        Quit();
    }

    public void Retry() {
        CloseEndScreen();
        // Destroys the current player and trailer before StartGame begins a new run.
        Destroy(GameData.instance.curPlayer.gameObject);
        Destroy(GameData.instance.curMission.curTrailer);
        GameManager.instance.StartGame();
    }

    public void Quit() {
        CloseEndScreen();
        GameManager.instance.QuitGame();
    }

    public void FailAfterEnd() {
        AnalyticsManager.instance.CreateEvent("Mission", "Failed due to Damage");
        // Logs a damage failure and ends the mission, then quits through the same path as Claim.
        MissionManager.instance.EndMission();
        Quit();
    }
}
