using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using NorviVo.Adjustable;

namespace NorviVo.Template.Classic
{
    /// <summary>
    /// Shows the image of a background item; a change fades the old image out, switches, and fades
    /// the new one in, each half taking the duration along the curve.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class BackgroundAnimation : MonoBehaviour
    {
        private Image m_image;
        private float m_duration;
        private AnimationCurve m_curve;
        private float m_value;
        /// <summary>
        /// Counts the requests, so that a new one stops the animation running before it.
        /// </summary>
        private int m_version;

        protected virtual void Awake()
        {
            m_image = GetComponent<Image>();
        }

        public virtual void Initialize(BackgroundAnimationData data)
        {
            m_duration = data.duration;
            m_curve = data.curve.curve;
        }

        /// <summary>
        /// Shows the first image.
        /// </summary>
        public virtual void Set(UnityEngine.Object obj)
        {
            NoTransition(obj);
        }

        public void NoTransition(UnityEngine.Object obj)
        {
            m_version++;
            m_image.sprite = obj as Sprite;
            SetProgress(1f);
        }

        public void MakeTransition(UnityEngine.Object obj, Action onSwitch, Action onComplete)
        {
            StartCoroutine(Transition(obj, onSwitch, onComplete, ++m_version));
        }

        /// <summary>
        /// Hides the image.
        /// </summary>
        public void Rewind()
        {
            Play(0f);
        }

        protected void Play(float target)
        {
            StartCoroutine(Animate(target, ++m_version));
        }

        private IEnumerator Transition(UnityEngine.Object obj, Action onSwitch, Action onComplete, int version)
        {
            yield return Animate(0f, version);
            if (version != m_version)
                yield break;

            m_image.sprite = obj as Sprite;
            onSwitch();

            yield return Animate(1f, version);
            if (version == m_version)
                onComplete();
        }

        private IEnumerator Animate(float target, int version)
        {
            float origin = m_value;
            for (float time = 0f; time < m_duration; time += Time.deltaTime)
            {
                if (version != m_version)
                    yield break;

                SetProgress(Mathf.LerpUnclamped(origin, target, m_curve.Evaluate(time / m_duration)));
                yield return null;
            }

            if (version == m_version)
                SetProgress(target);
        }

        /// <summary>
        /// 1 shows the image, 0 hides it.
        /// </summary>
        protected void SetProgress(float value)
        {
            m_value = value;
            Apply(value);
        }

        protected virtual void Apply(float value)
        {
            Color color = m_image.color;
            color.a = value;
            m_image.color = color;
        }
    }
}
