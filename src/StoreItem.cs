using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One shop row: the item's icon and title in its palette colour, its localized text, the owned
/// quantity and the row's buttons.
/// </summary>
public class StoreItem : MonoBehaviour {
	public Image itemImage;
	public Text itemTitleText;
	public Text itemText;
	public Text itemOwnedQuantityText;
	public Transform buttonsParent;

	public void Initialize(Sprite itemSprite, string itemColorKey, string itemTitleKey, string itemTextKey) {
		itemImage.sprite = itemSprite;
		// Colour selectors follow a later palette change.
		itemImage.gameObject.AddComponent<ColorSelector>().key = itemColorKey;
		itemTitleText.gameObject.AddComponent<ColorSelector>().key = itemColorKey;
		itemTitleText.text = LocalizationManager.Instance.GetLocalizedValue(itemTitleKey);
		itemText.text = LocalizationManager.Instance.GetLocalizedValue(itemTextKey).Replace("\\n", "\n");
	}

	public void SetItemOwnedQuantityText(int quantity) {
		itemOwnedQuantityText.text = quantity.ToString("n0");
	}

	public void AddButton(RectTransform button) {
		button.SetParent(buttonsParent);
	}
}
