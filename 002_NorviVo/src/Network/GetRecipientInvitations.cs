using Helper.UI;
using UnityEngine;

namespace NorviVo.Network
{
    /// <summary>
    /// Requests the invitations sent to the player, to accept or decline; the result goes through
    /// the base Callback.
    /// </summary>
    public class GetRecipientInvitations : NetworkAction
    {
        #region Actions

        public override void Execute()
        {
            base.Execute();

            if (AsynchronousNetwork.instance.connected == true)
            {
                AsynchronousNetwork.instance.GetRecipientInvitations(Callback);
            }
        }

        #endregion
    }
}
