// Stand-in for LeanTouch (Lean): fingers that the host presses, moves and releases, and the finger events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    public class LeanFinger
    {
        public int Index;
        public Vector2 StartScreenPosition;
        public Vector2 LastScreenPosition;
        public Vector2 ScreenPosition;

        public Vector3 GetWorldPosition(float distance, Camera camera = null) => ToWorld(ScreenPosition, distance, camera);

        public Vector3 GetLastWorldPosition(float distance, Camera camera = null) => ToWorld(LastScreenPosition, distance, camera);

        private static Vector3 ToWorld(Vector2 screen, float distance, Camera camera) =>
            (camera ?? Camera.main).ScreenToWorldPoint(new Vector3(screen.x, screen.y, distance));
    }

    /// <summary>Events fire at once when the host presses, moves or releases a finger.</summary>
    public static class LeanTouch
    {
        private static readonly Dictionary<int, LeanFinger> _fingers = new Dictionary<int, LeanFinger>();

        /// <summary>
        /// Both events fire only when the host calls the methods below, whereas in Lean Touch
        /// OnFingerSet fires every frame while a finger is down.
        /// </summary>
        public static event Action<LeanFinger> OnFingerSet, OnFingerUp;

        static LeanTouch()
        {
            EngineHost.Resetting += _fingers.Clear;
        }

        public static void PressFinger(int index, Vector2 screenPosition)
        {
            var finger = new LeanFinger { Index = index, StartScreenPosition = screenPosition, LastScreenPosition = screenPosition, ScreenPosition = screenPosition };
            _fingers[index] = finger;
            OnFingerSet?.Invoke(finger);
        }

        public static void MoveFinger(int index, Vector2 screenPosition)
        {
            var finger = _fingers[index];
            finger.LastScreenPosition = finger.ScreenPosition;
            finger.ScreenPosition = screenPosition;
            OnFingerSet?.Invoke(finger);
        }

        public static void ReleaseFinger(int index)
        {
            var finger = _fingers[index];
            _fingers.Remove(index);
            OnFingerUp?.Invoke(finger);
        }
    }
}
