/*
 * Holds a named palette of colors loaded from a JSON file in StreamingAssets and tells subscribers
 * when it changes. On first use, Instance finds or creates the manager and calls Init, which keeps
 * it across scene loads and loads fileName synchronously. Selector components read colors with
 * GetColor and subscribe to changeColor. The "reloadColors" event calls ReloadData, which
 * overwrites entries from another file and then fires changeColor so every subscriber repaints.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorManager : MonoBehaviour {
    public string fileName;
    Dictionary<string, Color> colorDictionary;

    static ColorManager colorManager;
    bool isReady;
    public System.Action changeColor;
    public bool bruteForce;

    public static ColorManager Instance {
        get {
            // Unity's overloaded bool test also treats a destroyed manager as missing, which
            // triggers a new search.
            if (!colorManager) {
                colorManager = FindObjectOfType(typeof(ColorManager)) as ColorManager;

                if (!colorManager) {
                    Debug.LogError("No active instance of the ColorManager script was found");
                    colorManager = new GameObject("Color Manager").AddComponent<ColorManager>();
                    colorManager.fileName = "PalleteBase.json";
                }
                // Init runs in both cases. A manager found in the scene loads its inspector
                // fileName, and a created one loads the default file set just above.
                colorManager.Init();
            }

            return colorManager;

        }
    }

    public bool IsReady {
        get {
            return isReady;
        }
    }

    private void Awake() {
        EventManager.StartListening("reloadColors", () => {
            ReloadData("reversePalette.json");
        });
    }

    public void SetBruteForce(bool _bruteForce) {
        this.bruteForce = _bruteForce;
    }

    public void LoadColorPallette(string fileName) {
        isReady = false;
        // Builds a fresh dictionary. The request is polled until it finishes, so the palette is
        // complete when the method returns, and isReady stays false until then. Dictionary.Add
        // throws if the file repeats a name.
        colorDictionary = new Dictionary<string, Color>();
        var filePath = System.IO.Path.Combine(Application.streamingAssetsPath, fileName);
        Debug.Log(fileName);
        Debug.Log(filePath);
        var www = new WWW(filePath);
        while (!www.isDone) ;
        var fileContents = www.text;
        var dataHolder = JsonUtility.FromJson<ColorData>(fileContents);
        for(int i = 0; i < dataHolder.items.Length; i++) {
            colorDictionary.Add(dataHolder.items[i].name, dataHolder.items[i].color);
        }
        Debug.Log("Data loaded, dictionary contains: " + colorDictionary.Count + " entries");
        isReady = true;
    }

    public void ReLoadColorPallette(string fileName) {
        isReady = false;
        var filePath = System.IO.Path.Combine(Application.streamingAssetsPath, fileName);
        Debug.Log(fileName);
        Debug.Log(filePath);
        var www = new WWW(filePath);
        while (!www.isDone) ;
        var fileContents = www.text;
        var dataHolder = JsonUtility.FromJson<ColorData>(fileContents);
        for (int i = 0; i < dataHolder.items.Length; i++) {
            // Indexer assignment adds or overwrites by name, so colors absent from the new file
            // keep their old values. This needs the dictionary created by an earlier
            // LoadColorPallette.
            colorDictionary[dataHolder.items[i].name] = dataHolder.items[i].color;
        }
        Debug.Log("Data loaded, dictionary contains: " + colorDictionary.Count + " entries");
        isReady = true;
    }

    public Color GetColor(string key) {
        // An unknown key logs an error and returns magenta, which makes a missing palette entry
        // plain on screen.
        Color temp = Color.magenta;
        if (colorDictionary.ContainsKey(key)) {
            temp = colorDictionary[key];
        } else {
            Debug.LogError("Dictionary does not contain key: " + key);
        }
        return temp;
    }

    public void ChangeAllColors() {
        if (changeColor != null) changeColor();
    }

    public void ReloadData(string _fileName) {
        fileName = _fileName;
        ReLoadColorPallette(fileName);
        // The palette is updated before subscribers are notified, so their handlers read the new
        // colors.
        ChangeAllColors();
    }

    void Init() {
        DontDestroyOnLoad(this.gameObject);
        LoadColorPallette(fileName);
    }

}
