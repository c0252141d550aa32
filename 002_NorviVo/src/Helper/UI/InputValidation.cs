using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Helper.UI
{
    /// <summary>
    /// Checks an input field's text against pattern when the player stops writing for delay
    /// seconds and when the field loses focus; error holds the result of the last check.
    /// </summary>
    public class InputValidation : MonoBehaviour
    {
        public InputField inputField;
        public string     pattern = ".+";
        public float      delay   = 1.0F;

        public UnityEvent onShowErrorMessage = new UnityEvent();

        protected bool m_error;
        public bool error
        {
            get { return m_error; }
        }

        /// <summary>
        /// Seconds left before the text counts as written; below zero when nothing is pending.
        /// </summary>
        private float m_wait = -1.0F;

        private void Awake()
        {
            if (inputField == null)
            {
                inputField = GetComponent<InputField>();
            }

            inputField.onValueChanged.AddListener(text => m_wait = delay);
            inputField.onEndEdit.AddListener(OnLostFocus);
        }

        private void Update()
        {
            if (m_wait < 0.0F)
            {
                return;
            }

            m_wait -= Time.deltaTime;

            if (m_wait < 0.0F)
            {
                OnStopWriting();
            }
        }

        protected virtual void OnStopWriting()
        {
            m_error = !IsValid(inputField.text, true);
        }

        /// <summary>
        /// Cancels the pending stop-writing check, since the text is checked here.
        /// </summary>
        public virtual void OnLostFocus(string text)
        {
            m_wait = -1.0F;
            m_error = !IsValid(text, true);
        }

        protected virtual bool IsValid(string text, bool errorMessage)
        {
            bool valid = Regex.IsMatch(text, pattern);

            if (!valid && errorMessage)
            {
                onShowErrorMessage.Invoke();
            }

            return valid;
        }
    }
}
