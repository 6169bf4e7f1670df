using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A shop button. An ad button shows its ad; a credit button sells its tier of an item for
/// credits, once the confirmation panel's first button confirms when it has a panel. Buttons that
/// StoreItemsManager builds are initialized by it; buttons placed in the scene (the in-game shop)
/// initialize themselves from tier and itemType once the store's tiers are ready.
/// </summary>
public class StoreItemButton : MonoBehaviour {
	public StoreButtonTypes buttonType;
	public Button button;
	public Text buttonText;
	public string adToCall;
	public Tier tier;
	public ItemTypes itemType;
	// The price in credits.
	public int value;

	private int quantity;
	private bool initialized;
	private Panel confirmationPanel;
	// The button whose purchase the confirmation panel is asking about.
	private static StoreItemButton waitingForConfirmation;

	IEnumerator Start() {
		if (initialized)
			yield break;
		StoreItemsManager storeItemsManager = FindObjectOfType<StoreItemsManager>();
		yield return new WaitUntil(() => storeItemsManager.IsReady);
		InitializedWithoutConfirmation(tier, itemType);
	}

	public void Initialize(Tier tier, ItemTypes itemType, Panel purchaseConfirmationPanel) {
		confirmationPanel = purchaseConfirmationPanel;
		// Every credit button listens to the one confirm button; only the one asking buys.
		confirmationPanel.GetComponentInChildren<Button>().onClick.AddListener(() => {
			if (waitingForConfirmation != this)
				return;
			waitingForConfirmation = null;
			confirmationPanel.HidePanel();
			Buy();
		});
		InitializedWithoutConfirmation(tier, itemType);
	}

	public void InitializedWithoutConfirmation(Tier tier, ItemTypes itemType) {
		initialized = true;
		this.tier = tier;
		this.itemType = itemType;
		TierValues tierValues = FindObjectOfType<StoreItemsManager>().GetTier(itemType, tier);
		quantity = tierValues.quantity;
		value = tierValues.price;
		buttonText.text = "x" + quantity + " " + value.ToString("n0");
		button.onClick.AddListener(OnClick);
	}

	public void SetInteractable(bool interactable) {
		button.interactable = interactable;
	}

	void OnClick() {
		if (buttonType == StoreButtonTypes.ADBUTTON) {
			AdsManager.instance.ShowAd(adToCall);
		} else if (confirmationPanel == null) {
			Buy();
		} else {
			waitingForConfirmation = this;
			confirmationPanel.ShowPanel();
		}
	}

	void Buy() {
		// ShopManager.RemoveCredits lets credits go below zero, so the price is checked here.
		if (ShopManager.CreditsAvailable < value)
			return;
		ShopManager.instance.RemoveCredits(value);
		switch (itemType) {
			case ItemTypes.CREDIT:
				ShopManager.instance.AddCredits(quantity);
				break;
			case ItemTypes.LIFE:
				ShopManager.instance.AddLives(quantity);
				break;
			case ItemTypes.REVIVE:
				ShopManager.instance.AddRevive(quantity);
				break;
			case ItemTypes.TIME:
				ShopManager.instance.AddInfiniteTime(quantity);
				break;
			case ItemTypes.IMMORTALITY:
				ShopManager.instance.AddImmortality(quantity);
				break;
		}
	}
}
