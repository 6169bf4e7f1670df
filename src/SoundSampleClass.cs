/*
 * Hands out this class's clips in shuffled order: a private bag is filled with a random
 * arrangement of audioClips and drained from the front, so each pass returns every clip once
 * before the bag is reshuffled.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SoundSampleClass
{
    [HideInInspector]
    public string name;
    public List<AudioClip> audioClips;

    /// <summary>
    /// Manages the current sound samples.
    /// </summary>
    private List<AudioClip> audioClipBag;

    public AudioClip GetNextClip()
    {
        if (audioClipBag == null)
        {
            audioClipBag = new List<AudioClip>();
        }

        if (audioClipBag.Count == 0)
        {
            foreach (AudioClip audioClip in audioClips)
            {
                audioClipBag.Insert(Random.Range(0, audioClipBag.Count + 1), audioClip);
            }
        }

        // If audioClips is empty, the bag stays empty and reading index 0 throws.
        AudioClip audioClipResult = audioClipBag[0];
        audioClipBag.RemoveAt(0);

        return audioClipResult;
    }
}
