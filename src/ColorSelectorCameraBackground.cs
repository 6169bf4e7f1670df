/*
 * Paints the main camera background with the palette color for key and repaints it on every
 * changeColor. Start yields one frame if the manager is not ready, then subscribes and applies
 * once. OnDestroy unsubscribes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ColorSelectorCameraBackground : MonoBehaviour {

    public string key;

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
        Camera.main.backgroundColor = ColorManager.Instance.GetColor(key);
    }

}
