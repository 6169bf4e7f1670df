// Stand-in for Unity's coroutine types: Coroutine, YieldInstruction, CustomYieldInstruction, WaitForSeconds, WaitUntil, WaitForEndOfFrame.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    // A running coroutine: its enumerator, its owner and what it is waiting on.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        object wait;
        int readyFrame;
        float resumeAt;

        // Runs the enumerator until its next wait that is not already over.
        internal void Resume()
        {
            while (!done)
            {
                try
                {
                    if (!routine.MoveNext()) { done = true; return; }
                }
                catch (Exception e) { done = true; Debug.LogException(e); return; }
                if (done) return;
                wait = routine.Current;
                readyFrame = Engine.FrameCount + (wait is WaitForEndOfFrame && !Engine.inEndOfFrame ? 0 : 1);
                if (wait is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                else if (wait is IEnumerator e && !(wait is CustomYieldInstruction))
                    wait = Engine.StartRoutine(owner, e, null);
                if (!(wait is Coroutine c && c.done)) return;
            }
        }

        internal bool Ready(bool endOfFrame)
        {
            if (done || Engine.FrameCount < readyFrame || endOfFrame != (wait is WaitForEndOfFrame)) return false;
            try
            {
                switch (wait)
                {
                    case WaitForSeconds _: return Time.time >= resumeAt;
                    case CustomYieldInstruction y: return !y.keepWaiting;
                    case Coroutine c: return c.done;
                    default: return true;
                }
            }
            catch (Exception e) { done = true; Debug.LogException(e); return false; }
        }
    }
}
