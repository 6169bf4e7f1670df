/*
 * Loads a JSON table of key/value strings from StreamingAssets into a dictionary and serves
 * lookups by key through a singleton that persists across scenes. Start picks the file from the
 * device language when autoLanguage is set. LoadLocalizedText reads and parses that file, then
 * raises IsReady. Callers must wait for IsReady before calling GetLocalizedValue.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

[Serializable]
public class LocalizationData
{
	public LocalizationItem[] items;
}

[Serializable]
public class LocalizationItem
{
	public string key;
	public string value;
}

public class LocalizationManager : MonoBehaviour
{
	#region Singleton Setup
	static LocalizationManager instance;

	public static LocalizationManager Instance
	{
		get
		{
			// AddComponent runs Awake at once, and Awake stores the new component in instance, so
			// later calls return the same object.
			if(instance == null)
			{
				return new GameObject("Localization Manager").AddComponent<LocalizationManager>();
			}
			else
			{
				return instance;
			}
		}
	}
	#endregion

	Dictionary<string, string> localizedText;

	/// <summary>
	/// Set only at the end of LoadLocalizedText, and other scripts poll it before reading text.
	/// </summary>
	bool isReady = false;

	public bool IsReady
	{
		get
		{
			return isReady;
		}
	}

	public bool autoLanguage = true;

	string missingTextString = "Localized text not found";

	void Awake()
	{
		if(instance == null)
		{
			instance = this;
		}
		else if(instance != this)
		{
			Destroy(gameObject);
		}

		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		if(autoLanguage)
		{
			// Any language without its own case falls back to the English file.
			switch (Application.systemLanguage)
			{
				case SystemLanguage.English:
					LoadLocalizedText("localizedText_en.json");
					break;
				case SystemLanguage.Italian:
					LoadLocalizedText("localizedText_it.json");
					break;
				case SystemLanguage.French:
					LoadLocalizedText("localizedText_fr.json");
					break;
				case SystemLanguage.German:
					LoadLocalizedText("localizedText_de.json");
					break;
				case SystemLanguage.Spanish:
					LoadLocalizedText("localizedText_es.json");
					break;
				case SystemLanguage.Russian:
					LoadLocalizedText("localizedText_ru.json");
					break;
				default:
					LoadLocalizedText("localizedText_en.json");
					break;
			}
		}
		else
		{
			LoadLocalizedText("localizedText_it.json");
		}
	}

	public void LoadLocalizedText(string fileName)
	{
		// Each call makes a fresh dictionary, so a new language replaces the earlier one rather
		// than merging into it.
		localizedText = new Dictionary<string, string>();

		string filePath = Path.Combine(Application.streamingAssetsPath, fileName);

		WWW reader = new WWW(filePath);

		// Spins until the read completes, so the whole file is loaded before this method returns.
		while (!reader.isDone) { }

		string dataAsJson = reader.text;
		reader.Dispose();

		LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(dataAsJson);

		for (int i = 0; i < loadedData.items.Length; i++)
		{
			// Dictionary.Add throws on a repeated key, so each key may appear only once in the
			// file.
			localizedText.Add(loadedData.items[i].key, loadedData.items[i].value);
		}

		Debug.Log("Data loaded, dictionary contains: " + localizedText.Count + " entries");

		isReady = true;
	}

	public string GetLocalizedValue(string key)
	{
		string result = missingTextString;

		if(localizedText.ContainsKey(key))
		{
			result = localizedText[key];
		}
		else
		{
			Debug.LogError("Dictionary does not contain key: " + key);
		}

		return result;
	}

}
