/*
 * Confirms a friendship for the value read through list.value.value, sending the request only
 * while connected.
 */
using Helper.UI;
using UnityEngine;
using UnityEngine.UI;

namespace NorviVo.Network
{
    public class ConfirmFriendship : NetworkAction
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
                // The value must be a string, or the cast throws InvalidCastException before any
                // request goes out.
                AsynchronousNetwork.instance.ConfirmFriendship( (string)list.value.value.GetValue(), Callback);
            }
        }

        #endregion
    }
}
