/*
 * An empty MonoBehaviour listing Unity lifecycle callbacks, with no behaviour in any of them.
 */
using UnityEngine;

public class Template : MonoBehaviour {
	
	/// <summary>
	/// Awake runs even when this component is disabled, provided its GameObject is active.
	/// </summary>
	void Awake() {}
	
	// ------------------------------------------------------------------------
	// These functions are only Called on enabled scripts (Monobehaviours only)
	// ------------------------------------------------------------------------
	void Start () {}
	
	void OnEnable() {}
	
	void OnDisable() {}
	
	// ------------------------------------------------------------------------
	// This function is always called on a script even if disabled
	// when a script is attached to an active object and the scene is unloaded
	// ------------------------------------------------------------------------
	void OnDestroy() {}
	
}
