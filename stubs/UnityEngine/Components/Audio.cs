// Stand-in for UnityEngine's audio (AudioClip, AudioSource, UnityEngine.Audio mixers and snapshots): nothing is heard; sources keep their settings and play state, mixers their float parameters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // Stand-in: a clip of the given length in seconds (0: unknown, plays until paused).
        public AudioClip(string name = "", float length = 0f) { m_Name = name; this.length = length; }

        public float length { get; }
    }

    public class AudioBehaviour : Behaviour { }

    public sealed class AudioSource : AudioBehaviour
    {
        // Clip time advances with real time (the engine's frames are 1/60 s each), not with Time.timeScale.
        static float Now => Engine.FrameCount / 60f;

        // Play state is not copied by Instantiate: a clone starts stopped.
        [NonSerialized] bool playing, paused;
        [NonSerialized] float startedAt, playedBefore;
        [NonSerialized] int playCount;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool bypassReverbZones { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        // Stand-in: how many times Play was called, and whether the source is paused.
        public int PlayCount => playCount;
        public bool IsPaused => paused;

        // True from Play until the clip has played to its end (never for a looping or lengthless clip),
        // false while paused; a disabled or inactive source stops.
        public bool isPlaying
        {
            get
            {
                if (playing && !paused && (!isActiveAndEnabled || Ended())) playing = false;
                return playing && !paused;
            }
        }

        bool Ended() => !loop && clip != null && clip.length > 0
            && playedBefore + (Now - startedAt) * Math.Abs(pitch) >= clip.length;

        public void Play()
        {
            playing = true;
            paused = false;
            playedBefore = 0f;
            startedAt = Now;
            playCount++;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            playedBefore += (Now - startedAt) * Math.Abs(pitch);
            paused = true;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            startedAt = Now;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        internal string path;
    }

    public class AudioMixer : Object
    {
        readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        // Stand-in: a mixer with groups given by path, e.g. "Master", "Master/Sfx", "Master/Music".
        public AudioMixer(params string[] groupPaths)
        {
            foreach (string p in groupPaths)
                groups.Add(new AudioMixerGroup { path = p, name = p.Substring(p.LastIndexOf('/') + 1) });
        }

        // Stand-in: the snapshot last transitioned to, and the transition time it was given.
        public AudioMixerSnapshot CurrentSnapshot { get; internal set; }
        public float LastTransitionTime { get; internal set; }

        // Groups whose path from the master group contains subPath, as in Unity.
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => groups.Where(g => g.path.Contains(subPath)).ToArray();

        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }

    public class AudioMixerSnapshot : Object
    {
        // Stand-in: a snapshot of the given mixer.
        public AudioMixerSnapshot(AudioMixer mixer, string name = "") { audioMixer = mixer; m_Name = name; }

        public AudioMixer audioMixer { get; }

        public void TransitionTo(float timeToReach)
        {
            audioMixer.CurrentSnapshot = this;
            audioMixer.LastTransitionTime = timeToReach;
        }
    }
}
