/*
 * TipsTricks shows a random localized tip when the "updateTips" event fires. ToolTip shows or
 * hides a panel and turns the main camera's Blur on or off to match.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class TipsTricks : MonoBehaviour
{
	public Text tipText;
	public int tipCount;

	void Awake()
	{
		EventManager.StartListening("updateTips", () =>
		{
			UpdateTipText();
		});
	}

	public bool UpdateTipText()
	{
		if(!LocalizationManager.Instance.IsReady)
		{
			return false;
		}

		// The int overload of Random.Range excludes its max, so a tipCount of 3 picks tip_0, tip_1
		// or tip_2.
		tipText.text = "\"" + LocalizationManager.Instance.GetLocalizedValue("tip_" + Random.Range(0, tipCount)) + "\"";
		return true;
	}
}
public class ToolTip : MonoBehaviour
{
	public RectTransform panel;

	Blur blur;

	void Start()
	{
		blur = Camera.main.gameObject.GetComponent<Blur>();
	}

	void Update()
	{
		// While the panel is open, any finger press closes it.
		if(panel.gameObject.activeSelf && Utilities.GetFingerInputDown())
		{
			Toggle();
		}
	}

	public void Toggle()
	{
		panel.gameObject.SetActive(!panel.gameObject.activeSelf);
		blur.enabled = panel.gameObject.activeSelf;
	}
}
