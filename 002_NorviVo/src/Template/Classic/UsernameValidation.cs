/*
 * Extends input validation with a server check that the username is not already taken. Once local
 * rules pass, on stopping typing or on losing focus, the text goes to IsUsernameExists, and an
 * existing name raises onNetworkError and marks the field invalid.
 */
using UnityEngine;
using UnityEngine.Events;
using Helper.UI;
using Helper.Utilities;
using NorviVo.Network;

namespace NorviVo.Template.Classic
{
    public class UsernameValidation : InputValidation
    {
        public UnityEvent onNetworkError;

        protected override void OnStopWriting()
        {
            base.OnStopWriting();

            if (!this.error)
            {
                AsynchronousNetwork.instance.IsUsernameExists(this.inputField.text, this.Callback);
            }
        }

        public override void OnLostFocus(string text)
        {
            base.OnLostFocus(text);

            if (!this.error)
            {
                AsynchronousNetwork.instance.IsUsernameExists(text, this.Callback);
            }
        }

        /// <summary>
        /// A transport error only shows a popup and leaves the flag unchanged, and so does a false
        /// result.
        /// </summary>
        private void Callback(string error, bool result)
        {
            if (!string.IsNullOrEmpty(error))
            {
                Popup.instance.Activate("Error\n" + error);
            }
            else if (result)
            {
                this.onNetworkError.Invoke();
                this.m_error = true;
            }
        }
    }
}
