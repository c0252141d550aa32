/*
 * Resizes a name banner to fit its text. Awake measures the fixed margin between the banner and
 * its Text child. Set writes the name, then sets the banner width to a base width plus the text's
 * preferred width.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NorviVo.Template.Classic
{
    public class BackgroundName : MonoBehaviour
    {
        public bool hideOnEmptyName = true;
        [ConditionalHide("hideOnEmptyName", inverse = true, hideInInspector = true)]
        public int emptyWidth;

        private RectTransform m_rectTransform;
        private Text m_text;
        private float m_margin;

        private void Awake()
        {
            m_rectTransform = GetComponent<RectTransform>();
            m_text = GetComponentInChildren<Text>();

            // For example, a 300-wide banner around a 260-wide Text gives a margin of 40.
            m_margin = m_rectTransform.rect.width - m_text.rectTransform.rect.width;
        }

        public void Set(string name)
        {
            float width = m_margin;
            // For a null or empty name the base becomes 0 or emptyWidth instead of the margin, and
            // the empty text's preferred width is still added on top.
            if (string.IsNullOrEmpty(name))
            {
                name = string.Empty;
                if (hideOnEmptyName)
                {
                    width = 0;
                }
                else
                {
                    width = emptyWidth;
                }
            }

            m_text.text = name;
            width += m_text.preferredWidth;
            m_rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        }
    }
}
