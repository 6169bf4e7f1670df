// Stand-in for UnityEngine.Animator: no clips play; it records the triggers and bools set on it and tells the host scene about each trigger.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    public class Animator : Behaviour
    {
        // Raised on every SetTrigger, so the host scene can fire the events of the clip the trigger starts.
        public static event Action<Animator, string> TriggerSet;

        // Stand-in: length in seconds of the clip of the current state, set by the scene.
        public float stateLength;

        // Not copied by Instantiate: a clone starts with no parameters set, as in Unity.
        [NonSerialized] readonly List<string> triggers = new List<string>();
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        // Stand-in: every trigger set so far, oldest first.
        public IReadOnlyList<string> TriggerHistory => triggers;

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            TriggerSet?.Invoke(this, name);
        }

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool b) && b;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = stateLength };

        // Only leaves the recorder's playback mode, which this stand-in never enters.
        public void StopPlayback() { }
    }
}
