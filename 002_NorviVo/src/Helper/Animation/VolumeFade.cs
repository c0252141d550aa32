using UnityEngine;

namespace Helper.Animation
{
    /// <summary>
    /// Fades the AudioSource's volume from its value when this wakes (rewound) to target (played).
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class VolumeFade : AnimationBase
    {
        public float target = 1.0F;

        private AudioSource m_source;
        private float       m_origin;

        protected override void Awake()
        {
            base.Awake();

            m_source = GetComponent<AudioSource>();
            m_origin = m_source.volume;
        }

        protected override void Update()
        {
            base.Update();

            m_source.volume = Mathf.Lerp(m_origin, target, progress);
        }
    }
}
