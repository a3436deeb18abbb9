/*
 * Fills one shop entry's UI from its UnibillPack each time the entry is enabled, and starts that
 * pack's purchase when it is clicked. Every UI field is optional, so the same script serves plain
 * shop rows and special offer cards that lack some of those elements.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnibillMenuItem : MonoBehaviour {

	public UnibillPack myPack ;
	public Text Price;
	public Text Reward;
	public Image Icon;
	public GameObject PromotionalContainer;
	public Text PromotionalText;
	public Text CallToActionText;
	public Text Description;
	public GameObject Purchased; 
	
	void OnEnable() {
		SetPack ();
	}

	public void SetPack () {

        if (Price != null)
        {
            Price.text = myPack.Price.ToString();
        }

        if (Reward != null)
        {
            Reward.text = MenuManager.instance.ConvertToMoney(myPack.Reward);
        }

        if (Reward != null)
        {
            // The reward text is hidden for packs with a Reward of 0.
            Reward.gameObject.SetActive(myPack.Reward != 0 ? true : false);
        }
        

        if (Icon != null)
        {
            Icon.sprite = myPack.sprite;
        }

        // With no call-to-action text the promotional container is hidden; if there is no
        // container, the call-to-action label is still set, even to an empty string.
        if(myPack.CallToActionText == string.Empty && PromotionalContainer != null)
        {
            PromotionalContainer.SetActive(false);
        }
        else
        {
            if (CallToActionText != null)
            {
                CallToActionText.text = myPack.CallToActionText;
            }
        }
        

        if (PromotionalText != null)
        {
            PromotionalText.text = myPack.PromotionalText;
        }

        //Special offersMenu.
        if (Description != null)
        {
            string tempDescription = myPack.DescriptionText;
            // Descriptions store line breaks as the token NEWLINE.
            tempDescription = tempDescription.Replace("NEWLINE", "\n");
            Description.text = tempDescription;
        }

        if (myPack.NonConsumable)
        {          
            // UnibillPack.CompletePurchase sets the pack's ID key to 1.
            bool isPurchased = (PlayerPrefs.GetInt(myPack.ID, 0) == 1);

            //Special offers
            if (Purchased != null)
            {
                Purchased.SetActive(isPurchased);
            }
            //Other stuff
            else
            { 
                // With no Purchased marker, an owned non-consumable removes its whole entry from
                // the shop.
                gameObject.SetActive(!isPurchased);
            }
        }
    }

	public void OnClick() {
        myPack.InitiatePurchase();
	}

}
