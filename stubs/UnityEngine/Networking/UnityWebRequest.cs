// Part of the stand-in for the Unity engine: UnityWebRequest and its download handler, over real HTTP (see HttpCall in Www.cs).
using System.Collections.Generic;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal HttpCall m_call;

        public string text { get { return m_call != null && m_call.done ? m_call.text : null; } }
    }

    public class UnityWebRequest : System.IDisposable
    {
        readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();
        readonly string m_url;
        readonly byte[] m_body;
        HttpCall m_call;

        UnityWebRequest(string url, string method, byte[] body)
        {
            m_url = url;
            this.method = method;
            m_body = body;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", null); }
        public static UnityWebRequest Put(string uri, string bodyData) { return new UnityWebRequest(uri, "PUT", Encoding.UTF8.GetBytes(bodyData)); }

        public string method { get; set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public void SetRequestHeader(string name, string value) { m_headers[name] = value; }

        public AsyncOperation Send()
        {
            m_call = downloadHandler.m_call = new HttpCall(method, m_url, m_body, m_headers);
            return new AsyncOperation { m_call = m_call };
        }

        /// <summary>As Unity: a system error (no answer); an HTTP error status is not one.</summary>
        public bool isError { get { return isDone && m_call.code < 0; } }
        public string error { get { return isDone ? m_call.error : null; } }
        public long responseCode { get { return isDone ? m_call.code : -1; } }
        bool isDone { get { return m_call != null && m_call.done; } }

        /// <summary>Nothing native is held here.</summary>
        public void Dispose() { }
    }
}
