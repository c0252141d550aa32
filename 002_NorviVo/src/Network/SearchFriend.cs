/*
 * Looks up the name typed in inputField while connected and, once a reply arrives with no error,
 * raises onFound or onNotFound according to the boolean the network returned.
 */
using Helper.UI;
using Helper.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace NorviVo.Network
{
    public class SearchFriend : NetworkAction
    {
        #region Events

        public UnityEvent onFound    = null;
        public UnityEvent onNotFound = null;

        #endregion

        #region Fields

        public InputField inputField = null;

        #endregion

        #region Action

        public override void Execute()
        {
            base.Execute();

            if (AsynchronousNetwork.instance.connected == true)
            {
                AsynchronousNetwork.instance.SearchFriend(inputField.text, Callback);
            }
        }

        protected override void Callback(string error, object response)
        {
            base.Callback(error, response);

            if (string.IsNullOrEmpty(error) == true)
            {
                // A successful response must be a boxed bool; another type throws
                // InvalidCastException here, after the base callback has already run, so neither
                // event fires.
                bool found = (bool)response;

                // A failed lookup, meaning a non-empty error, raises neither event; only a clean
                // reply of false reaches onNotFound.
                if (found == true)
                {
                    onFound.Invoke();
                }
                else
                {
                    onNotFound.Invoke();
                }
            }
        }

        #endregion
    }
}
