/*
 * Swaps the caption of a child Text through an animation: ChangeText stores the new string and
 * rewinds the animation with Switch as its callback, and Switch sets the text, resizes the
 * background to fit and plays the animation again. Hide only rewinds. Awake looks up the
 * animation, background and text once among the children.
 */
using NorviVo.Utilities.Extensions;
using Helper.Animation;
using UnityEngine;
using UnityEngine.UI;

namespace NorviVo.Template.Classic
{
    public class KinematicText : MonoBehaviour
    {
        #region Properties

        public int padding
        {
            get;
            set;
        }

        #endregion

        #region Fields

        private AnimationBase m_animation = null;
        private Image         m_background = null;
        private Text          m_text = null;

        private string        m_currentText = null;

        #endregion

        #region Messages

        void Awake()
        {
            m_animation = GetComponentInChildren<AnimationBase>();
            m_background = GetComponentInChildren<Image>();
            m_text = GetComponentInChildren<Text>();
        }

        #endregion

        #region Methods

        public void ChangeText(string text)
        {
            m_currentText = text;
            m_animation.Rewind(Switch);
        }

        public void Hide()
        {
            m_animation.Rewind();
        }

        private void Switch()
        {
            // A null or empty text leaves the caption rewound and unplayed, so ChangeText with an
            // empty string ends like Hide.
            if(string.IsNullOrEmpty(m_currentText) == false)
            {
                m_text.text = m_currentText;
                // Example: a preferred text height of 40 with padding 10 sets the background
                // height to 50.
                m_background.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_text.preferredHeight + padding);
                m_animation.Play();
            }
        }

        #endregion
    }
}
