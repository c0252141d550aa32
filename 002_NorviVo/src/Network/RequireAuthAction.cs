/*
 * Base for actions that need a connection: when the network is not connected, Execute shows the
 * "Not connected" message in the popup and raises onError with it.
 */
using Helper.UI;
using Helper.Utilities;
using UnityEngine;

namespace NorviVo.Network
{
    /// <summary>
    /// Requires authentication to execute.
    /// </summary>
    public abstract class RequireAuthAction : NetworkAction
    {
        #region Actions

        public override void Execute()
        {
            base.Execute();

            // Subclass code after base.Execute still runs, so subclasses must test connected again
            // themselves.
            if (AsynchronousNetwork.instance.connected == false)
            {
                string error = HardCodedMessages.GetMessage("Not connected");

                Popup.instance.Activate(error);

				onError.Invoke(error);
            }
        }

        #endregion
    }
}
