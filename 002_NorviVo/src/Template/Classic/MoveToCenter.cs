/*
 * Animates a UI element from its spot to the centre of the helper's rect, then back. Start
 * reparents the element under the helper and computes the centre target, Update lerps
 * anchoredPosition by progress, and Rewind moves it back to the original parent so the return runs
 * in that parent's space.
 */
using UnityEngine;

namespace NorviVo.Template.Classic
{
    /// <summary>
    /// A simple movement animation from the bottom to the center.
    /// </summary>
    public class MoveToCenter : HelperUser
    {
        private Vector3 m_start;
        private Vector3 m_origin;
        private Vector3 m_target;
        private RectTransform m_rectTransform;
        private Transform m_parent;

        protected override void Awake ()
        {
            base.Awake();
            m_rectTransform = GetComponent<RectTransform>();
        }

        protected override void Start ()
        {
            base.Start();
            m_parent = m_rectTransform.parent;
            m_start = m_rectTransform.anchoredPosition3D;
            // SetParent keeps the world position by default, so m_origin is the same on-screen
            // spot expressed in the helper's space.
            m_rectTransform.SetParent(helper.transform);
            m_origin = m_rectTransform.anchoredPosition3D;
            Vector2 rectSize = m_rectTransform.parent.GetComponent<RectTransform>().rect.size;
            // This places the pivot at the parent's centre and then shifts by the pivot offset so
            // the rect's centre lands there. Example: parent height 600, anchorMax.y 0, rect
            // height 100, pivot.y 0.5 gives y = 300.
            m_target.x = rectSize.x * (0.5f - m_rectTransform.anchorMax.x);
            m_target.y = rectSize.y * (0.5f - m_rectTransform.anchorMax.y);
            m_target.x += - m_rectTransform.rect.size.x * (0.5f - m_rectTransform.pivot.x);
            m_target.y += -m_rectTransform.rect.size.y * (0.5f - m_rectTransform.pivot.y);
        }

        public override void Rewind ()
        {
            base.Rewind();
            m_rectTransform.SetParent(m_parent);
            // Back in the original parent, the current spot becomes the end at progress 1 and
            // m_start the end at 0, so the return path starts where the forward move left off.
            m_target = m_rectTransform.anchoredPosition3D;
            m_origin = m_start;
        }

        protected override void Update ()
        {
            base.Update();
            m_rectTransform.anchoredPosition = Vector2.Lerp(m_origin, m_target, progress);
        }

        protected override void OnEnd ()
        {
            base.OnEnd();
            // The element is put back under its original parent before the component is removed.
            m_rectTransform.SetParent(m_parent);
        }
    }
}
