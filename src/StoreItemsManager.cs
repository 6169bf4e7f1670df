/*
 * Builds the shop UI from item data set in the inspector, once localization and remote settings
 * are available. Start waits for the localization table and runs GetRemoteSettings to fill
 * per-item tier tables of quantity and price. It then waits until the shared remote parameter
 * counter reaches its target and IsReady is set, and calls Initialize. Initialize creates one
 * store item per data entry, with an ad or credit button for each tier, and subscribes quantity
 * labels to EventManager events. GetTier serves tier lookups and depends on the tables that
 * GetRemoteSettings fills.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoreItemsManager : MonoBehaviour
{
	public List<StoreItemData> storeItemDataList;

	[Space]
	public Transform storeItemPrefab;
	public Transform storeItemsParent;
	public Transform storeAdButtonPrefab;
	public Transform storeCreditButtonPrefab;

	public Panel purchaseConfirmationPanel;

	/// <summary>
	/// Each table maps a tier to its quantity and price. All of them stay null until
	/// GetRemoteSettings assigns them.
	/// </summary>
	Dictionary<Tier, TierValues> creditTiers;
	Dictionary<Tier, TierValues> lifeTiers;
	Dictionary<Tier, TierValues> reviveTiers;
	Dictionary<Tier, TierValues> timeTiers;
	Dictionary<Tier, TierValues> immortalityTiers;

	/// <summary>
	/// Set only by GetRemoteSettings, after every tier table is filled.
	/// </summary>
	public bool IsReady { get; private set; }
	string value;

	IEnumerator Start()
	{
		yield return new WaitUntil(() => { return LocalizationManager.Instance.IsReady; });

		StartCoroutine(GetRemoteSettings(Time.time));

		// Waits for the shared counter of loaded remote parameters to reach the count the remote
		// settings manager expects. GetRemoteSettings adds 24 to this counter.
		yield return new WaitUntil(() => { return RemoteSettingsManager.Instance.NumberOfRemoteParametersReady == RemoteSettingsManager.Instance.numberOfRemoteParametersToSync; });

		// Initialize reads the tier tables, so it also waits for IsReady.
		yield return new WaitUntil(() => IsReady);

		Initialize();
	}

	void Update() { }

	void OnEnable() { }

	void OnDisable() { }

	void OnDestroy() { }

	/// <summary>
	/// Runs in the editor to label list entries in the inspector. For example, an ad button at tier
	/// TIER_1 shows as "ADBUTTON - TIER_1".
	/// </summary>
	void OnValidate()
	{
		if (storeItemDataList != null)
		{
			foreach (StoreItemData itemData in storeItemDataList)
			{
				itemData.name = itemData.itemTitleKey;

				foreach (TierData tierData in itemData.tierDatas)
				{
					tierData.name = tierData.storeItemButtonType.ToString()  + " - " + tierData.tier.ToString();
				}
			}
		}
	}

	/// <summary>
	/// Looks up the quantity and price for an item type and tier. An unknown type logs an error and
	/// returns (0, 0), while a tier absent from the table throws KeyNotFoundException. Call this
	/// only after IsReady, since GetRemoteSettings assigns the tables.
	/// </summary>
	public TierValues GetTier(ItemTypes itemType, Tier tier)
	{
		TierValues tierValues = new TierValues(0, 0);

		switch (itemType)
		{
			case ItemTypes.CREDIT:
				tierValues = creditTiers[tier];
				break;

			case ItemTypes.LIFE:
				tierValues = lifeTiers[tier];
				break;

			case ItemTypes.REVIVE:
				tierValues = reviveTiers[tier];
				break;

			case ItemTypes.TIME:
				tierValues = timeTiers[tier];
				break;

			case ItemTypes.IMMORTALITY:
				tierValues = immortalityTiers[tier];
				break;

			default:
				Debug.LogError("Sumnt went wrong ey?");
				break;
		}

		return tierValues;
	}

	void Initialize()
	{
		foreach (StoreItemData itemData in storeItemDataList)
		{
			StoreItem storeItem = Instantiate(storeItemPrefab, storeItemsParent).GetComponent<StoreItem>();
			storeItem.Initialize(itemData.itemSprite, itemData.itemColorKey, itemData.itemTitleKey, itemData.itemTextKey);

			// Owned-quantity labels update through EventManager. Time, immortality and revive
			// items all listen to the same "updateAbilityGUI" event, and each lambda captures its
			// own storeItem.
			if (itemData.displayOwnedQuantity)
			{
				storeItem.itemOwnedQuantityText.gameObject.AddComponent<ColorSelector>().key = itemData.itemColorKey;

				switch (itemData.purchasableType)
				{
					case ItemTypes.CREDIT:
						EventManager.StartListening("updateCreditsText", () =>
						{
							storeItem.SetItemOwnedQuantityText(ShopManager.CreditsAvailable);
						});
						break;
					case ItemTypes.LIFE:
						EventManager.StartListening("updateLivesText", () =>
						{
							storeItem.SetItemOwnedQuantityText(LivesManager.LivesAvailable);
						});
						break;
					case ItemTypes.TIME:
						EventManager.StartListening("updateAbilityGUI", () =>
						{
							storeItem.SetItemOwnedQuantityText(ShopManager.TimeAbilityAvailable);
						});
						break;
					case ItemTypes.IMMORTALITY:
						EventManager.StartListening("updateAbilityGUI", () =>
						{
							storeItem.SetItemOwnedQuantityText(ShopManager.ImmortalityAbilityAvailable);
						});
						break;
					case ItemTypes.REVIVE:
						EventManager.StartListening("updateAbilityGUI", () =>
						{
							storeItem.SetItemOwnedQuantityText(ShopManager.ReviveAbilityAvailable);
						});
						break;

					default:
						break;
				}
			}

			foreach (TierData tierData in itemData.tierDatas)
			{
				RectTransform button;

				switch (tierData.storeItemButtonType)
				{
					case StoreButtonTypes.ADBUTTON:
						// Ad buttons are initialized without the confirmation panel, and they take
						// the localized "adsButtonText" label and the ad to call from the tier
						// data.
						button = Instantiate(storeAdButtonPrefab, storeItem.transform) as RectTransform;
						StoreItemButton storeButton = button.GetComponent<StoreItemButton>();
						storeButton.buttonType = tierData.storeItemButtonType;
						storeButton.InitializedWithoutConfirmation(tierData.tier, itemData.purchasableType);
						storeButton.buttonText.text = LocalizationManager.Instance.GetLocalizedValue("adsButtonText");
						storeButton.adToCall = tierData.adToCall;
						storeItem.AddButton(button);
						break;

					case StoreButtonTypes.CREDITBUTTON:
						// Credit buttons receive the shared confirmation panel, unlike ad buttons.
						button = Instantiate(storeCreditButtonPrefab, storeItem.transform) as RectTransform;
						storeButton = button.GetComponent<StoreItemButton>();
						storeButton.Initialize(tierData.tier, itemData.purchasableType, purchaseConfirmationPanel);
						storeButton.buttonType = tierData.storeItemButtonType;
						storeItem.AddButton(button);
						break;

					default:
						// Any other button type creates nothing for this tier.
						Debug.LogError("Store Item Data's Store Item Button Type not valid");
						break;
				}
			}
		}

		// Fires each update event once, so every subscribed label shows its current quantity right
		// after creation.
		EventManager.TriggerEvent("updateCreditsText");
		EventManager.TriggerEvent("updateLivesText");
		EventManager.TriggerEvent("updateAbilityGUI");
	}

	/// <summary>
	/// Waits for remote settings or for the manager's timeout, whichever comes first, then builds
	/// the tier tables from whatever values the remote settings manager holds at that point. Credit
	/// tiers are fixed at quantity 10 and price 10.
	/// </summary>
	IEnumerator GetRemoteSettings(float startTime)
	{
        //Wait until remote settings are ready or until the loading takes more time than the set timeout
        while (!RemoteSettingsManager.Instance.Ready && Time.time - startTime < RemoteSettingsManager.Instance.Timeout)
        {
            yield return null;
        }

        creditTiers = new Dictionary<Tier, TierValues>()
        {
            { Tier.TIER_1, new TierValues(10, 10) },
            { Tier.TIER_2, new TierValues(10, 10) },
            { Tier.OUTSIDE_TIER, new TierValues(10, 10) }
        };

        lifeTiers = new Dictionary<Tier, TierValues>()
        {
            { Tier.TIER_1, new TierValues(RemoteSettingsManager.Instance.Remote_shopLifeTier1Quantity, RemoteSettingsManager.Instance.Remote_shopLifeTier1Price) },
            { Tier.TIER_2, new TierValues(RemoteSettingsManager.Instance.Remote_shopLifeTier2Quantity, RemoteSettingsManager.Instance.Remote_shopLifeTier2Price) },
            { Tier.OUTSIDE_TIER, new TierValues(RemoteSettingsManager.Instance.Remote_shopLifeOutsideTierQuantity, RemoteSettingsManager.Instance.Remote_shopLifeOutsideTierPrice) }
        };

        reviveTiers = new Dictionary<Tier, TierValues>()
        {
            { Tier.TIER_1, new TierValues(RemoteSettingsManager.Instance.Remote_shopReviveTier1Quantity, RemoteSettingsManager.Instance.Remote_shopReviveTier1Price) },
            { Tier.TIER_2, new TierValues(RemoteSettingsManager.Instance.Remote_shopReviveTier2Quantity, RemoteSettingsManager.Instance.Remote_shopReviveTier2Price) },
            { Tier.OUTSIDE_TIER, new TierValues(RemoteSettingsManager.Instance.Remote_shopReviveOutsideTierQuantity, RemoteSettingsManager.Instance.Remote_shopReviveOutsideTierPrice) }
        };

        timeTiers = new Dictionary<Tier, TierValues>()
        {
            { Tier.TIER_1, new TierValues(RemoteSettingsManager.Instance.Remote_shopTimeTier1Quantity, RemoteSettingsManager.Instance.Remote_shopTimeTier1Price) },
            { Tier.TIER_2, new TierValues(RemoteSettingsManager.Instance.Remote_shopTimeTier2Quantity, RemoteSettingsManager.Instance.Remote_shopTimeTier2Price) },
            { Tier.OUTSIDE_TIER, new TierValues(RemoteSettingsManager.Instance.Remote_shopTimeOutsideTierQuantity, RemoteSettingsManager.Instance.Remote_shopTimeOutsideTierPrice) }
        };

        immortalityTiers = new Dictionary<Tier, TierValues>()
        {
            { Tier.TIER_1, new TierValues(RemoteSettingsManager.Instance.Remote_shopImmortalityTier1Quantity, RemoteSettingsManager.Instance.Remote_shopImmortalityTier1Price) },
            { Tier.TIER_2, new TierValues(RemoteSettingsManager.Instance.Remote_shopImmortalityTier2Quantity, RemoteSettingsManager.Instance.Remote_shopImmortalityTier2Price) },
            { Tier.OUTSIDE_TIER, new TierValues(RemoteSettingsManager.Instance.Remote_shopImmortalityOutsideTierQuantity, RemoteSettingsManager.Instance.Remote_shopImmortalityOutsideTierPrice) }
        };

        yield return null;
        // The 24 comes from four remote-backed tables, times three tiers each, times two values (a
        // quantity and a price).
        RemoteSettingsManager.Instance.NumberOfRemoteParametersReady += 24;

        IsReady = true;
    }
}

/// <summary>
/// Inspector entry for one store item: its icon, the localization keys for title and text, a color
/// key, the item type and the buttons to create.
/// </summary>
[System.Serializable]
public class StoreItemData
{
    [HideInInspector]
    public string name;

	[Header("Store Item Icon")]
	public Sprite itemSprite;

	[Header("Store Item Text")]
	public string itemTitleKey;
	public string itemTextKey;

	/// <summary>
	/// Color key passed to the store item and to the owned-quantity label.
	/// </summary>
	public string itemColorKey = "black";

	public ItemTypes purchasableType;

	/// <summary>
	/// When true, Initialize subscribes the item's owned-quantity label to the matching update
	/// event.
	/// </summary>
	public bool displayOwnedQuantity;

	[Header("Store Item Button Quantities")]
	public List<TierData> tierDatas;
}

/// <summary>
/// One button of a store item. adToCall is read only for ad buttons, while tier is passed to both
/// kinds.
/// </summary>
[System.Serializable]
public class TierData
{
	[HideInInspector]
	public string name;

	public StoreButtonTypes storeItemButtonType;

	[ConditionalHide("storeItemButtonType", (int)StoreButtonTypes.CREDITBUTTON)]
	public Tier tier;

	[ConditionalHide("storeItemButtonType", (int)StoreButtonTypes.ADBUTTON)]
	public string adToCall;
}

/// <summary>
/// Quantity and price pair returned by GetTier.
/// </summary>
public struct TierValues
{
	public int quantity;
	public int price;

	public TierValues(int _quantity, int _price)
	{
		quantity = _quantity;
		price = _price;
	}
}
