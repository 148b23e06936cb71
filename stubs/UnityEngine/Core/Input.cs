// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode (Unity engine, not available here).
// Touches, the mouse (which follows the first touch, as Unity's touch emulation does) and the back key
// (Escape) come from InputFeed, which the start and the tests call; each queued frame is taken by
// Engine.Step().
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal sealed class Frame
        {
            internal readonly List<Touch> m_touches = new List<Touch>();
            internal readonly HashSet<KeyCode> m_keys = new HashSet<KeyCode>();
        }

        internal static readonly Queue<Frame> s_queue = new Queue<Frame>();
        private static Frame s_current = new Frame();
        private static Frame s_previous = new Frame();
        private static Vector3 s_mousePosition;

        public static int touchCount { get { return s_current.m_touches.Count; } }
        public static string compositionString { get { return ""; } }
        public static Vector3 mousePosition { get { return s_mousePosition; } }

        public static Touch GetTouch(int index)
        {
            return s_current.m_touches[index];
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && MouseHeld(s_current);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && MouseHeld(s_current) && !MouseHeld(s_previous);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !MouseHeld(s_current) && MouseHeld(s_previous);
        }

        public static bool GetKey(KeyCode key)
        {
            return s_current.m_keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_current.m_keys.Contains(key) && !s_previous.m_keys.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return !s_current.m_keys.Contains(key) && s_previous.m_keys.Contains(key);
        }

        // The mouse is down while the first touch has not ended.
        private static bool MouseHeld(Frame frame)
        {
            return frame.m_touches.Count > 0 && frame.m_touches[0].phase != TouchPhase.Ended && frame.m_touches[0].phase != TouchPhase.Canceled;
        }

        internal static void NextFrame()
        {
            s_previous = s_current;
            s_current = s_queue.Count > 0 ? s_queue.Dequeue() : new Frame();
            if (s_current.m_touches.Count > 0)
            {
                Vector2 p = s_current.m_touches[0].position;
                s_mousePosition = new Vector3(p.x, p.y, 0f);
            }
        }

        internal static void Reset()
        {
            s_queue.Clear();
            s_current = new Frame();
            s_previous = new Frame();
            s_mousePosition = Vector3.zero;
        }
    }

    // Not a Unity API: feeds Input from the start's typed commands and from tests. Each call queues the
    // frames of one gesture after those already queued; Engine.Step() takes one frame at a time.
    // Positions are screen pixels (origin bottom-left, Screen.width x Screen.height).
    public static class InputFeed
    {
        // A tap: the touch begins on one frame and ends on the next.
        public static void Touch(float x, float y)
        {
            Vector2 p = new Vector2(x, y);
            Add(TouchPhase.Began, p, p);
            Add(TouchPhase.Ended, p, p);
        }

        // A drag from (x1, y1) to (x2, y2): begins, moves over the given number of frames, ends.
        public static void Drag(float x1, float y1, float x2, float y2, int frames = 10)
        {
            Vector2 from = new Vector2(x1, y1), to = new Vector2(x2, y2);
            Add(TouchPhase.Began, from, from);
            Vector2 last = from;
            for (int i = 1; i <= frames; i++)
            {
                float t = (float)i / frames;
                Vector2 p = new Vector2(x1 + (x2 - x1) * t, y1 + (y2 - y1) * t);
                Add(TouchPhase.Moved, p, last);
                last = p;
            }
            Add(TouchPhase.Ended, to, to);
        }

        // The back key (Escape): down on one frame, up on the next.
        public static void Back()
        {
            Input.Frame frame = new Input.Frame();
            frame.m_keys.Add(KeyCode.Escape);
            Input.s_queue.Enqueue(frame);
            Input.s_queue.Enqueue(new Input.Frame());
        }

        // Number of queued frames not yet taken.
        public static int pending { get { return Input.s_queue.Count; } }

        private static void Add(TouchPhase phase, Vector2 position, Vector2 previous)
        {
            Input.Frame frame = new Input.Frame();
            frame.m_touches.Add(new UnityEngine.Touch { position = position, deltaPosition = position - previous, phase = phase });
            Input.s_queue.Enqueue(frame);
        }
    }
}
