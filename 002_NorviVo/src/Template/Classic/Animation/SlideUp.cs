/*
 * Slides this RectTransform up from just below its own height to the anchored position it had at
 * Start, driven by the base animation's progress. Play fixes the start and end points, and Update
 * interpolates between them every frame.
 */
using UnityEngine;

namespace NorviVo.Template.Classic.Animation
{
    [RequireComponent(typeof(RectTransform))]
    public class SlideUp : AnimationPop
    {
        private RectTransform m_rectTransform;
        private Vector2 m_start;
        private Vector2 m_origin;
        private Vector2 m_target;

        protected override void Awake()
        {
            base.Awake();

            m_rectTransform = GetComponent<RectTransform>();
        }

        protected override void Start()
        {
            base.Start();

            // Captured once in Start, so every later Play returns to this resting position rather
            // than to wherever the rect was left.
            m_start = m_rectTransform.anchoredPosition;
            inverseCurveOnRewind = true;
        }

        public override void Play(params object[] objs)
        {
            // Keeps the current x and puts y one rect-height below zero; for example, a rect 200
            // high at x 40 starts from (40, -200).
            m_origin = new Vector2(m_rectTransform.anchoredPosition.x, -m_rectTransform.rect.height);
            m_target = m_start;

            base.Play(objs);
        }

        protected override void Update()
        {
            base.Update();

            m_rectTransform.anchoredPosition = Vector2.Lerp(m_origin, m_target, progress);
        }
    }
}
