// Part of the stand-in for the Unity engine: AudioSource, timed by the simulated clock.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        float m_start = -1f;

        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        /// <summary>While the clip runs: always when looping, else until its length has passed on Time.time.</summary>
        public bool isPlaying
        {
            get { return m_start >= 0f && clip != null && (loop || Time.time - m_start < clip.length); }
        }

        public void Play()
        {
            if (clip == null) return;
            m_start = Time.time;
            ConsoleHost.Heard("music", clip.name);
        }

        public void Stop() { m_start = -1f; }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null) ConsoleHost.Heard("sound", clip.name);
        }
    }
}
