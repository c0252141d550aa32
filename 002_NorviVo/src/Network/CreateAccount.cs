/*
 * Registers an account from the email, username and password fields without a connection check;
 * Create takes the username first and the email second, so the argument order differs from the
 * field order.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NorviVo.Network
{
    public class CreateAccount : Helper.UI.NetworkAction
    {
        #region Fields

        public InputField email    = null;
        public InputField username = null;
        public InputField password = null;

        #endregion

        #region Action

        public override void Execute()
        {
            base.Execute();

            AsynchronousNetwork.instance.Create(username.text, email.text, password.text, Callback);
        }

        #endregion
    }
}
