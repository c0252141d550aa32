using System;
using UnityEngine;
using UnityEngine.UI;

namespace Helper.Utilities
{
    /// <summary>
    /// Message box: shows a text with OK, or OK and Cancel, and gives the answer to the caller.
    /// A plain one is built on first use in each scene.
    /// </summary>
    public class Popup : MonoBehaviour
    {
        public enum Type
        {
            OK,
            OK_CANCEL
        }

        public GameObject panel;
        public Text text;

        private static Popup s_instance;

        private Button m_cancel;
        private Action<bool> m_callback;

        public static Popup instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new GameObject("Popup", typeof(RectTransform)).AddComponent<Popup>();
                }

                return s_instance;
            }
        }

        private void Awake()
        {
            panel = Child("Panel", transform).gameObject;
            text = Child("Text", panel.transform).gameObject.AddComponent<Text>();
            NewButton("OK").onClick.AddListener(() => Close(true));
            m_cancel = NewButton("Cancel");
            m_cancel.onClick.AddListener(() => Close(false));
            panel.SetActive(false);
        }

        public void Activate(string text)
        {
            Activate(text, Type.OK, null);
        }

        /// <summary>
        /// A new message replaces the one shown; callback gets true for OK, false for Cancel.
        /// </summary>
        public void Activate(string text, Type type, Action<bool> callback)
        {
            this.text.text = text;
            m_callback = callback;
            m_cancel.gameObject.SetActive(type == Type.OK_CANCEL);
            panel.SetActive(true);
        }

        private void Close(bool result)
        {
            panel.SetActive(false);

            // Cleared first, so that the callback may open the popup again.
            Action<bool> callback = m_callback;
            m_callback = null;

            if (callback != null)
            {
                callback(result);
            }
        }

        private Button NewButton(string label)
        {
            Transform button = Child(label, panel.transform);
            Child("Text", button).gameObject.AddComponent<Text>().text = label;

            return button.gameObject.AddComponent<Button>();
        }

        private static Transform Child(string name, Transform parent)
        {
            Transform child = new GameObject(name, typeof(RectTransform)).transform;
            child.SetParent(parent);

            return child;
        }
    }
}
