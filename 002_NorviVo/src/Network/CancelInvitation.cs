/*
 * Deletes the invitation named by id while the network is connected; id can be filled from JSON
 * data through SetFromJson before Execute runs.
 */
using Helper.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace NorviVo.Network
{
    public class CancelInvitation : NetworkAction
    {
        #region Fields

        public string id = null;

        #endregion

        #region Action

        public override void Execute()
        {
            base.Execute();

            if (AsynchronousNetwork.instance.connected == true)
            {
                AsynchronousNetwork.instance.DeleteInvitation(id, Callback);
            }
        }

        public override void SetFromJson(object json)
        {
            base.SetFromJson(json);
            // The json argument must be a Dictionary<string, string> with an "id" key; another
            // type throws InvalidCastException and a missing key throws KeyNotFoundException.
            Dictionary<string, string> data = (Dictionary<string, string>)json;

            id = data["id"];
        }

        #endregion
    }
}
