// Stand-in for UnityEngine.ParticleSystem (Unity engine, not available here): play state and the main
// module's settings; the system counts as playing for its duration plus the particles' lifetime
// (for ever when it loops). No particles are made.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        float m_Duration = 5f;
        bool m_Loop = true;
        /// <summary>
        /// No setter reaches this field, so every system starts playing in OnEnable, whereas in
        /// Unity main.playOnAwake can turn that off.
        /// </summary>
        bool m_PlayOnAwake = true;
        MinMaxCurve m_StartLifetime = new MinMaxCurve(5f);
        MinMaxCurve m_StartSize = new MinMaxCurve(1f);
        bool m_Playing;
        bool m_Paused;
        float m_Time;

        public struct MinMaxCurve
        {
            ParticleSystemCurveMode m_Mode;
            float m_ConstantMin;
            float m_ConstantMax;

            public MinMaxCurve(float constant)
            {
                m_Mode = ParticleSystemCurveMode.Constant;
                m_ConstantMin = 0f;
                m_ConstantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                m_Mode = ParticleSystemCurveMode.TwoConstants;
                m_ConstantMin = min;
                m_ConstantMax = max;
            }

            public ParticleSystemCurveMode mode
            {
                get { return m_Mode; }
                set { m_Mode = value; }
            }

            // In Unity the single constant and the upper constant are the same value.
            public float constant
            {
                get { return m_ConstantMax; }
                set { m_ConstantMax = value; }
            }

            public float constantMin
            {
                get { return m_ConstantMin; }
                set { m_ConstantMin = value; }
            }

            public float constantMax
            {
                get { return m_ConstantMax; }
                set { m_ConstantMax = value; }
            }

            // The longest value the curve can give (curves are kept as their constants here).
            internal float maxValue
            {
                get { return m_Mode == ParticleSystemCurveMode.Constant ? m_ConstantMax : Mathf.Max(m_ConstantMin, m_ConstantMax); }
            }
        }

        // A handle onto the system's settings: writing through a copy changes the system, as in Unity.
        public struct MainModule
        {
            readonly ParticleSystem m_ParticleSystem;

            internal MainModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            /// <summary>
            /// Read-only here, whereas Unity's main.duration can also be set while the system is
            /// stopped.
            /// </summary>
            public float duration { get { return m_ParticleSystem.m_Duration; } }

            public bool loop
            {
                get { return m_ParticleSystem.m_Loop; }
                set { m_ParticleSystem.m_Loop = value; }
            }

            public MinMaxCurve startLifetime
            {
                get { return m_ParticleSystem.m_StartLifetime; }
                set { m_ParticleSystem.m_StartLifetime = value; }
            }

            public MinMaxCurve startSize
            {
                get { return m_ParticleSystem.m_StartSize; }
                set { m_ParticleSystem.m_StartSize = value; }
            }
        }

        public MainModule main { get { return new MainModule(this); } }

        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        internal float time { get { return m_Time; } }

        public void Play(bool withChildren = true)
        {
            if (withChildren)
            {
                ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
                for (int i = 0; i < systems.Length; i++)
                    systems[i].PlaySelf();
            }
            PlaySelf();
        }

        void PlaySelf()
        {
            if (!m_Playing || m_Paused)
            {
                if (!m_Paused)
                    m_Time = 0f;
                m_Playing = true;
                m_Paused = false;
            }
        }

        // Fast-forwards by t seconds and leaves the system paused, as Unity does.
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            // fixedTimeStep is ignored, since only elapsed time is kept.
            if (withChildren)
            {
                ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
                for (int i = 0; i < systems.Length; i++)
                {
                    if (systems[i] != this)
                        systems[i].SimulateSelf(t, restart);
                }
            }
            SimulateSelf(t, restart);
        }

        void SimulateSelf(float t, bool restart)
        {
            if (restart)
                m_Time = 0f;
            m_Playing = true;
            m_Paused = true;
            Advance(t);
        }

        void Advance(float dt)
        {
            m_Time += dt;
            if (!m_Loop && m_Time >= m_Duration + m_StartLifetime.maxValue)
            {
                m_Playing = false;
                m_Paused = false;
            }
        }

        void OnEnable()
        {
            if (m_PlayOnAwake)
                PlaySelf();
        }

        void OnDisable()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
        }

        void Update()
        {
            if (m_Playing && !m_Paused)
                Advance(Time.deltaTime);
        }
    }
}
