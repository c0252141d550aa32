/*
 * Accepts the invitation named by id under the officer name typed into officerName, sending the
 * request only while AsynchronousNetwork reports a connection and handing the reply to the
 * inherited Callback.
 */
using Helper.UI;
using UnityEngine;
using UnityEngine.UI;

namespace NorviVo.Network
{
    public class AcceptInvitation : NetworkAction
    {
        #region Fields

        public string      id          = null;
        public InputField  officerName = null;

        #endregion

        #region Action

        public override void Execute()
        {
            base.Execute();

            if (AsynchronousNetwork.instance.connected == true)
            {
                AsynchronousNetwork.instance.AcceptInvitation(id, officerName.text, Callback);
            }
        }

        #endregion
    }
}
