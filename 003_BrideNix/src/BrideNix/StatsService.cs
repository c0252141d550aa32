/*
 * Reports one news interaction by sending the ServerRequest as JSON to /api/stats. Because that
 * path contains "stats", AbstractService builds the request with Put to attach the body. It then
 * switches the method to the "POST" set here.
 */
using System;
using UnityEngine;

namespace BrideNix
{
    public class StatsService : AbstractService
    {
        private ServerRequest request;

        public StatsService(System.Action _done, System.Action _error, ServerRequest serverRequest) : base(_done, _error)
        {
            request = serverRequest;
            method = "POST";
        }

        public override string GetServerPage()
        {
            return "/api/stats";
        }

        /// <summary>
        /// JSON version of the class will call be send
        /// </summary>
        /// <returns>JSON representation.</returns>
        public override string JSONEncode()
        {
            return JsonUtility.ToJson(request);
        }
    }
}
