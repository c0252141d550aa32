/*
 * Awake caches the RectTransform and the first Button and Text found on the object or its
 * children. Initialize stores the paddings that Set adds around the text's preferred height, so
 * Initialize has to run before Set for them to count. OnClick sends the stored punchline to the
 * scene's GameSystem.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NorviVo.Template.Classic
{
    /// <summary>
    /// Choice button: shows a punchline, fits its height to the text and hands the choice to the
    /// game system when clicked.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class FictionButton : MonoBehaviour
    {
        private RectTransform m_rectTransform;
        private Button m_button;
        private Text m_text;
        private int m_topPadding;
        private int m_bottomPadding;
        private CustomPunchline m_punchline;

        public RectTransform rectTransform
        {
            get { return m_rectTransform; }
        }

        public Button button
        {
            get { return m_button; }
        }

        private void Awake()
        {
            m_rectTransform = GetComponent<RectTransform>();
            m_button = GetComponentInChildren<Button>();
            m_text = GetComponentInChildren<Text>();
        }

        public void Initialize(int topPadding, int bottomPadding)
        {
            m_topPadding = topPadding;
            m_bottomPadding = bottomPadding;
        }

        public void Set(CustomPunchline punchline)
        {
            m_punchline = punchline;
            // The engine tags are striped, as in the messages.
            m_text.text = punchline.GetText().Replace('«', ' ').Replace('»', ' ').Trim();
            // Example: a preferred height of 40 with paddings 10 and 12 gives 62. Before
            // Initialize, both paddings are 0.
            m_rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_text.preferredHeight + m_topPadding + m_bottomPadding);
        }

        public void SetActive(bool value)
        {
            gameObject.SetActive(value);
        }

        public void OnClick()
        {
            // GameSystem.MoveNext does not select the punchline again if it is already the last
            // selected object; it only continues the loop.
            FindObjectOfType<GameSystem>().MoveNext(m_punchline);
        }
    }
}
