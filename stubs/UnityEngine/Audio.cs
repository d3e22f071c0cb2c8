// Stand-in for the Unity engine (UnityEngine.AudioSource, AudioClip): sources keep their settings and a play clock; no sound is made.
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

    public sealed class AudioClip : Object
    {
        [SerializeField] float m_Length;
        public float length { get { return m_Length; } }
    }

    // A playing source runs its clip on the unscaled clock (audio ignores timeScale) at its pitch; a clip that is not looped ends after its length.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, spatialBlend;
        public bool loop, playOnAwake = true;
        public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
        public AudioMixerGroup outputAudioMixerGroup;

        bool playing;
        float startedAt;

        float Position
        {
            get { return playing ? (Time.unscaledTime - startedAt) * pitch : 0f; }
        }
        bool Ended { get { return clip == null || (!loop && Position >= clip.length); } }

        public bool isPlaying { get { return playing && !Ended; } }
        public float time
        {
            get { float p = Position; return clip != null && loop && clip.length > 0f ? p % clip.length : clip != null ? Mathf.Min(p, clip.length) : 0f; }
            set { if (playing) startedAt = Time.unscaledTime - value / (pitch == 0f ? 1f : pitch); }
        }

        void Awake() { if (playOnAwake && clip != null) Play(); }

        public void Play() { playing = true; startedAt = Time.unscaledTime; }
        public void Stop() { playing = false; }
    }
}
