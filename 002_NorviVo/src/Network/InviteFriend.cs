using Helper.UI;
using UnityEngine;
using UnityEngine.UI;
using NorviVo.Engine;
using NorviVo.Adjustable;

namespace NorviVo.Network
{
    /// <summary>
    /// Invites a friend to play, the inviter on the side chosen in the menu under the typed officer
    /// name; the reply holds the invitation id.
    /// </summary>
    public class InviteFriend : NetworkAction
    {
        #region Fields

        public InputField friend      = null;
        public InputField officerName = null;

        #endregion

        #region Action

        public override void Execute()
        {
            base.Execute();

            if (AsynchronousNetwork.instance.connected == true)
            {
                GameLoaderData data = (GameLoaderData)EngineSettings.instance.fields["Loader Data"];

                AsynchronousNetwork.instance.InviteFriend(friend.text, officerName.text, data.player, Callback);
            }
        }

        #endregion
    }
}
