// Stand-in for UnityEngine.AudioClip and UnityEngine.AudioSource (Unity engine, not available here):
// a clip has a length; a source "plays" it for that long in real time; nothing is heard.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // A blank placeholder clip lasts one second, so code that waits for it goes on.
        internal float m_Length = 1f;

        internal AudioClip()
        {
        }

        public float length { get { return m_Length; } }
    }

    public sealed class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        bool m_Loop;
        float m_Pitch = 1f;
        float m_Volume = 1f;
        bool m_Playing;
        bool m_Paused;
        float m_Time;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        internal float time { get { return m_Time; } }

        public void Play()
        {
            m_Time = 0f;
            m_Paused = false;
            m_Playing = m_Clip != null && enabled && gameObject != null && gameObject.activeInHierarchy;
        }

        public void Pause()
        {
            if (m_Playing)
                m_Paused = true;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
        }

        // Audio runs on real time, unaffected by the time scale.
        void Update()
        {
            if (!m_Playing || m_Paused)
                return;
            if (m_Clip == null)
            {
                Stop();
                return;
            }
            m_Time += Time.unscaledDeltaTime * Mathf.Abs(m_Pitch);
            float length = m_Clip.length;
            if (m_Time >= length)
            {
                if (m_Loop && length > 0f)
                    m_Time = Mathf.Repeat(m_Time, length);
                else
                    Stop();
            }
        }

        void OnDisable()
        {
            Stop();
        }
    }
}
