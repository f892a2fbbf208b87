// Stand-in for Unity's ParticleSystem (UnityEngine): plays when its object is enabled, stops after main.duration of game time unless looping, then sends OnParticleSystemStopped. No particles are drawn.
using StandIn;

namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        float m_Duration = 5f, m_ShapeRadius = 1f;
        bool m_Loop = true;
        MinMaxGradient m_StartColor = Color.white;
        MinMaxCurve m_StartSize = new MinMaxCurve(1f, 1f);
        [System.NonSerialized] bool m_Playing;
        [System.NonSerialized] float m_Elapsed;

        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);

        // Play on awake: each time the object becomes active the system starts again.
        void OnEnable() { m_Playing = true; m_Elapsed = 0f; }
        void OnDisable() => m_Playing = false;

        void Update()
        {
            if (!m_Playing || m_Loop) return;
            m_Elapsed += Time.deltaTime;
            if (m_Elapsed < m_Duration) return;
            m_Playing = false;
            Messages.Send(gameObject, "OnParticleSystemStopped");
        }

        // A view onto the system: setting through a copy changes the system.
        public partial struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
            public bool loop { get => m_System.m_Loop; set => m_System.m_Loop = value; }
            public MinMaxGradient startColor { get => m_System.m_StartColor; set => m_System.m_StartColor = value; }
            public MinMaxCurve startSize { get => m_System.m_StartSize; set => m_System.m_StartSize = value; }
        }

        public partial struct ShapeModule
        {
            readonly ParticleSystem m_System;
            internal ShapeModule(ParticleSystem system) { m_System = system; }
            public float radius { get => m_System.m_ShapeRadius; set => m_System.m_ShapeRadius = value; }
        }

        public partial struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public partial struct MinMaxCurve
        {
            public float constantMin, constantMax;
            public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
        }
    }
}
