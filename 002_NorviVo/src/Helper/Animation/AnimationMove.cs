/*
 * Slides a RectTransform's anchored position to a point given at play time, following the base
 * class's progress each frame.
 */
using UnityEngine;

namespace Helper.Animation
{
    /// <summary>
    /// Moves the RectTransform from where it is to the position given to Play (a Vector2).
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class AnimationMove : AnimationBase
    {
        private RectTransform m_rectTransform;
        private Vector2       m_origin;
        private Vector2       m_target;

        protected override void Awake()
        {
            base.Awake();

            m_rectTransform = GetComponent<RectTransform>();
        }

        public override void Play(params object[] objs)
        {
            // The start is read at each Play, so a new move begins where the last one stopped,
            // while base.Play resets the time to 0.
            m_origin = m_rectTransform.anchoredPosition;
            m_target = (Vector2)objs[0];

            base.Play(objs);
        }

        protected override void Update()
        {
            base.Update();

            m_rectTransform.anchoredPosition = Vector2.Lerp(m_origin, m_target, progress);
        }
    }
}
