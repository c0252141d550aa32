/*
 * Sends one HTTP request to the news server and reports the outcome through two callbacks. A
 * subclass supplies the page path and a JSON body. Start encodes the body and runs sendRequest as
 * a coroutine on a MonoBehaviour of the given GameObject. When the reply arrives, statusCode and
 * response are filled in first. OnFinished then reads them to pick the done or the error action,
 * setting serverError on the error path.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace BrideNix
{
    public abstract class AbstractService
    {
        /// <summary>
        /// Every request URL is this base followed by GetServerPage(), so each page path starts
        /// with a slash.
        /// </summary>
        public static string SERVER_URL = "https://news-service.example";

        /// <summary>
        /// Does the http request is donne
        /// </summary>
        private bool m_IsDone = false;

        public long statusCode = 0;
        public string response;
        public ServerError serverError;

        private object m_Handle = new object();

        public string method = "POST";
        public bool IsDone
        {
            get
            {
                bool tmp;
                lock (m_Handle)
                {
                    tmp = m_IsDone;
                }
                return tmp;
            }
            set
            {
                lock (m_Handle)
                {
                    m_IsDone = value;
                }
            }
        }

        private System.Action done;
        private System.Action error;

        // Use this for initialization
        public AbstractService(System.Action _done, System.Action _error)
        {
            done = _done;
            error = _error;
        }

        /// <summary>
        /// Override it with your own page
        /// </summary>
        /// <returns>the server page. Eg : /user</returns>
        public abstract string GetServerPage();
        public void Start(GameObject coroutineManager)
        {
            Debug.Log("send stats");
            var json = JSONEncode();
            coroutineManager.GetComponent<MonoBehaviour>().StartCoroutine(sendRequest(json));
        }

        private IEnumerator sendRequest(string json)
        {
            UnityWebRequest request = null;
            // Any page containing "stats" sends the JSON as a body: Put attaches it, then the
            // method field replaces the verb, for example "POST" for StatsService. Other pages
            // become plain GETs and the JSON is not sent.
            if (GetServerPage().Contains("stats"))
            {
                request = UnityWebRequest.Put(SERVER_URL + GetServerPage(), json);
                request.method = method;
            }
            else
            {
                request = UnityWebRequest.Get(SERVER_URL + GetServerPage());
                request.method = "GET";
            }

            request.SetRequestHeader("version", "0.9");
            request.SetRequestHeader("Content-Type", "application/json");
            if (json != null && SydatiaNewsConfig.showDebug)
            {
                Debug.Log(json);
            }
            // Execution resumes here only once the server has answered or the transfer has failed.
            yield return request.Send();


            // Failure, an HTTP error status included, keeps the real response code; success is
            // normalized to 200.
            if (request.isError || request.responseCode < 0 || request.responseCode >= 400)
            {
                if (SydatiaNewsConfig.showDebug)
                    Debug.Log("error : " + request.error);
                statusCode = request.responseCode;
                response = request.downloadHandler.text;
            }
            else
            {
                if (SydatiaNewsConfig.showDebug)
                    Debug.Log(GetServerPage() + " success : " + request.downloadHandler.text);
                statusCode = 200;
                response = request.downloadHandler.text;
            }
            // The body text was already copied into response above, so disposing the request here
            // loses nothing.
            request.Dispose();
            OnFinished();
        }

        /// <summary>
        /// JSON version of the class will call be send
        /// </summary>
        /// <returns>JSON representation.</returns>
        public abstract string JSONEncode();

        /// <summary>
        /// To define what default do after the request is over
        /// </summary>
        private void OnFinished()
        {
            // Example: a reply that was normalized to 200 but whose body contains both "errorCode"
            // and "errorMessage" still takes the error path.
            if (statusCode != 200 || (response.Contains("errorCode") && response.Contains("errorMessage")))
            {
                if (SydatiaNewsConfig.showDebug)
                    Debug.LogError(statusCode + " response with error : " + response);
                if(error == null && SydatiaNewsConfig.showDebug)
                {
                    Debug.LogError("Warning, error action isn't defined");
                }

                // update status request
                if (error != null)
                {
                    try
                    {
                        serverError = JsonUtility.FromJson<ServerError>(response);
                        // An ERROR_CLIENT_OUTDATED reply returns with serverError set but without
                        // invoking the error action.
                        if (serverError.errorMessage.Equals("ERROR_CLIENT_OUTDATED"))
                        {
                            return;
                        }
                    }
                    catch (System.Exception e)
                    {
                        // If parsing or the message check throws, serverError carries the
                        // exception text instead, so the error action still has something to read.
                        serverError = new ServerError();
                        serverError.errorMessage = e.Message;
                    }
                    error.Invoke();
                }
                return;
            }
            done.Invoke();
        }
    }
}
