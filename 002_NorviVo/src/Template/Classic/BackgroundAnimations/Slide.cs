using UnityEngine;
using NorviVo.Adjustable;

namespace NorviVo.Template.Classic.BackgroundAnimations
{
    /// <summary>
    /// Slides the image out of the screen to the right, and back in, instead of fading it.
    /// </summary>
    public class Slide : BackgroundAnimation
    {
        private RectTransform m_rectTransform;
        private Vector2 m_origin;
        private bool m_startOutsideScreen;

        protected override void Awake()
        {
            base.Awake();
            m_rectTransform = GetComponent<RectTransform>();
            m_origin = m_rectTransform.anchoredPosition;
        }

        public override void Initialize(BackgroundAnimationData data)
        {
            base.Initialize(data);
            m_startOutsideScreen = ((BackgroundSlideData)data).startOutsideScreen;
        }

        /// <summary>
        /// With startOutsideScreen, the first image slides in too.
        /// </summary>
        public override void Set(Object obj)
        {
            base.Set(obj);
            if (m_startOutsideScreen)
            {
                SetProgress(0f);
                Play(1f);
            }
        }

        protected override void Apply(float value)
        {
            m_rectTransform.anchoredPosition = m_origin + Vector2.right * ((1f - value) * m_rectTransform.rect.width);
        }
    }
}
