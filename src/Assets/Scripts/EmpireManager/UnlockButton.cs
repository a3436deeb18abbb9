/*
 * Implements an unlock button that can be gated by level or bought. unlock() fires onUnlock when
 * the player's level or empire stage is high enough. The buy methods pay through ConfirmPurchase,
 * and on success MyCallBack retires this button and its counterpart, refreshes the unlock buttons
 * and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UnlockButton : MonoBehaviour {

	public UnityEvent onUnlock;
	public int UnlockLevel = 9999;
	public int UnlockEmpireStage = 99;
	public int price;
	public bool softBuy;
	public bool isGone;
	public UnlockButton counterpart;
	public GameObject LOCK;
	public UnityEvent callbackEvent;

	public void unlock() {
		if (isGone)
			SetUsed ();

		// The level check is one below UnlockLevel, so with UnlockLevel 5 a level-4 player already
		// passes.
		if (Account.instance.PlayerLevel >= UnlockLevel - 1 || Account.instance.EmpireStage >= UnlockEmpireStage)
			onUnlock.Invoke ();


	}

	public void SetUsed() {
		gameObject.SetActive (false);
		isGone = true;

		if (LOCK)
			LOCK.SetActive (false);
	}

	public void BuyEmpireLvl() {

		if (FadeManager.instance.inTransition)
			return;
		
		ConfirmPurchase.instance.HandlePayment (price, softBuy, MyCallBack);
	}

	public void buyEmployeeSlot() {

		if (FadeManager.instance.inTransition)
			return;

		ConfirmPurchase.instance.HandlePayment (price, softBuy, MyCallBack);
	}

	void MyCallBack() {
		callbackEvent.Invoke ();
		SetUsed ();
		if(counterpart)
			counterpart.SetUsed ();
		EmpireManager.instance.UnlockButtons ();
		EmpireManager.instance.Save ();
	}
}
