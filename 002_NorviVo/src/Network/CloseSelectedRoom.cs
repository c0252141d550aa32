/*
 * While connected, asks the network to delete the room whose id the network singleton holds in
 * roomID, acting on that shared state rather than on any field of its own.
 */
using Helper.UI;
using UnityEngine;
using UnityEngine.UI;

namespace NorviVo.Network
{
    public class CloseSelectedRoom : NetworkAction
    {
        #region Action

        public override void Execute()
        {
            base.Execute();

            if (AsynchronousNetwork.instance.connected == true)
            {
                AsynchronousNetwork.instance.DeleteRoom(AsynchronousNetwork.instance.roomID, Callback);
            }
        }

        #endregion
    }
}
