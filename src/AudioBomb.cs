using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Same as audio drop, but less durable for use of audio types that won't be used over and over.
/// </summary>
public class AudioBomb : MonoBehaviour
{
    private AudioSource audioSource;
    [HideInInspector]
    public float playerVelocity;

    #region Properties
    /// <summary>
    /// Get the clip length of the AudioSource
    /// </summary>
    public float clipDuration
    {
        // Reads the component on each call, so this throws if there is no AudioSource or no clip
        // assigned.
        get
        {
            return GetComponent<AudioSource>().clip.length;
        }
    }

    public AudioSource AudioSource
    {
        get
        {
            // Lazily caches the AudioSource; pooled bombs are reused, so the lookup normally runs
            // only once per object.
            if (!audioSource)
            {
                audioSource = GetComponent<AudioSource>();

                if (!audioSource)
                {
                    Debug.LogError("No AudioSource found on this AudioBomb");
                }
            }

            return audioSource;
        }
    }

#endregion

    public void StartBombCoroutine()
    {
        // Refreshes the cached source before playing, because BombCoroutine and RePoolAudioBomob
        // read the field directly rather than the property.
        this.audioSource = GetComponent<AudioSource>();
        StartCoroutine(BombCoroutine());
    }

    /// <summary>
    /// Set the output for this specific AudioBomb, for changing between Sfx/Music effects.
    /// </summary>
    public void SetOutputMixerGroup(string outputMixerGroup)
    {
        // Takes the first group whose path matches the name; throws if the mixer has no such
        // group.
        AudioSource.outputAudioMixerGroup = OptionManager.AudioMixer.FindMatchingGroups(outputMixerGroup)[0];
    }

    /// <summary>
    /// Put the audio bomb back into the SoundManager pool.
    /// </summary>
    public void RePoolAudioBomob()
    {
        // Reparents to the manager so a bomb attached to a grid node is not destroyed with that
        // node while it sits in the pool.
        transform.SetParent(SoundManager.instance.transform);
        audioSource.pitch = 1.0f;
        audioSource.volume = 1.0f;

        SoundManager.instance.RePool(this);
    }
        
    protected IEnumerator BombCoroutine()
    {
        // Destroy is deferred to the end of the frame, so execution continues into the lines
        // below.
        if(!audioSource)
        {
            Destroy(this.gameObject);
        }

        if (!audioSource.isPlaying)
            audioSource.Play();

        // Repools only once playback ends; pausing the source also ends the wait because isPlaying
        // turns false.
        yield return new WaitUntil(() => !audioSource.isPlaying);

        RePoolAudioBomob();
    }
}
