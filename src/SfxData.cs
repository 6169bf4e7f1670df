using UnityEngine;

[System.Serializable]
public class SfxData
{
    /// <summary>
    /// Set from key by SoundManager.OnValidate, so inspector list entries show their key.
    /// </summary>
    [HideInInspector]
    public string name;

    /// <summary>
    /// String key used for accessing this object in a Dictionary.
    /// </summary>
    public string key;
    public AudioClip clip;
    [Range(0, 1)]
    public float volume;
}
