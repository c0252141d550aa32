using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using NorviVo.Network;

namespace Helper.UI
{
    /// <summary>
    /// Menu action that sends a request: its reply comes to Callback, which raises onError with the
    /// error, or onResponse with the result.
    /// </summary>
    public abstract class NetworkAction : MenuAction
    {
        [Serializable]
        public class ErrorEvent : UnityEvent<string> { }

        [Serializable]
        public class ResponseEvent : UnityEvent<object> { }

        public ErrorEvent    onError    = new ErrorEvent();
        public ResponseEvent onResponse = new ResponseEvent();

        /// <summary>
        /// Makes the network client as the scene wakes, so that it has read its server before the
        /// first request.
        /// </summary>
        protected virtual void Awake()
        {
            AsynchronousNetwork client = AsynchronousNetwork.instance;
        }

        /// <summary>
        /// A null or empty error means success.
        /// </summary>
        protected virtual void Callback(string error, object response)
        {
            if (string.IsNullOrEmpty(error))
            {
                onResponse.Invoke(response);
            }
            else
            {
                onError.Invoke(error);
            }
        }

        /// <summary>
        /// Copies each entry of a string dictionary reply into the public string field of the same
        /// name (an invitation's "id", for example); anything else is ignored.
        /// </summary>
        public virtual void SetFromJson(object json)
        {
            Dictionary<string, string> data = json as Dictionary<string, string>;

            if (data == null)
            {
                return;
            }

            foreach (KeyValuePair<string, string> entry in data)
            {
                FieldInfo field = GetType().GetField(entry.Key);

                if (field != null && field.FieldType == typeof(string))
                {
                    field.SetValue(this, entry.Value);
                }
            }
        }
    }
}
