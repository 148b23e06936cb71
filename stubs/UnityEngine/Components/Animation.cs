// Stand-in for UnityEngine.Animation, AnimationClip, AnimationState and AnimationEvent (Unity engine,
// not available here): clips with a length, wrap mode and events; states whose time advances each
// frame; events sent to the GameObject at their times. No pose is applied (there are no curves).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public string functionName = "";
        public float time;

        public AnimationEvent()
        {
        }
    }

    public sealed class AnimationClip : Object
    {
        // A blank placeholder clip lasts one second, so code that waits for it goes on.
        internal float m_Length = 1f;
        WrapMode m_WrapMode = WrapMode.Default;
        AnimationEvent[] m_Events = new AnimationEvent[0];

        public AnimationClip()
        {
        }

        public float length { get { return m_Length; } }

        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }

        // As in Unity, the getter hands back a copy of the array and the setter takes a copy.
        public AnimationEvent[] events
        {
            get { return (AnimationEvent[])m_Events.Clone(); }
            set { m_Events = value != null ? (AnimationEvent[])value.Clone() : new AnimationEvent[0]; }
        }

        internal AnimationEvent[] eventsNoCopy { get { return m_Events; } }

        // Poses the object at the given time; a clip here has no curves, so there is nothing to pose.
        public void SampleAnimation(GameObject go, float time)
        {
        }
    }

    public sealed class AnimationState
    {
        readonly AnimationClip m_Clip;
        readonly string m_Name;
        float m_Time;
        float m_Speed = 1f;
        WrapMode m_WrapMode;
        internal bool m_Enabled;
        internal float m_EventCursor;    // clip time up to which the events have been sent

        internal AnimationState(AnimationClip clip, string name, WrapMode defaultWrapMode)
        {
            m_Clip = clip;
            m_Name = name;
            m_WrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : defaultWrapMode;
        }

        public AnimationClip clip { get { return m_Clip; } }
        public string name { get { return m_Name; } }
        public float length { get { return m_Clip.length; } }

        public float time
        {
            get { return m_Time; }
            set
            {
                m_Time = value;
                m_EventCursor = value;
            }
        }

        public float normalizedTime
        {
            get { return length > 0f ? m_Time / length : 0f; }
            set { time = value * length; }
        }

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }
    }

    public sealed class Animation : Behaviour
    {
        [SerializeField] AnimationClip m_Animation;        // the default clip
        [SerializeField] AnimationClip[] m_Animations;     // the clips the component holds
        WrapMode m_WrapMode = WrapMode.Default;

        List<AnimationState> m_States;
        readonly List<string> m_Queue = new List<string>();

        public AnimationClip clip
        {
            get { return m_Animation; }
            set { m_Animation = value; }
        }

        /// <summary>
        /// Kept internal in this stub, whereas Unity's Animation.wrapMode is a public property.
        /// </summary>
        internal WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }

        List<AnimationState> States
        {
            get
            {
                if (m_States == null)
                {
                    m_States = new List<AnimationState>();
                    if (m_Animations != null)
                    {
                        for (int i = 0; i < m_Animations.Length; i++)
                        {
                            if (m_Animations[i] != null && Find(m_Animations[i].name) == null)
                                m_States.Add(new AnimationState(m_Animations[i], m_Animations[i].name, m_WrapMode));
                        }
                    }
                }
                // The default clip always has a state, as Unity keeps it in the clip list.
                if (m_Animation != null && FindIn(m_States, m_Animation.name) == null)
                    m_States.Add(new AnimationState(m_Animation, m_Animation.name, m_WrapMode));
                return m_States;
            }
        }

        static AnimationState FindIn(List<AnimationState> states, string name)
        {
            for (int i = 0; i < states.Count; i++)
            {
                if (states[i].name == name)
                    return states[i];
            }
            return null;
        }

        AnimationState Find(string name)
        {
            return name == null ? null : FindIn(m_States, name);
        }

        public AnimationState this[string name]
        {
            get { return name == null ? null : FindIn(States, name); }
        }

        public bool isPlaying
        {
            get
            {
                List<AnimationState> states = States;
                for (int i = 0; i < states.Count; i++)
                {
                    if (states[i].m_Enabled)
                        return true;
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.m_Enabled;
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = this[name];
            return state != null ? state.clip : null;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null || newName == null)
                return;
            List<AnimationState> states = States;
            AnimationState old = FindIn(states, newName);
            if (old != null)
                states.Remove(old);
            states.Add(new AnimationState(clip, newName, m_WrapMode));
            if (newName == clip.name)
            {
                // Kept in the serialized list too, so a copy of this object has the clip.
                List<AnimationClip> clips = new List<AnimationClip>(m_Animations ?? new AnimationClip[0]);
                if (!clips.Contains(clip))
                {
                    clips.Add(clip);
                    m_Animations = clips.ToArray();
                }
            }
        }

        public void RemoveClip(AnimationClip clip)
        {
            if (clip == null)
                return;
            States.RemoveAll(s => ReferenceEquals(s.clip, clip));
            if (m_Animations != null)
                m_Animations = System.Array.FindAll(m_Animations, c => !ReferenceEquals(c, clip));
        }

        // Plays the default clip.
        public bool Play()
        {
            return m_Animation != null && Play(m_Animation.name);
        }

        // Stops the other states and plays this one; a state that is already playing is not rewound.
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
                return false;
            m_Queue.Clear();
            List<AnimationState> states = States;
            for (int i = 0; i < states.Count; i++)
            {
                if (states[i] != state && states[i].m_Enabled)
                    StopState(states[i]);
            }
            if (!state.m_Enabled)
            {
                state.m_Enabled = true;
                state.m_EventCursor = state.time;
            }
            return true;
        }

        // There is no pose to blend, so a cross-fade switches at once.
        public void CrossFade(string animation, float fadeLength = 0.3f)
        {
            Play(animation);
        }

        /// <summary>
        /// Both branches return and run the clip's own state, so queuing a clip that is playing, or
        /// queuing it twice, shares one time and one enabled flag; Unity instead makes a duplicate
        /// state for each queued play.
        /// </summary>
        public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers)
        {
            AnimationState state = this[animation];
            if (state == null)
                return null;
            if (queue == QueueMode.PlayNow || !isPlaying)
            {
                state.time = 0f;
                state.m_Enabled = true;
            }
            else
            {
                m_Queue.Add(animation);
            }
            return state;
        }

        // Stopping rewinds, as in Unity.
        public void Stop()
        {
            m_Queue.Clear();
            List<AnimationState> states = States;
            for (int i = 0; i < states.Count; i++)
                StopState(states[i]);
        }

        public void Stop(string name)
        {
            AnimationState state = this[name];
            if (state != null)
                StopState(state);
        }

        // Applies the current pose; there are no curves to apply here.
        public void Sample()
        {
        }

        static void StopState(AnimationState state)
        {
            state.m_Enabled = false;
            state.time = 0f;
        }

        void Update()
        {
            float dt = Time.deltaTime;
            List<AnimationState> states = States;
            for (int i = 0; i < states.Count; i++)
            {
                AnimationState state = states[i];
                if (state.m_Enabled)
                    Advance(state, dt);
            }

            if (m_Queue.Count > 0 && !isPlaying)
            {
                string next = m_Queue[0];
                m_Queue.RemoveAt(0);
                AnimationState state = this[next];
                if (state != null)
                {
                    state.time = 0f;
                    state.m_Enabled = true;
                }
            }
        }

        void Advance(AnimationState state, float dt)
        {
            float length = state.length;
            float from = state.time;
            float to = from + dt * state.speed;
            WrapMode mode = state.wrapMode;
            bool once = mode != WrapMode.Loop && mode != WrapMode.PingPong && mode != WrapMode.ClampForever;

            if (length <= 0f)
            {
                if (once)
                    StopState(state);
                return;
            }

            if (once && to >= length)
            {
                SendEvents(state, state.m_EventCursor, length, true);
                StopState(state);
                return;
            }

            if (mode == WrapMode.ClampForever)
            {
                SendEvents(state, state.m_EventCursor, Mathf.Min(to, length), to >= length);
                state.time = to;
                if (to >= length)
                    state.m_EventCursor = float.MaxValue;
                return;
            }

            if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
            {
                // Events are sent for each pass over the clip that this step crosses.
                float cursor = state.m_EventCursor;
                float local = cursor - Mathf.Floor(cursor / length) * length;
                float remaining = to - cursor;
                int guard = 0;
                while (remaining > 0f && guard++ < 1000)
                {
                    float span = Mathf.Min(remaining, length - local);
                    bool reachesEnd = span >= length - local;
                    SendEvents(state, local, local + span, false);
                    remaining -= span;
                    local = reachesEnd ? 0f : local + span;
                }
                state.time = to;
                return;
            }

            SendEvents(state, state.m_EventCursor, to, false);
            state.time = to;
        }

        // Sends the events whose time lies in [from, to), or [from, to] at the end of a clip.
        void SendEvents(AnimationState state, float from, float to, bool includeEnd)
        {
            AnimationEvent[] events = state.clip.eventsNoCopy;
            for (int i = 0; i < events.Length; i++)
            {
                AnimationEvent evt = events[i];
                if (evt == null || string.IsNullOrEmpty(evt.functionName))
                    continue;
                // An event whose method has no receiver is skipped silently here because of
                // DontRequireReceiver, whereas Unity logs an error for an animation event with no
                // receiver.
                if (evt.time >= from && (evt.time < to || (includeEnd && evt.time <= to)))
                    gameObject.SendMessage(evt.functionName, evt, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
