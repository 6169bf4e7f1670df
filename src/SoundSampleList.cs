using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A class where samples can grouped together into a pool.
/// </summary>
/// <example>
/// [Serializable]
/// public class MainMenuAudioData : SoundSampleList
/// {
///     public SoundSampleList uiAudioClips;
/// }
/// </example>
[System.Serializable]
public class SoundSampleList
{
    /// <summary>
    /// The pool of all audio clips for this sample list.
    /// </summary>
    public List<AudioClip> audioClips;

    /// <summary>
    /// Manages the current sound samples.
    /// </summary>
    private List<AudioClip> audioClipBag;

    /// <summary>
    /// Get the next random audio clip from this pool.
    /// </summary>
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
                // Range on ints excludes the top value, so with Count+1 the clip may go anywhere
                // in the bag, the end included.
                audioClipBag.Insert(Random.Range(0, audioClipBag.Count + 1), audioClip);
            }
        }

        // Throws if audioClips is empty. Each clip is handed out once before the bag refills.
        AudioClip audioClipResult = audioClipBag[0];
        audioClipBag.RemoveAt(0);

        return audioClipResult;
    }
}
