// Stand-in for the Unity engine (UnityEngine): Input (mouse, touches, acceleration), Touch and TouchPhase; the host sets them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static bool hostHeld, held, down, up;
        static Touch[] hostTouches = new Touch[0];
        static readonly List<Touch> frameTouches = new List<Touch>();

        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration { get; private set; }
        /// <summary>Host-settable; true as on the phones and tablets the game was made for.</summary>
        public static bool touchSupported { get; set; } = true;
        public static int touchCount => frameTouches.Count;
        public static Touch[] touches => frameTouches.ToArray();
        public static Touch GetTouch(int index) => frameTouches[index];

        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        // ---- host API (not Unity's). Changes show from the next frame on: Down/Up hold for that one frame. ----

        /// <summary>Moves the mouse (screen pixels) and presses or releases its left button.</summary>
        public static void SetMouse(Vector3 position, bool down)
        {
            mousePosition = position;
            hostHeld = down;
        }

        /// <summary>
        /// The fingers now on the screen (fingerId and position; phase and deltaPosition are worked out per frame);
        /// none lifts them all. The mouse follows the first touch, as on a device.
        /// </summary>
        public static void SetTouches(params Touch[] touches)
        {
            hostTouches = touches;
            if (touches.Length > 0) mousePosition = touches[0].position;
            hostHeld = touches.Length > 0;
        }

        public static void SetAcceleration(Vector3 value) => acceleration = value;

        // Called first in each frame (Player.BeforeUpdate) by Physics2D's frame hook.
        internal static void Frame()
        {
            down = hostHeld && !held;
            up = !hostHeld && held;
            held = hostHeld;
            var previous = frameTouches.ToArray();
            frameTouches.Clear();
            foreach (var t in hostTouches)
            {
                var n = t;
                int i = System.Array.FindIndex(previous, p => p.fingerId == t.fingerId && p.phase != TouchPhase.Ended);
                n.deltaPosition = i < 0 ? Vector2.zero : t.position - previous[i].position;
                n.phase = i < 0 ? TouchPhase.Began : n.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
                frameTouches.Add(n);
            }
            foreach (var p in previous)
                if (p.phase != TouchPhase.Ended && System.Array.FindIndex(hostTouches, t => t.fingerId == p.fingerId) < 0)
                    frameTouches.Add(new Touch { fingerId = p.fingerId, position = p.position, phase = TouchPhase.Ended });
        }

        internal static void Reset()
        {
            hostHeld = held = down = up = false;
            hostTouches = new Touch[0];
            frameTouches.Clear();
            mousePosition = acceleration = Vector3.zero;
            touchSupported = true;
        }
    }
}
