/*
 * Describes one purchasable pack and applies its rewards once a purchase completes.
 * InitiatePurchase goes through UnibillManager, which calls CompletePurchase after the store
 * confirms, or at once in test mode. CompletePurchase grants currency, ad removal, a truck or a
 * Santa employee as the flags say, then saves. It then refreshes every UnibillMenuItem so
 * purchased states show.
 */
using UnityEngine;

public class UnibillPack : MonoBehaviour {

    public string ID;
    public float Price;
    public int Reward;
    public bool NonConsumable;
    public bool RemovesAds;
    public bool GetASantaHelper;

    public string CallToActionText;
    public string PromotionalText;
    public string DescriptionText;
    public int Bought;
    public Sprite sprite;

    //If -1 will nothing happen
    public int UnlockThisTruck = -1;

	public void InitiatePurchase(){
        UnibillManager.instance.BuyPack(this);
	}

	public void CompletePurchase(){

        if (RemovesAds)
        {
            Account.instance.NoAds = 1;
        }

        Account.instance.HardCurrency += Reward;
        // Marks the pack as owned under its ID; UnibillMenuItem reads this key for
        // non-consumables.
        PlayerPrefs.SetInt(ID, 1);

        // -1 skips the truck unlock; any other value is passed to Garage.SetTruckTo.
        if (UnlockThisTruck != -1)
        {
            Garage.instance.SetTruckTo(UnlockThisTruck);
            Garage.instance.UnlockTruck();
            MenuManager.instance.SetSpecialOffers();
            Garage.instance.OpenGarage();

            //Special mission christmas
            ChristmasMission christmasMission = FindObjectOfType(typeof(ChristmasMission)) as ChristmasMission;
            if (christmasMission != null)
            {
                christmasMission.SetCard();
            }

            //ChristmasPopup
            ChristmasPopup popup = FindObjectOfType(typeof(ChristmasPopup)) as ChristmasPopup;
            if(popup != null)
            {
                popup.Close();
            }
        }

        if (GetASantaHelper)
        {
            GetSantasHelp();
        }

        MenuManager.instance.topBar.UpdateTopBar();

        Account.instance.Save();
        Database.instance.Save();

		PlayerPrefs.Save();

		// Runs after the ID flag is set, so the refreshed items see the purchase.
		UnibillMenuItem[] items = FindObjectsOfType(typeof(UnibillMenuItem)) as UnibillMenuItem[];
		foreach(UnibillMenuItem uc in items) uc.SetPack();

	}

    void GetSantasHelp()
    {
        EmployeeManager.instance.AddEployeeSlots();

        // Takes the last owned slot after AddEployeeSlots has run and overwrites its randomized
        // data with fixed Santa values.
        TruckerSlot employeeSlot = EmployeeManager.instance.OwnedTruckers[EmployeeManager.instance.OwnedTruckers.Count - 1];
        Debug.Log(employeeSlot);
        employeeSlot.myData = new TruckerData();
        employeeSlot.myData.mySlot = employeeSlot;
        employeeSlot.myData.randomize();
        employeeSlot.myData.imgIndex = 8;
        employeeSlot.myData.truckerImage = TruckerDatabase.instance.maleTruckerFaces[8];
        employeeSlot.myData.humanName = "Santa Claus";
        employeeSlot.myData.hasPenis = true;
        employeeSlot.myData.onJob = -1;
        employeeSlot.myData.CurrentLocation = CityDatabase.instance.cityDataList[0];
        employeeSlot.SetState(SlotState.Hired);
        // The coroutine runs on JobManager, not on this pack's object.
        JobManager.instance.StartCoroutine(JobManager.instance.GiveThreeJobs(employeeSlot.myData));
        EmployeeManager.instance.Save();
        employeeSlot.SetData(employeeSlot.myData);
    }
}
