using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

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

        protected virtual void Awake()
        {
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
        /// name (an invitation's "id", for example).
        /// </summary>
        public virtual void SetFromJson(object json)
        {
            foreach (KeyValuePair<string, string> entry in (Dictionary<string, string>)json)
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
