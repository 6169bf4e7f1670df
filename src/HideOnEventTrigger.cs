/*
 * Hides a transform when a named event fires, then unsubscribes, so later firings do nothing.
 * StartListening uses the serialized eventTrigger. StartListeningParam takes any event name and
 * stores its closure per name, so the same delegate can later be removed. ShowTransformInTime
 * re-shows the transform after a delay, but only if the game state has not changed in the
 * meantime.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HideOnEventTrigger : MonoBehaviour
{
    public string eventTrigger;
    public Transform transformToHide;
    private StateID currentStateID;
    private System.Collections.Generic.Dictionary<string, UnityAction> paramHides = new System.Collections.Generic.Dictionary<string, UnityAction>();

    public void StartListening()
    {
        EventManager.StartListening(eventTrigger, Hide);
    }
    
    public void StopListening()
    {
        EventManager.StopListening(eventTrigger, Hide);
    }
    
    public void StartListeningParam(string eventToListen)
    {
        // A second call for the same name replaces the stored closure, and only the latest one can
        // be removed by StopListeningParam.
        paramHides[eventToListen] = () => Hide(eventToListen);
        EventManager.StartListening(eventToListen, paramHides[eventToListen]);
    }
    
    public void StopListeningParam(string eventToListen)
    {
        UnityAction hide;
        if (paramHides.TryGetValue(eventToListen, out hide))
            EventManager.StopListening(eventToListen, hide);
    }

    public void ShowTransform()
    {
        if (GameManager.CurrentStateID == currentStateID)
            transformToHide.gameObject.SetActive(true);
    }

    public void ShowTransformInTime(float delayTime)
    {
        // Recorded now so that ShowTransform can detect a state change during the delay and skip
        // showing.
        currentStateID = GameManager.CurrentStateID;
        Utilities.instance.StartDelayedMethodCoroutine(ShowTransform, delayTime);
    }

    private void Hide()
    {
        StopListening();
        transformToHide.gameObject.SetActive(false);
    }

    private void Hide(string eventToListen)
    {
        StopListeningParam(eventToListen);
        transformToHide.gameObject.SetActive(false);
    }
}
