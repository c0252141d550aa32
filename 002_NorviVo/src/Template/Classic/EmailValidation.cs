/*
 * Extends input validation with a server check that the email is not already taken. Once local
 * validation passes, on stopping typing or on losing focus, the text goes to IsEmailExists, and an
 * existing address raises onNetworkError and marks the field invalid.
 */
using UnityEngine;
using UnityEngine.Events;
using Helper.UI;
using Helper.Utilities;
using NorviVo.Network;

namespace NorviVo.Template.Classic
{
    public class EmailValidation : InputValidation
    {
        public UnityEvent onNetworkError;

        protected override void OnStopWriting()
        {
            base.OnStopWriting();

            if (!this.error)
            {
                AsynchronousNetwork.instance.IsEmailExists(this.inputField.text, this.Callback);
            }
        }

        public override void OnLostFocus(string text)
        {
            base.OnLostFocus(text);

            if (!this.error)
            {
                AsynchronousNetwork.instance.IsEmailExists(text, this.Callback);
            }
        }

        /// <summary>
        /// Runs when the reply arrives, so the error flag can change after the triggering call has
        /// returned. A false result leaves the flag as it is.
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
