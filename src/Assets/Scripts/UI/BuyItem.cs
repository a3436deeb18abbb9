/*
 * Holds Inspector references to a shop item's button, price labels, containers, title, toggle and
 * image.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyItem : MonoBehaviour {
	public int id;
	public Button ButtonComp;
	public GameObject BoughtContainer;
	public GameObject PriceContainer;
	public Text SoftPrice;
	public Text HardPrice;
	public Text Title;
	public Toggle IsSelectedToggle;
	public Image Face;
}
