/*
 * Runs a singleton refuel dialog. OpenFuelShop works only during a game and only while the shop is
 * hidden. It prices the refill from the missing fuel, doubling the price in an emergency, and
 * fades the shop in. BuyFuel passes the chosen cost to ConfirmPurchase with Refuel as the success
 * callback. The video path refuels and updates the fuel text but leaves the shop open.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FuelShop : MonoBehaviour {

    public static FuelShop instance;

    int softCost;
    int hardCost;

    public Text SoftPrice;
    public Text HardPrice;

    public Text MissingFuel;

    public GameObject TutorialLayer;

    public RectTransform VideoRewardButton;

    bool emergency;
    Tween sizeTween;

    public void Init() {
        // Later calls are ignored, so only the first registered shop becomes the instance and is
        // hidden.
        if (instance != null) {
            return;
        }

        instance = this;
        gameObject.SetActive(false);
    }

    public void OpenFuelShop(bool isEmergency) {

        if (!GameData.instance.GameStarted) {
            return;
        }
        

        // Returns if the shop is already open, so the prices shown are not recomputed.
        if (gameObject.activeSelf) {
            return;
        }

        if (TutorialLayer != null) {
            TutorialLayer.SetActive(GameData.instance.IsTutorial);
        }

        // Fuel is shown and priced at twice its stored units. With MaxFuel 50 and Fuel 20,
        // missingFuel is 60 and softCost is 163, or 326 in an emergency. Hard cost is 2, or 4 in
        // an emergency.
        float missingFuel = ((GameData.instance.MaxFuel - GameData.instance.Fuel) * 2);
        softCost = Mathf.RoundToInt(missingFuel * 2.72f);
        softCost *= (isEmergency ? 2 : 1);
        hardCost = isEmergency ? 4 : 2;

        SoftPrice.text = MenuManager.instance.ConvertToMoney(softCost);
        HardPrice.text = MenuManager.instance.ConvertToMoney(hardCost);
        MissingFuel.text = "Current Fuel = <color=red>" + Mathf.RoundToInt(GameData.instance.Fuel * 2) + "</color> / " + GameData.instance.MaxFuel * 2;
        // The looping pulse is built once, so reopening does not stack tweens. Each 1.5 s loop
        // grows the button to 1.2× width and 1.5× height while fading its image to 0.
        if (sizeTween == null) {
            sizeTween = VideoRewardButton.DOSizeDelta(new Vector2(VideoRewardButton.sizeDelta.x * 1.2f, VideoRewardButton.sizeDelta.y * 1.5f), 1.5f).SetLoops(-1);
            VideoRewardButton.GetComponent<Image>().DOFade(0, 1.5f).SetLoops(-1);
        }

        emergency = isEmergency;
        
        FadeManager.instance.DoFade(null, GetComponent<CanvasGroup>());
    }

    public void CloseFuelShop() {
        FadeManager.instance.DoFade(GetComponent<CanvasGroup>(), null);
    }

    public void BuyFuel(bool withSoft) {
        int cost = withSoft ? softCost : hardCost;
        ConfirmPurchase.instance.HandlePayment(cost, withSoft, Refuel);
    }

    void Refuel() {
        GameData.instance.curPlayer.Refuel(false);
        CloseFuelShop();

        AnalyticsManager.instance.CreateEvent("Fuel", "Buy Fuel");
    }

    public void WatchVideo() {
        VideoAdHandler.instance.ShowAdvertisement(VideoComplete);
    }

    public void VideoComplete() {
        GameData.instance.curPlayer.Refuel(true);
        MissingFuel.text = "Current Fuel = <color=red>" + Mathf.RoundToInt(GameData.instance.Fuel * 2) + "</color> / " + GameData.instance.MaxFuel * 2;

        AnalyticsManager.instance.CreateEvent("Video Reward", "Refuel");
    }
}
