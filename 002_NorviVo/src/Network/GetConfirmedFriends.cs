using Helper.UI;
using UnityEngine;

namespace NorviVo.Network
{
    /// <summary>
    /// Requests the confirmed friends; the result goes through the base Callback.
    /// </summary>
    public class GetConfirmedFriends : NetworkAction
    {
        #region Actions

        public override void Execute()
        {
            base.Execute();

            if (AsynchronousNetwork.instance.connected == true)
            {
                AsynchronousNetwork.instance.GetConfirmedFriends(Callback);
            }
        }

        #endregion
    }
}
