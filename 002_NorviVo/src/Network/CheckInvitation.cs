/*
 * Polls the server for an invitation until a room comes back. Launch stores parameters[0] as the
 * invitation id and starts the base polling loop, and each round requests a check while connected.
 * Callback ends the loop only when the reply holds a "room" key, and that key's value becomes the
 * response passed to onResponse.
 */
using System;
using System.Collections.Generic;

namespace NorviVo.Network
{
    public class CheckInvitation : NetworkLoop
    {
        public string id { get; set; }

        public override void Launch(Action<object> callback, params object[] parameters)
        {
            this.id = (string)parameters[0];

            base.Launch(callback, parameters);
        }

        protected override void NetworkFunction()
        {
            base.NetworkFunction();

            if (AsynchronousNetwork.instance.connected)
            {
                AsynchronousNetwork.instance.CheckInvitation(this.id, Callback);
            }
        }

        protected override void Callback(string error, object response)
        {
            base.Callback(error, response);

            if (string.IsNullOrEmpty(error))
            {
                Dictionary<string, string> json = (Dictionary<string, string>)response;

                if (json.ContainsKey("room"))
                {
                    this.done = true;
                    this.response = json["room"];
                }
            }
        }
    }
}
