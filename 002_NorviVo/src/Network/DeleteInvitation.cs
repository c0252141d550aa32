/*
 * Deletes the invitation whose id is read through list.value.value, sending the request only while
 * connected.
 */
using Helper.UI;
using UnityEngine;
using UnityEngine.UI;

namespace NorviVo.Network
{
    public class DeleteInvitation : NetworkAction
    {
        #region Fields

        public List list = null;

        #endregion

        #region Action

        public override void Execute()
        {
            base.Execute();

            if(AsynchronousNetwork.instance.connected == true)
            {
                // That value must be a string, or the cast throws InvalidCastException before
                // anything is sent.
                AsynchronousNetwork.instance.DeleteInvitation((string)list.value.value.GetValue(), Callback);
            }
        }

        #endregion
    }
}
