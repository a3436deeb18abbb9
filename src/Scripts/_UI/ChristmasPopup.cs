/*
 * Shows a pack offer popup only if it has not been dismissed for this pack ID and a stored
 * PlayerPrefs flag equals 1. Otherwise the popup object destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChristmasPopup : MonoBehaviour {

    public UnibillPack TruckPack;
	
	public void CheckPopup () {
        
        // Check first if user already seen this offer.
        if (PlayerPrefs.GetInt("SeenTruckOffer" + TruckPack.ID, 0) == 0) {
            if (PlayerPrefs.GetInt("vginstsecondtime") == 1) {
                ShowPopup();
            } else {
                Destroy(gameObject);
            }
        } else {
			Destroy(gameObject);
		}
	}

    private void ShowPopup()
    {
        gameObject.SetActive(true);
    }

    public void Claim() {
        TruckPack.InitiatePurchase();
    }

    public void Close() {
        
        // The key includes the pack ID, so each pack's offer is remembered separately.
        PlayerPrefs.SetInt("SeenTruckOffer" + TruckPack.ID, 1);
        Destroy(gameObject);
    }
}
