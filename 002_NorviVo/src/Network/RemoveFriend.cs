/*
 * Deletes the friend whose id is read through friend.value.value, which must be a string for the
 * cast, sending the request only while connected.
 */
using Helper.UI;
using UnityEngine;

namespace NorviVo.Network
{
    public class RemoveFriend : NetworkAction
    {
        #region Fields

        public Item friend = null;

        #endregion

        #region Action

        public override void Execute()
        {
            base.Execute();

            if (AsynchronousNetwork.instance.connected == true)
            {
                AsynchronousNetwork.instance.DeleteFriend((string)friend.value.value.GetValue(), Callback);
            }
        }

        #endregion
    }
}
