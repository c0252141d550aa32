/*
 * Requests the room list while the network reports a connection, with the reply going to the
 * inherited Callback; otherwise nothing is sent.
 */
using Helper.UI;
using UnityEngine;

namespace NorviVo.Network
{
    public class GetRooms : NetworkAction
    {
        #region Actions

        public override void Execute()
        {
            base.Execute();

            if (AsynchronousNetwork.instance.connected == true)
            {
                AsynchronousNetwork.instance.GetRooms(Callback);
            }
        }

        #endregion
    }
}
