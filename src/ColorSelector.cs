/*
 * Tints one object with the ColorManager color named by key and recolors it each time ColorManager
 * raises changeColor. On start it subscribes and applies the current color, and on destroy it
 * unsubscribes. ChangeColorKey switches to another key at runtime, as AbilityManager does for the
 * revive button's label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorSelector : MonoBehaviour {

    public string key;
    public bool maintainAlpha;

    // Use this for initialization
    IEnumerator Start () {
        // Delays subscribing by one frame when ColorManager reports it is not ready.
        if(!ColorManager.Instance.IsReady) {
            yield return null;
        }
        ColorManager.Instance.changeColor += ChangeColor;
        ChangeColor();
    }

    private void OnDestroy() {
        ColorManager.Instance.changeColor -= ChangeColor;
    }

    public void ChangeColorKey(string _key) {
        this.key = _key;
        ChangeColor();
    }

    /// <summary>
    /// Only the first match is colored, checked in order: main camera background, Image, Text,
    /// MeshRenderer. With maintainAlpha set, the target keeps its current transparency.
    /// </summary>
    void ChangeColor () {
        Color color = ColorManager.Instance.GetColor(key);
        if (transform == Camera.main.transform) {
            if (maintainAlpha) {
                color.a = Camera.main.backgroundColor.a;
            } 
            Camera.main.backgroundColor = color;
        } else if (GetComponent<Image>()) {
            if (maintainAlpha) {
                color.a = GetComponent<Image>().color.a;
            }
            GetComponent<Image>().color = color;
        } else if (GetComponent<Text>()) {
            if (maintainAlpha) {
                color.a = GetComponent<Text>().color.a;
            }
            GetComponent<Text>().color = color;
        } else if (GetComponent<MeshRenderer>()) {
            if(maintainAlpha) {
                color.a = GetComponent<MeshRenderer>().material.color.a;
            }
            GetComponent<MeshRenderer>().material.color = color;
        }
    }

}
