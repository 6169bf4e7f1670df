/*
 * Sets a UI Text's color from the palette entry named key, once after Start and again on each
 * changeColor. OnDestroy removes the subscription.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorSelectorText : MonoBehaviour {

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
        Text text = GetComponent<Text>();
        Color color;
        if (maintainAlpha) {
            color = ColorManager.Instance.GetColor(key);
            // With maintainAlpha set, the text keeps its current transparency and takes only RGB
            // from the palette.
            color.a = text.color.a;
        } else {
            color = ColorManager.Instance.GetColor(key);
        }
        text.color = color;
    }

}
