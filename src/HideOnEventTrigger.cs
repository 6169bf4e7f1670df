using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Hides one target object when a named event fires, unsubscribing itself first so the hide runs
/// once per subscription.
/// </summary>
public class HideOnEventTrigger : MonoBehaviour
{
    public string eventTrigger;
    public Transform transformToHide;
    private StateID currentStateID;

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
        EventManager.StartListening(eventToListen, () => Hide(eventToListen));
    }
    
    public void StopListeningParam(string eventToListen)
    {
        EventManager.StopListening(eventToListen, () => Hide(eventToListen));
    }

    public void ShowTransform()
    {
        if (GameManager.CurrentStateID == currentStateID)
            transformToHide.gameObject.SetActive(true);
    }

    /// <summary>
    /// Records the current game state so the delayed show is skipped if the state changes before
    /// the delay ends.
    /// </summary>
    public void ShowTransformInTime(float delayTime)
    {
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
