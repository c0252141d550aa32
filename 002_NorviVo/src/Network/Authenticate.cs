/*
 * Passes the texts of the login and password fields to the network's Authenticate call with the
 * inherited Callback, sending it without testing the connected flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NorviVo.Network
{
    public class Authenticate : Helper.UI.NetworkAction
    {
        #region Fields

        public InputField login    = null;
        public InputField password = null;

        #endregion

        #region Action

        public override void Execute()
        {
            base.Execute();

            AsynchronousNetwork.instance.Authenticate(login.text, password.text, Callback);
        }

        #endregion
    }
}
