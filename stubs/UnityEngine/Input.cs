// Stand-in for UnityEngine.Input: mouse, one touch (the mouse, as on a device) and keys, fed by the host through Engine.SetMouse/PressKey.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public float deltaTime { get; internal set; }
        public int tapCount { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        // The position applies at once; one fed button state is taken per frame, so a press and its release land on different frames.
        static readonly Queue<bool> buttonFeed = new Queue<bool>();
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static Vector3 mouse, touchPos;
        static bool held, pressedNow, releasedNow;
        static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition { get { return mouse; } }
        /// <summary>
        /// Only button 0 is ever fed, so buttons 1 and 2 always read false here, whereas Unity
        /// reports their real state.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressedNow; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && releasedNow; }
        /// <summary>
        /// A pressed key sits in keysDown for a single frame, so GetKey is true only on the press
        /// frame, just like GetKeyDown; Unity's GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool anyKey { get { return held || keysDown.Count > 0; } }
        public static bool anyKeyDown { get { return pressedNow || keysDown.Count > 0; } }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }

        internal static void Feed(Vector3 pos, bool down)
        {
            mouse = pos;
            buttonFeed.Enqueue(down);
        }

        internal static void Press(KeyCode key) { pendingKeys.Add(key); }

        internal static void BeginFrame()
        {
            keysDown.Clear();
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
            bool was = held;
            Vector3 prev = touchPos;
            touchPos = mouse;
            if (buttonFeed.Count > 0) held = buttonFeed.Dequeue();
            pressedNow = held && !was;
            releasedNow = !held && was;
            if (!held && !releasedNow) { touchList = new Touch[0]; return; }
            Vector2 delta = new Vector2(mouse.x - prev.x, mouse.y - prev.y);
            TouchPhase phase = pressedNow ? TouchPhase.Began : releasedNow ? TouchPhase.Ended
                : (delta.x != 0 || delta.y != 0) ? TouchPhase.Moved : TouchPhase.Stationary;
            touchList = new[] { new Touch { position = new Vector2(mouse.x, mouse.y), deltaPosition = pressedNow ? new Vector2(0, 0) : delta, deltaTime = Engine.FixedStep, tapCount = 1, phase = phase } };
        }

        internal static void Reset()
        {
            buttonFeed.Clear(); pendingKeys.Clear(); keysDown.Clear();
            mouse = touchPos = new Vector3(0, 0, 0);
            held = pressedNow = releasedNow = false;
            touchList = new Touch[0];
        }
    }
}
