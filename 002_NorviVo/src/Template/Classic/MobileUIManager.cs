/*
 * Keeps the UI content tall enough for its buttons, flow and feedbacks, and scrolls the flow when
 * that height changes. Update polls the total height each frame and, on a change, grows the rect
 * and smoothly moves the flow. During recovery the component is disabled, and at the end of
 * recovery the height is applied at once with an instant move.
 */
using UnityEngine;

namespace NorviVo.Template.Classic
{
    public class MobileUIManager : UIManager
    {
        private RectTransform m_parent;
        private float m_lastHeight;
        /// <summary>
        /// Update skips its first two frames, so the first height comparison happens on the third
        /// frame.
        /// </summary>
        private byte m_wait = 2;

        protected override void Awake()
        {
            base.Awake();
            m_parent = transform.parent.GetComponentInParent<RectTransform>();
        }

        public override void OnStartRecovery()
        {
            base.OnStartRecovery();
            // Disabling stops Update, so no resizing or scrolling happens while recovery builds
            // content.
            enabled = false;
        }

        public override void OnEndRecovery()
        {
            base.OnEndRecovery();
            enabled = true;
            // Storing the height first keeps the next Update from repeating this move as a smooth
            // one.
            m_lastHeight = GetHeight();
            Resize();
            flow.MoveTo(new Vector2(flow.rectTransform.anchoredPosition.x, m_lastHeight));
        }

        private float GetHeight()
        {
            float buttonsHeight = buttons.GetHeight();
            // The margin only counts when buttons have height: buttons 80, margin 10, flow 300 and
            // feedbacks 20 give 410, but with no buttons the result is 320.
            float _margin = buttonsHeight == 0.0f ? 0.0f : margin;
            return buttonsHeight + flow.GetHeight() + _margin + feedbacks.GetHeight();
        }

        private void Resize ()
        {
            float height = GetHeight();

            // The rect only grows; while the content is shorter than the parent, its size is left
            // as is.
            if (height > m_parent.rect.height) {
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            }
        }

        private void Update()
        {
            if (m_wait > 0) {
                m_wait--;
                return;
            }

            float height = GetHeight();

            if (m_lastHeight != height) {
                m_lastHeight = height;
                Resize();
                flow.SmoothMoveTo(new Vector2(flow.rectTransform.anchoredPosition.x, height));
            }
        }
    }
}
