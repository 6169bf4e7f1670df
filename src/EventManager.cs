using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Global bus of named events. The registry is static, so it exists before any Awake and outlives
/// a scene load.
/// </summary>
public static class EventManager {
	private static Dictionary<string, UnityAction> events = new Dictionary<string, UnityAction>();

	public static void StartListening(string eventName, UnityAction listener) {
		UnityAction listeners;
		events.TryGetValue(eventName, out listeners);
		events[eventName] = listeners + listener;
	}

	public static void StopListening(string eventName, UnityAction listener) {
		UnityAction listeners;
		if (events.TryGetValue(eventName, out listeners))
			events[eventName] = listeners - listener;
	}

	/// <summary>
	/// Removes every listener of the event, anonymous ones included.
	/// </summary>
	public static void StopListening(string eventName) {
		events.Remove(eventName);
	}

	public static void TriggerEvent(string eventName) {
		UnityAction listeners;
		if (!events.TryGetValue(eventName, out listeners) || listeners == null)
			return;
		// The listeners are read before any runs, so one may start or stop listening meanwhile;
		// the change counts from the next trigger.
		foreach (UnityAction listener in listeners.GetInvocationList())
			listener();
	}
}
