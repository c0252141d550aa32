// Stand-in for the news/stats service: GET /api/news lists the news of a JSON file, /api/stats prints each report,
// other paths serve the files of an images folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace NewsServer
{
    public static class Program
    {
        private static readonly string[] s_filters = { "appId", "lang", "platform" };

        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: NewsServer <port> <news.json> [<images folder>]");
                Environment.Exit(2);
            }
            var url = "http://127.0.0.1:" + int.Parse(args[0]) + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            Console.WriteLine("NewsServer listening on " + url);
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Answer(context, args[1], args.Length > 2 ? args[2] : null);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.Message);
                    context.Response.Abort();
                }
            }
        }

        private static void Answer(HttpListenerContext context, string newsFile, string imagesFolder)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath;
            byte[] body;
            var type = "application/json";
            if (path == "/api/news")
            {
                body = Encoding.UTF8.GetBytes(News(File.ReadAllText(newsFile), request));
            }
            else if (path == "/api/stats")
            {
                string report;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    report = reader.ReadToEnd();
                }
                Console.WriteLine("stats " + report.Replace("\r", "").Replace("\n", ""));
                body = Encoding.UTF8.GetBytes("{}");
            }
            else
            {
                var file = imagesFolder == null ? null : Path.Combine(imagesFolder, Path.GetFileName(Uri.UnescapeDataString(path)));
                if (file == null || !File.Exists(file))
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    return;
                }
                body = File.ReadAllBytes(file);
                type = "image/" + Path.GetExtension(file).TrimStart('.').ToLowerInvariant();
            }
            context.Response.ContentType = type;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>
        /// The file as it is, less the entries of its "news" list whose appId, lang or platform differ from the query's.
        /// </summary>
        private static string News(string json, HttpListenerRequest request)
        {
            var serializer = new JavaScriptSerializer();
            var root = serializer.DeserializeObject(json) as Dictionary<string, object>;
            object list;
            if (root == null || !root.TryGetValue("news", out list) || !(list is object[]))
                return json;
            root["news"] = ((object[])list).Where(n => Matches(n as Dictionary<string, object>, request)).ToArray();
            return serializer.Serialize(root);
        }

        private static bool Matches(Dictionary<string, object> news, HttpListenerRequest request)
        {
            object value;
            return news == null || s_filters.All(f => !news.TryGetValue(f, out value) || Convert.ToString(value) == request.QueryString[f]);
        }
    }
}
