/*
 * Sends a friend request for the name typed in friendToAdd while connected, and when the reply
 * carries no error shows the "Added friend" message in the shared popup after the base callback
 * has run.
 */
using Helper.Utilities;
using Helper.UI;
using UnityEngine;
using UnityEngine.UI;

namespace NorviVo.Network
{
    public class AddFriend : NetworkAction
    {
        #region Fields

        public InputField friendToAdd = null;

        #endregion

        #region Action

        public override void Execute()
        {
            base.Execute();

            if (AsynchronousNetwork.instance.connected == true)
            {
                AsynchronousNetwork.instance.AddFriend(friendToAdd.text, Callback);
            }
        }

        protected override void Callback(string error, object response)
        {
            base.Callback(error, response);

            // A null or empty error string counts as success; any other error gets only the base
            // handling.
            if (string.IsNullOrEmpty(error) == true)
            {
                Popup.instance.Activate(HardCodedMessages.GetMessage("Added friend"));
            }
        }

        #endregion
    }
}
