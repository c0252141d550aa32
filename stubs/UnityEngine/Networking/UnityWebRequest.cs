// Part of the stand-in for the Unity engine: UnityWebRequest and its handlers, over real HTTP (see HttpCall in Www.cs).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_data;

        public byte[] data { get { return m_data; } }
        public string text { get { return m_data == null ? null : new UTF8Encoding(false).GetString(m_data).TrimStart('\uFEFF'); } }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override bool isDone { get { return webRequest.isDone; } }
    }

    public class UnityWebRequest : IDisposable
    {
        readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();
        HttpCall m_call;

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null); }

        public static UnityWebRequest Put(string uri, string bodyData)
        {
            return new UnityWebRequest(uri, "PUT", new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(bodyData)));
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var upload = new UploadHandlerRaw(formData.data) { contentType = formData.headers["Content-Type"] };
            return new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), upload);
        }

        public void SetRequestHeader(string name, string value) { m_headers[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var headers = new Dictionary<string, string>(m_headers);
            if (uploadHandler != null && uploadHandler.contentType != null && !headers.ContainsKey("Content-Type")) headers["Content-Type"] = uploadHandler.contentType;
            m_call = new HttpCall(method, url, uploadHandler == null ? null : uploadHandler.data, headers, call =>
            {
                if (downloadHandler != null) downloadHandler.m_data = call.response;
            });
            return new UnityWebRequestAsyncOperation { webRequest = this };
        }

        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

        public bool isDone { get { return m_call != null && m_call.done; } }
        /// <summary>As Unity: a system error (no answer); an HTTP error status is not one.</summary>
        public bool isNetworkError { get { return isDone && m_call.code < 0; } }
        public bool isError { get { return isNetworkError; } }
        public bool isHttpError { get { return isDone && m_call.code >= 400; } }
        public string error { get { return isDone ? m_call.error : null; } }
        public long responseCode { get { return isDone ? m_call.code : -1; } }

        public void Dispose() { }
    }
}
