/*
 * Collects feedback objects under this rect, stretches each to the container's width, and reports
 * the combined height of those currently active.
 */
using UnityEngine;
using System.Collections.Generic;

namespace NorviVo.Template.Classic
{
    public class FeedbacksContainer : MonoBehaviour 
    {
        private List<RectTransform> m_feedbacks;
        private RectTransform m_rectTransform;

        private void Awake() 
        {
            m_rectTransform = GetComponent<RectTransform>();
            m_feedbacks = new List<RectTransform>();
        }

        public void Add(GameObject feedback)
        {
            // Re-parents the feedback at the origin with unit scale, then sets its width against
            // this container's current width.
            RectTransform transform = feedback.GetComponent<RectTransform>();
            transform.SetParent(m_rectTransform);
            transform.anchoredPosition3D = Vector3.zero;
            transform.localScale = Vector3.one;
            transform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
                m_rectTransform.rect.width);
            m_feedbacks.Add(transform);
        }

        /// <summary>
        /// Inactive feedbacks count as zero, and each height is cut to an int before summing, so
        /// heights of 20.6 and 30.6 give 50.
        /// </summary>
        public int GetHeight()
        {
            int height = 0;
            for (int i = 0; i < m_feedbacks.Count; i++)
            {
                if (m_feedbacks[i].gameObject.activeSelf)
                    height += (int)m_feedbacks[i].rect.height;
            }
            return height;
        }
    }
}
