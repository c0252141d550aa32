/*
 * Provides a repeat-until-done request loop for network actions. Execute or Launch starts
 * Coroutine, which marks the shared async operation as started, calls the subclass's
 * NetworkFunction and waits until a reply marks it completed. If no reply set done, it waits
 * m_delta seconds and tries again, and once done, onResponse receives response.
 */
using System;
using System.Collections;
using UnityEngine;
using Helper.UI;

namespace NorviVo.Network
{
    using Template.Classic;
    using Engine;

    public abstract class NetworkLoop : NetworkAction
    {
        [SerializeField]
        private float              m_delta = 5.0F;

        private AsyncOperation     m_async;

        protected Action<object>   callback { get; set; }
        protected bool             done { get; set; }
        protected object           response { get; set; }

        protected AsyncOperation   async { get { return this.m_async; } }

        protected override void Awake()
        {
            base.Awake();

            // Created here, so calling Launch or Execute before Awake leaves no operation to
            // start.
            this.m_async = new AsyncOperation();
        }

        /// <summary>
        /// Disabling the component stops the loop, and enabling it again does not restart the loop.
        /// </summary>
        private void OnDisable()
        {
            this.Cancel();
        }

        public override void Execute()
        {
            base.Execute();

            // Started by name so that Cancel can stop it, because StopCoroutine with a string
            // stops only coroutines that were started by that string.
            this.StartCoroutine("Coroutine");
        }

        public virtual void Launch(Action<object> callback, params object[] parameters)
        {
            this.callback = callback;
            this.StartCoroutine("Coroutine");
        }

        public virtual void Cancel()
        {
            this.StopCoroutine("Coroutine");
        }

        private IEnumerator Coroutine()
        {
            this.done = false;

            while (!this.done)
            {
                this.m_async.Start();
                this.NetworkFunction();

                yield return this.m_async;

                if (!this.done)
                    yield return new WaitForSeconds(this.m_delta);
            }

            this.onResponse.Invoke(this.response);
        }

        protected virtual void NetworkFunction()
        {
        }

        protected override void Callback(string error, object response)
        {
            // Completing first lets the loop resume even on error. Done is left untouched, so an
            // error leads to another attempt.
            this.async.MarkAsCompleted();

            if (!string.IsNullOrEmpty(error))
            {
                this.onError.Invoke(error);
            }
        }
    }
}
