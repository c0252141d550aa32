using Helper.UI;
using UnityEngine;

namespace NorviVo.Network
{
    /// <summary>
    /// Requests the friendship requests, sent and received; the result goes through the base Callback.
    /// </summary>
    public class GetWaitingFriends : NetworkAction
    {
        #region Actions

        public override void Execute()
        {
            base.Execute();

            if (AsynchronousNetwork.instance.connected == true)
            {
                AsynchronousNetwork.instance.GetWaitingFriends(Callback);
            }
        }

        #endregion
    }
}
