/*
 * Builds on the connection check of RequireAuthAction by raising onResponse with null when
 * connected, sending no request of its own.
 */
using UnityEngine;

namespace NorviVo.Network
{
    public class VerifyConnection : RequireAuthAction
    {
        #region Actions

        public override void Execute()
        {
            base.Execute();

            if(AsynchronousNetwork.instance.connected == true)
            {
                onResponse.Invoke(null);
            }
        }

        #endregion
    }
}
