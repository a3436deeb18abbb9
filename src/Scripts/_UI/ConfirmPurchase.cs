/*
 * Runs a purchase confirmation dialog. HandlePayment stores the amount, currency kind and
 * completion callback, shows either the enough-funds or the not-enough-funds panel, and fades the
 * dialog in. ProcessPayment later deducts the stored amount from soft or hard currency, runs the
 * callback, refreshes the top bar, saves the account and fades the dialog out. Those stored fields
 * are shared between the two calls, so HandlePayment must run first.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ConfirmPurchase : MonoBehaviour {

    public static ConfirmPurchase instance;
    System.Action onPurchaseComplete;

    int Amount;
    public GameObject ConfirmPurchaseScreen;
    public GameObject EnoughCurrencyScreen;
    public Text AmountLabel;
    public GameObject SoftIcon;
    public GameObject HardIcon;
    public GameObject NotEnoughCurrencyScreen;

    bool withSoft = true;

    public void Init() {
        if (instance != null) {
            return;
        }

        instance = this;
        ConfirmPurchaseScreen.SetActive(false);
    }

    public void HandlePayment(int amount, bool soft, System.Action onComplete) {
        
        Amount = amount;
        withSoft = soft;
        onPurchaseComplete = onComplete;

        if (soft) {
            // A balance of exactly the amount passes: 100 - 100 = 0 is not below zero.
            if (Account.instance.SoftCurrency - amount < 0) {
                NotEnoughCurrency();
            } else {
                EnoughCurrency();
            }
        } else {
            if (Account.instance.HardCurrency - amount < 0) {
                NotEnoughCurrency();
            } else {
                EnoughCurrency();
            }
        }

        FadeManager.instance.DoFade(null, ConfirmPurchaseScreen.GetComponent<CanvasGroup>());
    }

    void EnoughCurrency() {
        string displayAmount = MenuManager.instance.ConvertToMoney(Amount);
        AmountLabel.text = displayAmount;
        SoftIcon.SetActive(withSoft);
        HardIcon.SetActive(!withSoft);
        NotEnoughCurrencyScreen.SetActive(false);
        EnoughCurrencyScreen.SetActive(true);
    }

    public void CloseEnoughCurrency() {
        FadeManager.instance.DoFade(ConfirmPurchaseScreen.GetComponent<CanvasGroup>(), null);
    }

    void NotEnoughCurrency() {
        NotEnoughCurrencyScreen.SetActive(true);
        EnoughCurrencyScreen.SetActive(false);
    }

    public void CloseNotEnoughCurrency() {
        FadeManager.instance.DoFade(ConfirmPurchaseScreen.GetComponent<CanvasGroup>(), null);
    }

    public void ProcessPayment() {

        // While a fade is running the press is ignored, so pressing again during the fade-out
        // started below doesn't charge twice.
        if (FadeManager.instance.inTransition) {
            return;
        }

        if (withSoft) {
            Account.instance.SoftCurrency -= Amount;
        } else {
            Account.instance.HardCurrency -= Amount;
            // Only hard-currency purchases count toward SpendGold, and each adds one regardless of
            // amount.
            AchievementManager.instance.IncrementAchievement(AchievementManager.AchievementType.SpendGold, 1);
        }

        onPurchaseComplete();
        MenuManager.instance.topBar.UpdateTopBar();
        Account.instance.Save();
        MenuManager.instance.AskToRate = true;
        FadeManager.instance.DoFade(ConfirmPurchaseScreen.GetComponent<CanvasGroup>(), null, null);
    }
}
