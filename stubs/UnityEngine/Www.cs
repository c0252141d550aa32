// Part of the stand-in for the Unity engine: WWW and WWWForm over real HTTP, sent from a background thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        internal byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", m_fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
        }
    }

    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string m_url;
        readonly HttpCall m_call;

        public WWW(string url) { m_url = url; m_call = new HttpCall("GET", url, null, null); }
        public WWW(string url, WWWForm form)
        {
            m_url = url;
            m_call = new HttpCall("POST", url, form.data, new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } });
        }

        public override bool keepWaiting { get { return !m_call.done; } }
        public string error { get { return m_call.done ? m_call.error : null; } }
        public string text { get { return m_call.done ? m_call.text : ""; } }

        /// <summary>Nothing native is held here.</summary>
        public void Dispose() { }

        /// <summary>A new texture from the downloaded image, named after the URL's file.</summary>
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(new Uri(m_url).AbsolutePath) };
                // Only a PNG header is read, so JPG or other image data leaves the texture at 2 by
                // 2 with no pixels, where Unity would decode it.
                if (m_call.done) t.LoadImage(m_call.response);
                return t;
            }
        }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>One HTTP exchange on a background thread, counted as in flight (PlayerLoop.Busy) until it is answered.</summary>
    internal sealed class HttpCall
    {
        static int s_inFlight;
        volatile bool m_done;
        internal long code = -1;
        internal byte[] response = new byte[0];
        internal string error;

        internal bool done { get { return m_done; } }
        internal static bool inFlight { get { return Volatile.Read(ref s_inFlight) > 0; } }
        internal string text { get { return Encoding.UTF8.GetString(response).TrimStart('\uFEFF'); } }

        internal HttpCall(string method, string url, byte[] body, Dictionary<string, string> headers)
        {
            Interlocked.Increment(ref s_inFlight);
            ThreadPool.QueueUserWorkItem(_ => Run(method, url, body, headers));
        }

        void Run(string method, string url, byte[] body, Dictionary<string, string> headers)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = method;
                if (headers != null)
                    foreach (var h in headers)
                        if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) request.ContentType = h.Value;
                        else request.Headers[h.Key] = h.Value;
                if (body != null && method != "GET")
                {
                    request.ContentLength = body.Length;
                    using (var s = request.GetRequestStream()) s.Write(body, 0, body.Length);
                }
                HttpWebResponse reply;
                try { reply = (HttpWebResponse)request.GetResponse(); }
                catch (WebException e) when (e.Response is HttpWebResponse) { reply = (HttpWebResponse)e.Response; }
                using (reply)
                using (var stream = reply.GetResponseStream())
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    response = memory.ToArray();
                    code = (long)reply.StatusCode;
                    if (code >= 400) error = code + " " + reply.StatusDescription;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                m_done = true;
                Interlocked.Decrement(ref s_inFlight);
            }
        }
    }
}
