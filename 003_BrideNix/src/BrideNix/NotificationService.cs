/*
 * Fetches the news list with a GET on /api/news. The query string comes from a freshly built
 * ServerRequest and is URI-escaped. JSONEncode serializes the stored request, but AbstractService
 * sends a body only for pages containing "stats".
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace BrideNix
{
    public class NotificationService : AbstractService
    {
        private ServerRequest request;

        public NotificationService(System.Action _done, System.Action _error, ServerRequest serverRequest) : base(_done, _error)
        {
            request = serverRequest;
            method = "GET";
        }

        public override string GetServerPage()
        {
            ServerRequest emptySR = new ServerRequest();
            return Uri.EscapeUriString("/api/news?" + emptySR.GetParamInUrl());
        }

        public override string JSONEncode()
        {
            return JsonUtility.ToJson(request);
        }
    }
}
