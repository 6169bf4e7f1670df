/*
 * Sets a UI Image's color from the palette entry named key, applying it once after Start and again
 * on each changeColor. Start yields one frame when the manager is not ready, and OnDestroy
 * unsubscribes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorSelectorImage : MonoBehaviour {

    public string key;
    public bool maintainAlpha = false;

    // Use this for initialization
    IEnumerator Start() {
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
        Image image = GetComponent<Image>();
        Color color = Color.magenta;
        if (maintainAlpha) {
            color = ColorManager.Instance.GetColor(key);
            // With maintainAlpha set, only RGB comes from the palette. An image at alpha 0.5 stays
            // at 0.5 after a palette change.
            color.a = image.color.a;
        } else {
            color = ColorManager.Instance.GetColor(key);
        }
        image.color = color;
    }

}
