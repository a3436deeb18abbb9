/*
 * Runs the truck customization screen: each Show method fills the list with pooled BuyItem rows
 * for one category, and clicking a row previews that choice on the garage model. Owned choices are
 * written at once to both the stored truck's Stats and the preview's Stats. Unowned ones only set
 * a price through SetPriceTag, and UpgradeSelected passes that price to ConfirmPurchase with
 * OnPurchaseItem as the callback that records ownership and saves. When rows are already shown, a
 * Show method fades them out first and re-enters itself once the list is empty. SetCurrentVehicle
 * must run before any list is built, since the row loops read CurrentTruck.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CustomizationHandler : MonoBehaviour
{
    /// <summary>
    /// Set by the first Start; later instances leave it unchanged and skip their own setup.
    /// </summary>
    public static CustomizationHandler instance;

    [Header("GameObject settings")]
    public GameObject BuyItemPrefab;
    public GameObject ItemDisplayContainer;
    public InputField LicensePlateEditorText;
    public GameObject LevelFiveLock;

    public GameObject DecalOptions;
    public GameObject MetalLock;
    public GameObject TruckPositions;

    [Header("Purcahse Buttons")]
    public Text Soft;
    public Text Hard;

    [Header("Display options")]
    public int ItemHeight = 100;

    /// <summary>
    /// Recycles row objects between categories; its Prefab is assigned in Start before any row is
    /// requested.
    /// </summary>
    private ItemPool pool = new ItemPool();


    /// <summary>
    /// Category whose rows are shown; it decides what OnPurchaseItem writes and which buttons
    /// ValidateButtons shows.
    /// </summary>
    private CustomizationOptions currentOption;
    private Stats CurrentTruck;
    private int curHardCost;
    private int curSoftCost;

    /// <summary>
    /// Row whose toggle is on, meaning the owned item currently applied to the truck.
    /// </summary>
    private BuyItem currentSelected;
    /// <summary>
    /// Last clicked row, owned or not; OnPurchaseItem buys and applies this one.
    /// </summary>
    private BuyItem clickedSelected;
    private int currentID;
    private GameObject currentVehiclePreview;
    /// <summary>
    /// Decal group of the last clicked decal row; SetDecalPosition places this group's sprite.
    /// </summary>
    private int CurrentDecal;

    void OnEnable()
    {
        // Hides the garage view while this screen is active.
        Garage.instance.gameObject.SetActive(false);
    }

    public void Start()
    {
        if (instance)
            return;
        instance = this;

        pool.Prefab = BuyItemPrefab;

        Debug.Log(pool.Prefab == null);

        // Metal paints need player level 5, so the lock cover shows below that level.
        MetalLock.SetActive(Account.instance.PlayerLevel < 5);

        // Matte paint is the opening category.
        ShowMattePaint();
    }

    public void SetCurrentVehicle()
    {
        // The preview is the model on screen, while CurrentTruck is the stored truck entry at the
        // same garage index; every applied change is written to both.
        currentVehiclePreview = Garage.instance.CurrentPreviewModel;
		CurrentTruck = Database.instance.AllTrucks [Garage.instance.CurrentVehicleIndex].GetComponent<Stats>();
    }

    bool IsDisplayEmpty()
    {
        return ItemDisplayContainer.transform.childCount < 1;
    }

    /// <summary>
    /// Counts rows still fading out; the clear callback fires when it reaches zero.
    /// </summary>
    int removeCount;
    void ClearItemDisplay(Action callback)
    {
        removeCount = ItemDisplayContainer.transform.childCount;

        // Children are only detached inside the fade callbacks, so childCount stays fixed while
        // this loop runs.
        for (int i = 0; i < ItemDisplayContainer.transform.childCount; i++)
        {
            GameObject item = ItemDisplayContainer.transform.GetChild(i).gameObject;
            // Stops a fade already running on this row before a new one starts.
            item.GetComponent<CanvasGroup>().DOKill();

            ItemDisplayContainer.transform.GetChild(i).GetComponent<CanvasGroup>().DOFade(0.0f, 0.1f)
                .OnComplete(()=> {
                    removeCount--;

                    // Completing the pending scale tween here runs its OnComplete, which restores
                    // full scale and alpha before the row goes back to the pool.
                    item.transform.DOKill(true);
                    item.transform.SetParent(null, false);
                    item.SetActive(false);
                    pool.Set(item);

                   // Only the last fade to finish runs the callback, once, after every row has
                   // left the container, so a Show method passed in finds no rows and builds its
                   // list.
                   if(removeCount == 0)
                    {
                        if(callback != null)
                        callback();

                        Debug.Log("Faded out!");
                    }

                });
          

            // The delay shrinks down the list: with 4 rows, row 0 waits 2 s and row 3 waits 0.5 s.
            item.transform.DOScaleY(0.0f, 0.2f)
                .OnComplete(()=> {
                    item.transform.localScale = Vector3.one;
                    item.GetComponent<CanvasGroup>().alpha = 1.0f;
                })
                .SetDelay((1.0f - ((float)i / removeCount)) * 2.0f);

        }
    }

    void ResetPurchaseButtons()
    { 
        // Marking the price as bought blanks both labels and zeroes the costs, so UpgradeSelected
        // does nothing until a row is clicked.
        SetPriceTag(0, 0, true);
    }

    void SetItemTransform(GameObject gobj, int index)
    {
        gobj.SetActive(true);
        // Passing false keeps the prefab's local layout under the container; rows stack downward,
        // so ItemHeight 100 puts row 3 at y -300.
        gobj.transform.SetParent(ItemDisplayContainer.transform, false);
        (gobj.transform as RectTransform).anchoredPosition = new Vector3(0.0f, -ItemHeight * index);
    }

    public void ValidateSetup()
	{
		// Without a stored truck, nothing is reapplied and nothing is saved.
		if (CurrentTruck == null) {
			Debug.LogWarning ("Vehicle is null!");
			return;
		}
		

		MaterialModifier mf = CurrentTruck.GetComponent<MaterialModifier> ();
		MaterialModifier mf2 = currentVehiclePreview.GetComponent<MaterialModifier> ();
		if (mf == null) {
			Debug.LogWarning ("Vehicle does not have Material Modifier attached!");
		} else {

			// A value of -1 means no paint of that kind; metal is checked first, so a truck with
			// both set shows metal.
			if (CurrentTruck.MetalMaterial >= 0) {
				mf.SetMaterial (Database.instance.CarMetalMaterials [CurrentTruck.MetalMaterial]);
				mf2.SetMaterial (Database.instance.CarMetalMaterials [CurrentTruck.MetalMaterial]);
			} else if (CurrentTruck.MatteMaterial >= 0) {
				mf.SetMaterial (Database.instance.CarMatteMaterials [CurrentTruck.MatteMaterial]);
				mf2.SetMaterial (Database.instance.CarMatteMaterials [CurrentTruck.MatteMaterial]);
			}
		}

		DecalModifier dm = CurrentTruck.GetComponent<DecalModifier> (); 
		DecalModifier dm2 = currentVehiclePreview.GetComponent<DecalModifier> ();
		// A negative DecalGroup means no decal, so both models are cleared.
		if (dm == null) {
			Debug.LogWarning ("Vehicle does not have Decal Modfier attached!");
		} else if (CurrentTruck.DecalGroup >= 0) {
			dm.SetDecal (CurrentTruck.DecalID, Database.instance.GetDecal(CurrentTruck.DecalGroup));
			dm2.SetDecal (CurrentTruck.DecalID, Database.instance.GetDecal(CurrentTruck.DecalGroup));
		} else {
			dm.Clear ();
			dm2.Clear ();
		}

		// Saves every time a Show method builds its list, whether or not anything changed.
		Database.instance.Save ();
	}

    /// <summary>
    /// Decal position options appear only for decals; the level lock is hidden for every category
    /// except metal, where ShowMetalPaint sets it.
    /// </summary>
    public void ValidateButtons()
    {
        switch(currentOption)
        {
            case CustomizationOptions.Materials_Metal:
                DecalOptions.SetActive(false);
                break;

            case CustomizationOptions.Materials_Matte:
                LevelFiveLock.SetActive(false);
                DecalOptions.SetActive(false);
                break;

            case CustomizationOptions.Decals:
                LevelFiveLock.SetActive(false);
                DecalOptions.SetActive(true);
                break;

            case CustomizationOptions.Horns:
                LevelFiveLock.SetActive(false);
                DecalOptions.SetActive(false);
                break;

            case CustomizationOptions.LicensePlate:
                LevelFiveLock.SetActive(false);
                DecalOptions.SetActive(false);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// A pos of -1 removes the decal from both models; any other value becomes the face index on
    /// both and is stored as DecalID, and DecalModifier clamps it into range.
    /// </summary>
    public void SetDecalPosition(int pos = 0)
    {
		DecalModifier dm = CurrentTruck.GetComponent<DecalModifier> ();
		DecalModifier dm2 = currentVehiclePreview.GetComponent<DecalModifier> ();

		if (dm == null) {
			Debug.LogWarning ("Vehicle does not have Decal Modfier attached!");
		} else if(pos == -1) {
			dm.Clear ();
			dm2.Clear ();
		} else {
            // Uses the last clicked decal group rather than the stored DecalGroup; before any
            // decal click this is 0.
            dm.SetDecal(pos, Database.instance.GetDecal(CurrentDecal));
            dm2.SetDecal(pos, Database.instance.GetDecal(CurrentDecal));
            CurrentTruck.DecalID = pos;
			currentVehiclePreview.GetComponent<Stats> ().DecalID = pos;
		}
    }

    void TweenIn(GameObject item, float delay)
    {
    }

    public void ShowMattePaint()
    {
        // Clears old rows first and re-enters through the clear callback; the rest runs only on an
        // empty list.
        if (!IsDisplayEmpty())
        {
            ClearItemDisplay(ShowMattePaint);
            return;
        }

        ResetPurchaseButtons();
        // Reapplies the saved look to both models, undoing any unbought preview from the previous
        // category.
        ValidateSetup();
        currentOption = CustomizationOptions.Materials_Matte;

        GameObject current = null;

        for (int i = 0; i < Database.instance.CarMatteMaterials.Count; i++)
        {
            current = pool.Get();

            SetItemTransform(current, i);

            BuyItem itemBtn = current.GetComponent<BuyItem>();

            itemBtn.id = i;
            // Owned rows show a bought badge instead of prices.
            bool isBought = Database.instance.GetMatteMaterialAvailability(i);
            itemBtn.PriceContainer.SetActive(!isBought);
            itemBtn.BoughtContainer.SetActive(isBought);
            itemBtn.HardPrice.text = Database.instance.CarMatteHard[i].ToString();
			itemBtn.SoftPrice.text = Database.instance.CarMatteSoft [i].ToString();
            itemBtn.Face.sprite = Database.instance.CarMatteIcons[i];
            itemBtn.Title.text = string.Empty;
            // The toggle marks the truck's saved matte paint, and that row becomes
            // currentSelected.
            itemBtn.IsSelectedToggle.isOn = CurrentTruck.MatteMaterial == i;

            if (itemBtn.IsSelectedToggle.isOn)
            {
                currentSelected = itemBtn;
                currentID = i;
            }

            // Pooled rows keep listeners from earlier categories, so those are removed before this
            // one is added.
            itemBtn.ButtonComp.onClick.RemoveAllListeners();
            // Per-iteration copies, so each listener keeps its own index and row instead of the
            // loop's last value.
            int temp = i;
            BuyItem tempBtn = itemBtn;
            itemBtn.ButtonComp.onClick.AddListener(() =>
                                            {
                                                bool isTempBought = Database.instance.GetMatteMaterialAvailability(temp);

                                                // For an owned item isBought is true, which blanks
                                                // the price so UpgradeSelected will not charge
                                                // again.
                                                SetPriceTag(Database.instance.CarMatteHard[temp], 
                                                            Database.instance.CarMatteSoft[temp], 
                                                            isTempBought);

                                                Material m = Database.instance.CarMatteMaterials[temp];

                                                // The preview always shows the clicked paint, even
                                                // when it is unowned; ValidateSetup puts the saved
                                                // paint back later.
                                                currentVehiclePreview.GetComponent<MaterialModifier>().SetMaterial(m);

                                                clickedSelected = tempBtn;

                                                // Only owned paint is applied to the stored truck;
                                                // otherwise clickedSelected waits for
                                                // OnPurchaseItem.
                                                if (isTempBought)
                                                {
                                                    if (currentSelected != null)
                                                    {
                                                        currentSelected.IsSelectedToggle.isOn = false;
                                                    }

                                                    clickedSelected.IsSelectedToggle.isOn = true;
                                                    currentSelected = clickedSelected;

                                                    CurrentTruck.MatteMaterial = temp;
                                                    // Metal is set to -1 because ValidateSetup prefers
                                                    // metal, which would otherwise hide the chosen
                                                    // matte.
                                                    CurrentTruck.MetalMaterial = -1;

                                                    currentVehiclePreview.GetComponent<Stats>().MatteMaterial = temp;
                                                    currentVehiclePreview.GetComponent<Stats>().MetalMaterial = -1;

                                                    currentID = temp;
                                                }

                                            });
			
        }
    }

    public void ShowMetalPaint()
    {
        // Sets the lock for levels below 5 on every call, including the re-entry after the clear.
        LevelFiveLock.SetActive(Account.instance.PlayerLevel < 5);

        if (!IsDisplayEmpty())
        {
            ClearItemDisplay(ShowMetalPaint);
            return;
        }

        ResetPurchaseButtons();
        ValidateSetup();
        currentOption = CustomizationOptions.Materials_Metal;

        GameObject current = null;

        for (int i = 0; i < Database.instance.CarMetalMaterials.Count; i++)
        {
            current = pool.Get();

            SetItemTransform(current, i);

            BuyItem itemBtn = current.GetComponent<BuyItem>();
            bool isBought = Database.instance.GetMetalMaterialAvailability(i);

            itemBtn.id = i;
            itemBtn.PriceContainer.SetActive(!isBought);
            itemBtn.BoughtContainer.SetActive(isBought);
            itemBtn.HardPrice.text = Database.instance.CarMetalHard[i].ToString();
			itemBtn.SoftPrice.text = Database.instance.CarMetalSoft [i].ToString();
            itemBtn.Face.sprite = Database.instance.CarMetalIcons[i];
            itemBtn.Title.text = string.Empty;
            itemBtn.IsSelectedToggle.isOn = CurrentTruck.MetalMaterial == i;

            if (itemBtn.IsSelectedToggle.isOn)
            {
                currentSelected = itemBtn;
                currentID = i;
            }

            itemBtn.ButtonComp.onClick.RemoveAllListeners();
            int temp = i;
            BuyItem tempBtn = itemBtn;
            itemBtn.ButtonComp.onClick.AddListener(() =>
                                            {
                                                bool isTempBought = Database.instance.GetMetalMaterialAvailability(temp);

                                                // Below level 5 the price is forced to -1, which
                                                // SetPriceTag turns into blanks and zero costs, so
                                                // UpgradeSelected refuses to charge; owned metal is
                                                // still applied further down.
                                                if (Account.instance.PlayerLevel >= 5)
                                                {
                                                    SetPriceTag(Database.instance.CarMetalHard[temp],
                                                    Database.instance.CarMetalSoft[temp],
                                                    isTempBought);
                                                }
                                                else
                                                {
                                                    SetPriceTag(-1, -1, false);
                                                }


                                                Material m = Database.instance.CarMetalMaterials[temp];

                                                currentVehiclePreview.GetComponent<MaterialModifier>().SetMaterial(m);

                                                clickedSelected = tempBtn;

                                                if (isTempBought)
                                                {
                                                    if (currentSelected != null)
                                                    {
                                                        currentSelected.IsSelectedToggle.isOn = false;
                                                    }

                                                    clickedSelected.IsSelectedToggle.isOn = true;
                                                    currentSelected = clickedSelected;

                                                    // Matte goes to -1 so the stored truck keeps a
                                                    // single paint.
                                                    CurrentTruck.MatteMaterial = -1;
                                                    CurrentTruck.MetalMaterial = temp;

                                                    currentVehiclePreview.GetComponent<Stats>().MatteMaterial = -1;
                                                    currentVehiclePreview.GetComponent<Stats>().MetalMaterial = temp;

                                                    currentID = temp;
                                                }

                                            });

        }
    }
    
    public void ShowDecals()
    {
        if (!IsDisplayEmpty())
        {
            ClearItemDisplay(ShowDecals);
            return;
        }

        ResetPurchaseButtons();
        ValidateSetup();
        currentOption = CustomizationOptions.Decals;

        GameObject current = null;

        for (int i = 0; i < Database.instance.DecalSprites.Count; i++)
        {
            current = pool.Get();

            SetItemTransform(current, i);

            BuyItem itemBtn = current.GetComponent<BuyItem>();
            bool isBought = Database.instance.GetDecalAvailability(i);

            itemBtn.id = i;
            itemBtn.PriceContainer.SetActive(!isBought);
            itemBtn.BoughtContainer.SetActive(isBought);
            itemBtn.HardPrice.text = Database.instance.DecalHard[i].ToString();
			itemBtn.SoftPrice.text = Database.instance.DecalSoft [i].ToString();
            itemBtn.Face.sprite = Database.instance.GetDecal(i);
            itemBtn.Title.text = string.Empty;
            // Selection follows the decal group; DecalID decides which face shows it.
            itemBtn.IsSelectedToggle.isOn = CurrentTruck.DecalGroup == i;

            if (itemBtn.IsSelectedToggle.isOn)
            {
                currentSelected = itemBtn;
                currentID = i;
            }

            itemBtn.ButtonComp.onClick.RemoveAllListeners();
            int temp = i;
            BuyItem tempBtn = itemBtn;
            itemBtn.ButtonComp.onClick.AddListener(() =>
            {
                bool isTempBought = Database.instance.GetDecalAvailability(temp);

                SetPriceTag(Database.instance.DecalHard[temp],
                            Database.instance.DecalSoft[temp],
                            isTempBought);


                // Previews the clicked group on the face the preview already uses.
                currentVehiclePreview.GetComponent<DecalModifier>().SetDecal(currentVehiclePreview.GetComponent<Stats>().DecalID, Database.instance.GetDecal(temp));

                CurrentDecal = temp;

                clickedSelected = tempBtn;

                if (isTempBought)
                {
                    if (currentSelected != null)
                    {
                        currentSelected.IsSelectedToggle.isOn = false;
                    }

                    clickedSelected.IsSelectedToggle.isOn = true;
                    currentSelected = clickedSelected;

                    CurrentTruck.DecalGroup = temp;

					currentVehiclePreview.GetComponent<Stats>().DecalGroup = temp;

					// Applying an owned decal moves it to face 0 on both models.
					SetDecalPosition(0);

                    currentID = temp;
                }

            });

        }
    }

    public void ShowHorns()
    {
        if (!IsDisplayEmpty())
        {
            ClearItemDisplay(ShowHorns);
            return;
        }

        ResetPurchaseButtons();
        ValidateSetup();
        currentOption = CustomizationOptions.Horns;

        GameObject current = null;

        for (int i = 0; i < Database.instance.HornSounds.Count; i++)
        {
            current = pool.Get();

            SetItemTransform(current, i);

            BuyItem itemBtn = current.GetComponent<BuyItem>();
            bool isBought = Database.instance.GetHornAvailability(i);

            itemBtn.id = i;
            itemBtn.PriceContainer.SetActive(!isBought);
            itemBtn.BoughtContainer.SetActive(isBought);
            itemBtn.HardPrice.text = Database.instance.CarHornHard[i].ToString();
			itemBtn.SoftPrice.text = Database.instance.CarHornSoft[i].ToString();
            // All horn rows share one icon and differ only by their title.
            itemBtn.Face.sprite = Database.instance.HornImage;
            itemBtn.Title.text = Database.instance.HornTitles[i];
            itemBtn.IsSelectedToggle.isOn = CurrentTruck.CarHorn == i;

            if (itemBtn.IsSelectedToggle.isOn)
            {
                currentSelected = itemBtn;
                currentID = i;
            }

            itemBtn.ButtonComp.onClick.RemoveAllListeners();
            int temp = i;
            BuyItem tempBtn = itemBtn;
            itemBtn.ButtonComp.onClick.AddListener(() =>
            {
                bool isTempBought = Database.instance.GetHornAvailability(temp);

                SetPriceTag(Database.instance.CarHornHard[temp],
                            Database.instance.CarHornSoft[temp],
                            isTempBought);

                // Clicking plays the horn through this object's AudioSource as a preview.
                GetComponent<AudioSource>().PlayOneShot(Database.instance.HornSounds[temp]);

                clickedSelected = tempBtn;

                if (isTempBought)
                {
                    if (currentSelected != null)
                    {
                        currentSelected.IsSelectedToggle.isOn = false;
                    }

                    clickedSelected.IsSelectedToggle.isOn = true;
                    currentSelected = clickedSelected;

					CurrentTruck.CarHorn = temp;

					currentID = temp;

                }

            });

        }
    }

    /// <summary>
    /// Passed as the payment callback from UpgradeSelected. It applies clickedSelected for the
    /// current category, marks it owned, logs an analytics event and saves.
    /// </summary>
    void OnPurchaseItem()
    {
        // The license plate has no rows, so toggles and badges change only for list categories.
        if (currentOption != CustomizationOptions.LicensePlate)
        {
            if (currentSelected != null)
            {
                currentSelected.IsSelectedToggle.isOn = false;
            }

            clickedSelected.IsSelectedToggle.isOn = true;
            clickedSelected.PriceContainer.SetActive(false);
            clickedSelected.BoughtContainer.SetActive(true);
        }
		
        switch(currentOption)
        {
            case CustomizationOptions.Materials_Metal:
                    // As in the click handlers, buying one paint kind sets the other kind to -1.
                    CurrentTruck.MetalMaterial = clickedSelected.id;
                    CurrentTruck.MatteMaterial = -1;
                    currentVehiclePreview.GetComponent<Stats>().MetalMaterial = clickedSelected.id;
                    currentVehiclePreview.GetComponent<Stats>().MatteMaterial = -1;
                AnalyticsManager.instance.CreateEvent("Truck", "Customization: " + CurrentTruck.Name + " Metallic Paint " + clickedSelected.id);
                Database.instance.SetMetalMaterial(clickedSelected.id, true);
                break;
            case CustomizationOptions.Materials_Matte:
                    CurrentTruck.MatteMaterial = clickedSelected.id;
                    CurrentTruck.MetalMaterial = -1;
                    currentVehiclePreview.GetComponent<Stats>().MatteMaterial = clickedSelected.id;
                    currentVehiclePreview.GetComponent<Stats>().MetalMaterial = -1;
                AnalyticsManager.instance.CreateEvent("Truck", "Customization: " + CurrentTruck.Name + " Matte Paint " + clickedSelected.id);
                Database.instance.SetMatteMaterial(clickedSelected.id, true);
                break;
            case CustomizationOptions.Decals:
                    CurrentTruck.DecalGroup = clickedSelected.id;

                    currentVehiclePreview.GetComponent<Stats>().DecalGroup = clickedSelected.id;
                AnalyticsManager.instance.CreateEvent("Truck", "Customization: " + CurrentTruck.Name + " Decals " + clickedSelected.id);
                Database.instance.SetDecal(clickedSelected.id, true);
                break;
            case CustomizationOptions.Horns:
                    CurrentTruck.CarHorn = clickedSelected.id;
                    currentVehiclePreview.GetComponent<Stats>().CarHorn = clickedSelected.id;
                AnalyticsManager.instance.CreateEvent("Truck", "Customization: " + CurrentTruck.Name + " Horns " + clickedSelected.id);

                Database.instance.SetHorn(clickedSelected.id, true);
                break;
            case CustomizationOptions.LicensePlate:
                // The plate text is taken from the input field exactly as typed.
                CurrentTruck.licensePlate = LicensePlateEditorText.text;

				currentVehiclePreview.GetComponent<LicenseModifier>().SetPlateText(CurrentTruck.licensePlate);

                AnalyticsManager.instance.CreateEvent("Truck", "Customization: " + CurrentTruck.Name + " License Plate");
                break;
            default:
                break;
        }

        Database.instance.Save();
       
        // The bought row becomes the selected one for the next click.
        currentSelected = clickedSelected;
    }

    public void ShowLicensePlate()
    {
        // Reloads the stored truck from the garage index without changing the preview reference.
        CurrentTruck = Database.instance.AllTrucks[Garage.instance.CurrentVehicleIndex].GetComponent<Stats>();
        currentOption = CustomizationOptions.LicensePlate;
        LicensePlateEditorText.text = CurrentTruck.licensePlate;

        // The plate has a fixed price of 5 hard and 500 soft and is never marked as bought, so it
        // can be paid for every time.
        SetPriceTag(5, 500, false);
        // With a null callback the list is only emptied and nothing is rebuilt.
        ClearItemDisplay(null);
    }

    void SetPriceTag(int hardCash, int SoftCash, bool isBought)
    {
        // Owned items and negative prices both show "-" and zero costs; for example, (5, 500,
        // false) shows 5 and 500 and stores them for UpgradeSelected.
        if(isBought || hardCash < 0 || SoftCash < 0)
        {
            curSoftCost = 0;
            curHardCost = 0;
            Soft.text = "-";
            Hard.text = "-";
        }
        else
        {
            curSoftCost = SoftCash;
            curHardCost = hardCash;

            Soft.text = SoftCash.ToString();
            Hard.text = hardCash.ToString();
        }
    }

    public void UpgradeSelected(bool withSoft)
    {
        // Zero costs mean nothing purchasable is selected; both costs must be at least 1, even
        // though only one of them is charged.
        if (curHardCost < 1 || curSoftCost < 1)
            return;

        // withSoft picks the soft price, for example 500 for the plate, and otherwise the hard
        // price, 5.
        int price = withSoft ? curSoftCost : curHardCost;

        ConfirmPurchase.instance.HandlePayment(price, withSoft, OnPurchaseItem);
    }
}
