using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using System.Collections;

public class SoundManager : MonoBehaviour
{
    #region Private Variables
    /* Static Instance */
    private static SoundManager soundManager;
    private int seed;

    /* Audio Bomb */
    private bool queueStarted = false;
    /// <summary>
    /// Music samples waiting to be played in order by PlaySamplesAudioBomb; separate from the
    /// reusable pool.
    /// </summary>
    private Queue<AudioBomb> audioQueue = new Queue<AudioBomb>();
    #endregion

    #region Serialize Private
    /* Grid samples */
    [Header("Grid samples")]
    public SoundSampleList soundSampleList;
    public List<SoundSampleClass> soundSampleClasses;
    public float audioBombVolume;

    /// <summary>
    /// Minimum amount of time the next audio drop will wait before playing.
    /// The closer it is to the end of the current samples audio clip. The longer
    /// it will wait, creating the overlap effect.
    /// </summary>
    [Tooltip("Min and max overlap time for samples")]
    public float minOverlapTime;

    /// <summary>
    /// Maximum amount of time the next audio drop will wait before playing. 
    /// The closer it is to the end of the current samples audio clip. The longer
    /// it will wait, creating the overlap effect.
    /// </summary>
    [Tooltip("Min and max overlap time for samples")]
    public float maxOverlapTime;
    public bool randomSample = false;

    /* Sfx */
    [Header("Sfx")]
    /// <summary>
    /// SoundFx's that will be going into this projects SoundManager.
    /// </summary>
    public List<SfxData> sfxDatas;

    /// <summary>
    /// Volume of the entire sfx for this game.
    /// </summary>
    [Range(0, 1)]
    public float sfxVolume;

    /* AudioMixer Snapshots */
    [Header("AudioMixer effect Snapshots")]
    public AudioMixerSnapshot fastSnapShot;
    public AudioMixerSnapshot slowSnapShot;
    public AudioMixerSnapshot normalSnapShot;

    [Header("Snapshot fade values")]
    [Range(0, 2)]
    public float normalSnapshotTimeToReach;

    [Range(0, 2)]
    public float slowSnapshotTimeToReach;

    [Range(0, 2)]
    public float fastSnapshotTimeToReach;
    #endregion

    /// <summary>
    /// Dictionary of SfxData, by Key.
    /// </summary>
    private Dictionary<string, SfxData> sfxDictionary;

    #region Private
    /// <summary>
    /// Generic AudioBomb pool.
    /// </summary>
    private Queue<AudioBomb> audioBombPool;

    /// <summary>
    /// The main AudioSource.
    /// </summary>
    private AudioSource mainTheme;
    #endregion

    #region MonoBehaviours
    /// <summary>
    /// Apply all sound data to SoundManager.
    /// </summary>
    void Awake()
    {
        mainTheme = GetComponent<AudioSource>();

        EventManager.StartListening("win", () =>
        {
            // Every queued bomb is repooled but the queue itself is not cleared here; Init clears
            // it on the next level.
            foreach (AudioBomb audioBomb in audioQueue)
            {
                audioBomb.RePoolAudioBomob();
                queueStarted = false;
                // Stops PlaySamplesAudioBomb; queueStarted is reset alongside so the next
                // PlayAudioClip can restart it.
                StopAllCoroutines();
            }
        });

        EventManager.StartListening("onPlayerDeath", () =>
        {
            foreach (AudioBomb audioBomb in audioQueue)
            {
                audioBomb.RePoolAudioBomob();
                queueStarted = false;
                StopAllCoroutines();
            }
        });

        sfxDictionary = new Dictionary<string, SfxData>();

        foreach (SfxData sfxData in sfxDatas)
        {
            // Keys must be unique; a duplicate key throws here and stops the rest of Awake,
            // including the theme listeners.
            sfxDictionary.Add(sfxData.key, sfxData);
        }

        EventManager.StartListening("unPauseTheme", () => { mainTheme.UnPause(); });
        EventManager.StartListening("playTheme", () => { mainTheme.Play(); });
        EventManager.StartListening("pauseTheme", () => { mainTheme.Pause(); });
    }

    private void Start()
    {

    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    private void OnValidate()
    {
        if (sfxDatas != null)
        {
            foreach (SfxData sfxData in sfxDatas)
            {
                sfxData.name = sfxData.key;
            }
        }

        // Runs in the editor on inspector changes; at that time the queue is normally empty.
        foreach (AudioBomb audioBomb in audioQueue)
        {
            audioBomb.RePoolAudioBomob();
        }

        int i = 1;

        foreach (SoundSampleClass ssc in soundSampleClasses)
        {
            // Labels each class in the inspector with its index and clip count, e.g. "class 2: 5".
            ssc.name = "class " + i++ + ": " + ssc.audioClips.Count;
        }
    }
    #endregion

    #region Static Access
    /// <summary>
    /// Get the static instance of SoundManager
    /// </summary>
    /// <example>
    /// SoundManager.instance.RePool(audioBomb);
    /// </example>
    public static SoundManager instance
    {
        get
        {
            if (!soundManager)
            {
                // Finds the first active SoundManager in the scene and caches it; logs an error
                // and returns null if there is none.
                soundManager = FindObjectOfType<SoundManager>();

                if (!soundManager)
                {
                    Debug.LogError("No active instance of the SoundManager sctipt was found");
                }
            }

            return soundManager;
        }
    }

    /// <summary>
    /// The currently selected snapshot
    /// </summary>
    /// <value>
    /// The currently selected snapshot.
    /// </value>
    public static SelectedSnapshot CurrentlySelectedSnapshot
    {
        get;
        private set;
    }
    #endregion

    #region Audio Bomb
    /// <summary>
    /// Please run this method to init the SoundManager for every new level created.
    /// </summary>
    public static void Init(string levelEncoding)
    {
        instance.audioQueue.Clear();
        // Seeds Unity's global random from the level encoding, so the same level string gives the
        // same sample layout within one runtime.
        UnityEngine.Random.InitState(levelEncoding.GetHashCode());

        NodeObject[] allNodes = GridManager.Instance.GetAllNodes();

        foreach (NodeObject nodeObject in allNodes)
        {
            // Nodes near the start (small dijkstraDist) get high classes. With 6 classes, a node
            // at distance 0 maps to (1)*4+1 = 5, and the farthest node to 1. A jitter of -1 to +1
            // is then added and the result clamped to 0..5.
            nodeObject.soundSample =
                instance.soundSampleClasses[
                    Mathf.Clamp(
                        (int)((1.0f - nodeObject.dijkstraDist / GridManager
                                   .Instance.maxDijkstraDistance) * (
                                        instance.soundSampleClasses.Count - 2) + 1.0f)
                                + (int)UnityEngine.Random.Range(-1.5f, 1.5f), 0,
                        instance.soundSampleClasses.Count - 1)].GetNextClip();
        }
    }

    public static void PlayAudioClip(NodeObject nodeObject)
    {
        if (instance.randomSample)
        {
            // Range with equal bounds always returns audioBombVolume.
            EnqueueAudioBomb(instance.soundSampleList.GetNextClip(), true, UnityEngine.Random.Range(instance.audioBombVolume, instance.audioBombVolume))
            .transform.SetParent(nodeObject.transform);
        }
        else
        {
            EnqueueAudioBomb(nodeObject.soundSample, true, UnityEngine.Random.Range(instance.audioBombVolume, instance.audioBombVolume))
            .transform.SetParent(nodeObject.transform);
        }

        // Starts the playback loop only when none is running; otherwise the running loop picks
        // this bomb up from the queue.
        if (!instance.queueStarted)
        {
            instance.StartCoroutine(instance.PlaySamplesAudioBomb());
        }
    }

    public static AudioBomb SpawnSfxAudioBomb(string key)
    {
        return SpawnSfxAudioBomb(key, true);
    }

    public static AudioBomb SpawnSfxAudioBomb(string key, bool playOnAwake)
    {
        // Throws KeyNotFoundException if the key is not in sfxDatas.
        AudioBomb sfxAudioBomb = GetAudioBomb(GetSfxAudioClip(key), playOnAwake,
            GetSfxVolume(key) * instance.sfxVolume);
        sfxAudioBomb.SetOutputMixerGroup("Sfx");
        // Keeps sound effects dry, outside any reverb zone in the scene.
        sfxAudioBomb.GetComponent<AudioSource>().bypassReverbZones = true;
        if (playOnAwake)
        {
            sfxAudioBomb.StartBombCoroutine();
        }
        return sfxAudioBomb;
    }

    private static AudioBomb EnqueueAudioBomb(AudioClip audioClip, bool playOnAwake, float volume)
    {
        AudioBomb audioBomb = GetAudioBomb(audioClip, playOnAwake, volume);
        // Queued samples go through the Music group, so they follow the music volume and
        // snapshots.
        audioBomb.SetOutputMixerGroup("Music");
        // A pooled bomb may have been a sound effect, which bypasses reverb zones.
        audioBomb.AudioSource.bypassReverbZones = false;

        instance.audioQueue.Enqueue(audioBomb);

        return audioBomb;
    }
    #endregion

    #region Sfx
    private static AudioClip GetSfxAudioClip(string key)
    {
        return instance.sfxDictionary[key].clip;
    }

    private static float GetSfxVolume(string key)
    {
        return instance.sfxDictionary[key].volume;
    }
    #endregion

    /// <summary>
    /// Responsible for pool getting and making.
    /// </summary>
    private static AudioBomb GetAudioBomb(AudioClip audioClip, bool playOnAwake, float volume)
    {
        if (instance.audioBombPool == null)
        {
            instance.audioBombPool = new Queue<AudioBomb>();
        }

        // Pool is empty, so a new GameObject is created; the pool grows only through RePool.
        if (instance.audioBombPool.Count == 0)
        {
            GameObject audioBombObject = new GameObject("AudioBomb");
            AudioSource newAudioSource = audioBombObject.AddComponent<AudioSource>();

            newAudioSource.clip = audioClip;
            newAudioSource.volume = volume;
            newAudioSource.playOnAwake = playOnAwake;

            AudioBomb audioBomb = audioBombObject.AddComponent<AudioBomb>();
            // Stores player speed at creation; PlaySamplesAudioBomb uses it as the Lerp factor for
            // the overlap wait.
            audioBomb.playerVelocity = PlayStateManager.instance.player.CurrentSpeed;

            return audioBomb;
        }
        else
        {
            AudioBomb audioBomb = instance.audioBombPool.Dequeue();

            // A pooled bomb destroyed elsewhere compares equal to null; it is skipped and the next
            // one is tried.
            if (audioBomb == null)
            {
                return GetAudioBomb(audioClip, playOnAwake, volume);
            }

            audioBomb.gameObject.SetActive(true);
            audioBomb.AudioSource.clip = audioClip;
            audioBomb.AudioSource.volume = volume;
            audioBomb.AudioSource.playOnAwake = playOnAwake;
            audioBomb.playerVelocity = PlayStateManager.instance.player.CurrentSpeed;

            return audioBomb;
        }
    }

    /// <summary>
    /// Put an AudioBomb back into the pool.
    /// </summary>
    public void RePool(AudioBomb audioBomb)
    {
        audioBombPool.Enqueue(audioBomb);
        // Deactivating stops any coroutine running on the bomb.
        audioBomb.gameObject.SetActive(false);
    }

    /// <summary>
    /// Run this method to switch to the passed in audio mixer snapshot.
    /// </summary>
    public static void SwitchSnapShot(SelectedSnapshot snapShot)
    {
        /* store the currently selected state.
         * used for fading between effects. */
        CurrentlySelectedSnapshot = snapShot;

        switch (snapShot)
        {
            case SelectedSnapshot.NORMAL:
                instance.normalSnapShot.TransitionTo(instance.normalSnapshotTimeToReach);
                break;
            case SelectedSnapshot.FAST:
                instance.fastSnapShot.TransitionTo(instance.fastSnapshotTimeToReach);
                break;
            case SelectedSnapshot.SLOW:
                instance.slowSnapShot.TransitionTo(instance.slowSnapshotTimeToReach);
                break;
            default:
                instance.normalSnapShot.TransitionTo(instance.normalSnapshotTimeToReach);
                break;
        }

        // Reapplies the saved volume levels after the snapshot change.
        OptionManager.instance.SetSfx(OptionManager.Sfx);
        OptionManager.instance.SetMusic(OptionManager.Music);
    }

    /// <summary>
    /// Play the next AudioBomb in the audio queue.
    /// </summary>
    private IEnumerator PlaySamplesAudioBomb()
    {
        queueStarted = true;
        float time = 0;

        while (audioQueue.Count > 0)
        {
            AudioBomb currentAudioBomb = audioQueue.Dequeue();
            currentAudioBomb.gameObject.SetActive(true);
            currentAudioBomb.StartBombCoroutine();
            time = Time.time;

            if (audioQueue.Count > 0)
            {
                // The wait shrinks as the next bomb's speed rises: velocity 0 waits
                // maxOverlapTime, velocity 1 or above waits minOverlapTime.
                yield return new WaitForSeconds(Mathf.Lerp(maxOverlapTime, minOverlapTime,
                        audioQueue.Peek().playerVelocity));
            }
            else
            {
                // Keeps the loop alive while the queue is empty so the next sample plays right
                // away.
                yield return new WaitUntil(() => audioQueue.Count > 0);

                // If the new sample came sooner than the overlap time, waits for the rest. For
                // example, with a 0.5 s target and 0.2 s already elapsed, it waits 0.3 s.
                if (Time.time - time <
                    Mathf.Lerp(maxOverlapTime, minOverlapTime, audioQueue.Peek().playerVelocity))
                {
                    yield return new WaitForSeconds(
                        Mathf.Lerp(maxOverlapTime, minOverlapTime, audioQueue.Peek().playerVelocity) -
                        (Time.time - time));
                }
            }

            // Holds playback while the game is paused or the level editor is editing; any other
            // state continues at once.
            yield return new WaitUntil(() =>
            {
                if (GameManager.CurrentStateID == StateID.PlayStateID)
                {
                    return !PlayStateManager.instance.pause;
                }

                if (GameManager.CurrentStateID == StateID.EditLevelStateID)
                {
                    return !EditLevelStateManager.instance.Editing;
                }

                return true;
            });
        }

        queueStarted = false;
    }
}
