/*
 * Slides a UI panel between a hidden and a shown anchored position with a tweened coroutine.
 * Showing and hiding each stop the other's coroutine by name before starting their own, so the two
 * never run at once. Because a slide starts from wherever the panel sits, a reversal continues
 * smoothly. A shown tooltip hides itself two seconds after it arrives.
 */
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using PaperPlaneTools;

public class AbilityToolTip : MonoBehaviour {
    public float duration = 1f;
    public Tween tween = Tween.QUARTIC;
    public Ease ease;
    public Vector3 hiddenPosition,shownPosition;
    /// <summary>
    /// Set before the coroutine starts, so ToggleToolTip flips direction even while a slide is
    /// still running.
    /// </summary>
    private bool visible;
    void Awake() {
        GetComponent<RectTransform>().anchoredPosition = hiddenPosition;
    }

    void Start () {
    }

    void OnEnable() {
    }

    void OnDisable() {
    }

    void OnDestroy() {
    }
	
	public void ToggleToolTip () {
        if(!visible) {
            ShowToolTip();
        }
        else {
            HideToolTip();
        }
	}

    public void ShowToolTip() {
        visible = true;
        // Stopping by string works only because these coroutines are also started by string name.
        StopCoroutine("HideToolTipCoroutine");
        StartCoroutine("ShowToolTipCoroutine");
    }

    public void HideToolTip() {
        visible = false;
        StopCoroutine("ShowToolTipCoroutine");
        StartCoroutine("HideToolTipCoroutine");
    }

    IEnumerator ShowToolTipCoroutine() {
        float elapsedTime = 0;
        // The start point is read at launch rather than taken from hiddenPosition, so interrupting
        // a hide partway continues from that spot.
        Vector3 position = transform.GetComponent<RectTransform>().anchoredPosition;
        while(elapsedTime < duration) {
            transform.GetComponent<RectTransform>().anchoredPosition = Tweening.TweenVector(elapsedTime, position, shownPosition, duration, tween, ease);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // Snaps to the target because the last frame's elapsed time stays below duration; a
        // duration of zero or less skips the loop and jumps straight here.
        transform.GetComponent<RectTransform>().anchoredPosition = shownPosition;
        yield return new WaitForSeconds(2);
        // Stopping this coroutine from HideToolTip also cancels this two-second wait.
        HideToolTip();
    }

    IEnumerator HideToolTipCoroutine() {
        float elapsedTime = 0;
        Vector3 position = transform.GetComponent<RectTransform>().anchoredPosition;
        while(elapsedTime < duration) {
            transform.GetComponent<RectTransform>().anchoredPosition = Tweening.TweenVector(elapsedTime, position, hiddenPosition, duration, tween, ease);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        transform.GetComponent<RectTransform>().anchoredPosition = hiddenPosition;
    }
}
