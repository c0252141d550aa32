/*
 * Polls the matchmaking server with a name and a player number until it reports a created room,
 * then passes the room id to the callback given to Launch.
 */
using System;
using System.Collections.Generic;
using NorviVo.Template.Classic;
using Helper.Utilities;

namespace NorviVo.Network
{
    public class FindRandomPartner : NetworkLoop
    {
        private string m_name;
        private int m_player;

        public override void Launch(Action<object> callback, params object[] parameters)
        {
            this.m_name = (string)parameters[0];
            // The cast unboxes, so parameters[1] must be a boxed int; a long or a string throws
            // InvalidCastException.
            this.m_player = (int)parameters[1];

            base.Launch(callback, parameters);
        }

        protected override void NetworkFunction()
        {
            base.NetworkFunction();

            AsynchronousNetwork.instance.FindRandomPartner(this.m_name, this.m_player, Callback);
        }

        /// <summary>
        /// This overload handles replies instead of the base Callback, so an error shows a popup
        /// rather than raising onError. The loop then retries after the delay until the message
        /// matches "Created room" exactly.
        /// </summary>
        private void Callback(string error, Dictionary<string, string> json)
        {
            this.async.MarkAsCompleted();

            if (!string.IsNullOrEmpty(error))
            {
                Popup.instance.Activate("Error :\n" + error);
                return;
            }

            if (json["message"] == "Created room")
            {
                this.done = true;

                if (this.callback != null)
                {
                    this.callback(json["id"]);
                }
            }
        }
    }
}
