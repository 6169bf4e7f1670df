/*
 * Relays a string event name straight to EventManager's TriggerEvent.
 */
using UnityEngine;

public class AnimationTriggerEvent : MonoBehaviour {
    public void TriggerEvent(string eventToTrigger) {
        EventManager.TriggerEvent(eventToTrigger);
    }
}
