using UnityEngine;

/// <summary>
/// Bools kept in PlayerPrefs as 1 or 0; a missing key reads false.
/// </summary>
public static class BoolPlayerPrefs {
	public static void SetBool(string key, bool value) {
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static bool GetBool(string key) {
		return PlayerPrefs.GetInt(key) == 1;
	}
}
