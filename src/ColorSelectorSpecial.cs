/*
 * Feeds three palette colors into the _ColorA, _ColorB and _ColorC properties of the Image's
 * material. It applies them once after Start and again on every changeColor, and unsubscribes in
 * OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorSelectorSpecial : MonoBehaviour {

    public string colorA;
    public string colorB;
    public string colorC;
    public bool maintainAlpha = false;

    // Use this for initialization
    IEnumerator Start() {
        // Accessing Instance here also creates and loads a manager if none is in the scene.
        if (!ColorManager.Instance.IsReady) {
            yield return null;
        }
        ColorManager.Instance.changeColor += ChangeColor;
        ChangeColor();
    }

    private void OnDestroy() {
        ColorManager.Instance.changeColor -= ChangeColor;
    }

    void ChangeColor() {
        // Each key is looked up on its own, so an unknown name turns only that shader slot
        // magenta.
        GetComponent<Image>().material.SetColor("_ColorA", ColorManager.Instance.GetColor(colorA));
        GetComponent<Image>().material.SetColor("_ColorB", ColorManager.Instance.GetColor(colorB));
        GetComponent<Image>().material.SetColor("_ColorC", ColorManager.Instance.GetColor(colorC));
    }

}
