/*
 * Waits each frame for the localization table, then sets this object's Text to the string for key,
 * turning literal \n sequences into line breaks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour
{
	public string key;

	IEnumerator Start()
	{
		while(!LocalizationManager.Instance.IsReady)
		{
			yield return null;
		}

		Text text = GetComponent<Text>();
		string label = LocalizationManager.Instance.GetLocalizedValue(key);
		label = label.Replace("\\n", "\n");

		text.text = label;
	}
}
