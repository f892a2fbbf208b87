// Stand-in for UnityEngine.Video: VideoClip (frame count and rate) and VideoPlayer, whose frame advances with time while it plays (nothing is decoded).
using StandIn;

namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        /// <summary>
        /// Fixed at 150 frames unless code sets it; Unity's VideoClip reads the count from its file
        /// and offers no setter.
        /// </summary>
        public ulong frameCount { get; set; } = 150;
        // Frames per second: the STANDIN_VIDEO_FPS setting (30).
        public double frameRate { get; set; } = Engine.SettingFloat("STANDIN_VIDEO_FPS", 30f);
    }

    public sealed class VideoPlayer : Behaviour
    {
        [SerializeField] VideoClip m_Clip;
        [SerializeField] bool m_Looping;
        [SerializeField] bool m_PlayOnAwake = true;
        [System.NonSerialized] bool m_Playing;
        [System.NonSerialized] double m_Time;

        public VideoClip clip { get => m_Clip; set { m_Clip = value; m_Time = 0; } }
        public bool isLooping { get => m_Looping; set => m_Looping = value; }
        public double frameRate => m_Clip != null && m_Clip.frameRate > 0 ? m_Clip.frameRate : Engine.SettingFloat("STANDIN_VIDEO_FPS", 30f);
        public ulong frameCount => m_Clip != null ? m_Clip.frameCount : 0;
        public long frame { get => (long)(m_Time * frameRate + 1e-6); set => m_Time = value / frameRate; }

        public void Play() { if (isActiveAndEnabled) m_Playing = true; }
        public void Stop() { m_Playing = false; m_Time = 0; }

        void OnEnable() { if (m_PlayOnAwake) Play(); }
        void OnDisable() => Stop();

        void Update()
        {
            if (!m_Playing) return;
            m_Time += Time.deltaTime;
            if (frameCount == 0 || frame < (long)frameCount) return;
            if (m_Looping) m_Time = 0;
            else Stop();
        }
    }
}
