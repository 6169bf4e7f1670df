// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode: one finger, keys and tilt set by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Escape = 27, P = 112 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch touch;
        static bool touchActive, fingerDown, pendingBegin, pendingRelease;
        static Vector2 fingerPos, framePos;
        static Vector3 mousePos;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysPending = new HashSet<KeyCode>();

        // A phone lying flat, screen up, reads gravity as (0, 0, -1).
        public static Vector3 acceleration { get; private set; } = new Vector3(0f, 0f, -1f);
        public static Vector3 mousePosition => mousePos;
        public static int touchCount => touchActive ? 1 : 0;
        public static Touch[] touches => touchActive ? new[] { touch } : new Touch[0];

        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        // ---- stand-in API (host and tests) ----
        public static void SetAcceleration(Vector3 a) => acceleration = a;

        // Puts the finger down at a screen position, or moves it there if it is already down.
        public static void SetTouch(Vector2 screenPosition)
        {
            if (!fingerDown) { fingerDown = true; pendingBegin = true; }
            fingerPos = screenPosition;
        }

        public static void ReleaseTouch()
        {
            if (fingerDown) { fingerDown = false; pendingRelease = true; }
        }

        // The key reads as pressed during the next frame only.
        public static void PressKey(KeyCode key) => keysPending.Add(key);

        // Called by Engine.Step at the start of each frame.
        public static void NewFrame()
        {
            keysDown.Clear();
            keysDown.UnionWith(keysPending);
            keysPending.Clear();

            if (touchActive && touch.phase == TouchPhase.Ended) touchActive = false;
            if (pendingBegin && !touchActive)
            {
                pendingBegin = false;
                touchActive = true;
                framePos = fingerPos;
                touch = new Touch { fingerId = 0, position = fingerPos, deltaPosition = Vector2.zero, phase = TouchPhase.Began };
            }
            else if (touchActive)
            {
                TouchPhase phase = pendingRelease ? TouchPhase.Ended
                    : fingerPos == framePos ? TouchPhase.Stationary : TouchPhase.Moved;
                if (pendingRelease) pendingRelease = false;
                touch = new Touch { fingerId = 0, position = fingerPos, deltaPosition = fingerPos - framePos, phase = phase };
                framePos = fingerPos;
            }
            if (touchActive) mousePos = fingerPos;
        }

        public static void ResetState()
        {
            touch = new Touch();
            touchActive = fingerDown = pendingBegin = pendingRelease = false;
            fingerPos = framePos = Vector2.zero;
            mousePos = Vector3.zero;
            keysDown.Clear();
            keysPending.Clear();
            acceleration = new Vector3(0f, 0f, -1f);
        }
    }
}
