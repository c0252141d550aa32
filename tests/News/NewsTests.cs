/*
 * Drives the news pop-up against a local news server process. Each test writes the server's JSON
 * and image into a fresh temp folder and starts the server on a free port. It then builds the
 * window's object tree by hand and pumps player-loop frames until the fetch and image download
 * settle. The server prints one line per report it receives; the tests read these lines in order
 * from a blocking queue, and captured console output lets them assert opened links and logged
 * errors. The constructor sets the shared statics each test depends on, and Dispose undoes them.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BrideNix;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests.News
{
    /// <summary>N1 against the stand-in news server started on a free port, and N2.</summary>
    [Collection("Unity")]
    public class NewsTests : IDisposable
    {
        private const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAQAAAADCAIAAAA7ljmRAAAADElEQVR4nGNgIAoAAAAnAAHKRxGqAAAAAElFTkSuQmCC";
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "news-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Filled from the server process's output callback and drained by Next, so the listening
        /// line and then each report arrive in the order the server printed them.
        /// </summary>
        private readonly BlockingCollection<string> m_lines = new BlockingCollection<string>();
        private readonly TextWriter m_out = Console.Out, m_error = Console.Error;
        private readonly StringWriter m_log = new StringWriter();
        private readonly int m_port;
        private Process m_server;

        public NewsTests()
        {
            PlayerLoop.Reset();
            Directory.CreateDirectory(m_dir);
            Host.Persistent();
            SydatiaNewsConfig.firstTimeOnTheScene = true;
            AppConfig.displayPopupAtFirstLaunch = true;
            m_port = Host.FreePort();
            // The window's requests go to this loopback base URL. FailedFetchIsLogged appends a
            // path to it afterwards to get an HTTP error from the same server.
            AbstractService.SERVER_URL = "http://127.0.0.1:" + m_port;
            Console.SetOut(m_log);
            Console.SetError(m_log);
        }

        public void Dispose()
        {
            Console.SetOut(m_out);
            Console.SetError(m_error);
            if (m_server != null)
            {
                m_server.Kill();
                m_server.WaitForExit();
            }
            PlayerLoop.Reset();
            Directory.Delete(m_dir, true);
        }

        /// <summary>
        /// The action is the code carried by the server's second report: 2 after Close, 3 after
        /// ShowMore. The first report, sent when the news is displayed, carries 1.
        /// </summary>
        [Theory]
        [InlineData(false, 2)]
        [InlineData(true, 3)]
        public void FirstEntryShowsNewsAndReportsIt(bool showMore, int action)
        {
            // Single quotes keep the JSON readable in the test; StartServer turns them into double
            // quotes before writing the file.
            StartServer("{'news':[{'id':'n1','appId':'5','title':'Hello','text':'First news'," +
                "'button':'More','link':'https://example.com/more','imageUrl':'http://127.0.0.1:" + m_port + "/n1.png'}]}");
            Button close, more;
            var window = Window(out close, out more);
            Run();
            Assert.Equal("Hello", window.titleText.text);
            Assert.Equal("More", window.buttonText.text);
            Assert.Equal(4, window.image.sprite.texture.width);
            SydatiaNewsConfig.LoadSave();
            Assert.Equal(new[] { "n1" }, SydatiaNewsConfig.newsSaved.alreadyReadNews);
            AssertReport("n1", 1);
            (showMore ? more : close).onClick.Invoke();
            Run();
            Assert.False(window.gameObject.activeSelf);
            AssertReport("n1", action);
            Assert.Equal(showMore, m_log.ToString().Contains("OpenURL: https://example.com/more"));
        }

        /// <summary>
        /// Traced cases: if a is read and shown only once, it is skipped and B shows. If a is read
        /// but may repeat, A shows again. If both are read, nothing shows and the title stays
        /// empty. With no save and the first-launch pop-up turned off, nothing shows either.
        /// </summary>
        [Theory]
        [InlineData("a", true, true, "B")]
        [InlineData("a", false, true, "A")]
        [InlineData("a,b", true, true, null)]
        [InlineData(null, true, false, null)]
        public void ShowsTheFirstNewsNotReadOrAllowedAgain(string read, bool onlyOnce, bool popupAtFirstLaunch, string shown)
        {
            // A save marks the listed ids as read and this run as not the first launch; the null
            // case keeps the first-launch state set by the constructor.
            if (read != null)
            {
                SydatiaNewsConfig.newsSaved = new NewsSave { isFirstLaunch = false, alreadyReadNews = read.Split(',').ToList() };
                SydatiaNewsConfig.Save();
            }
            AppConfig.displayPopupAtFirstLaunch = popupAtFirstLaunch;
            StartServer("{'news':[{'id':'a','title':'A','showOnlyOnce':" + (onlyOnce ? "true" : "false") + "},{'id':'b','title':'B'}]}");
            Button close, more;
            var window = Window(out close, out more);
            Run();
            Assert.Equal(shown != null, window.content.activeSelf);
            // An unset title can be null, so both sides fall back to an empty string for the cases
            // where nothing shows.
            Assert.Equal(shown ?? "", window.titleText.text ?? "");
            Assert.False(SydatiaNewsConfig.newsSaved.isFirstLaunch);
        }

        /// <summary>An outdated client's error is not one to log; an HTTP error status (a wrong page) is a failure.</summary>
        [Theory]
        [InlineData("{'errorCode':3,'errorMessage':'ERROR_UNKNOWN_APP'}", "", true)]
        [InlineData("{'errorCode':1,'errorMessage':'ERROR_CLIENT_OUTDATED'}", "", false)]
        [InlineData("{'news':[{'id':'a','title':'A'}]}", "/gone", true)]
        [InlineData(null, "", true)]
        public void FailedFetchIsLogged(string body, string page, bool logged)
        {
            // With no body no server is started, so the request meets a closed port and fails as a
            // connection error.
            if (body != null)
                StartServer(body);
            // Appended after StartServer, so the base URL still names the right port; the extra
            // path turns the answer into an HTTP error status.
            AbstractService.SERVER_URL += page;
            Button close, more;
            var window = Window(out close, out more);
            Run();
            Assert.False(window.content.activeSelf);
            Assert.Equal(logged, m_log.ToString().Contains("Can't get notification with AppId : 5"));
        }

        [Fact]
        public void AchievementProgressIsRecorded()
        {
            GKAchievementReporter.ReportAchievement(GPGSIds.achievement_survivant, 100f, true);
            IAchievement[] recorded = null;
            Social.LoadAchievements(a => recorded = a);
            // This assertion runs right after LoadAchievements returns, so the test needs the
            // callback to have run during that call.
            Assert.Contains(recorded, a => a.id == GPGSIds.achievement_survivant && a.percentCompleted == 100);
        }

        private void StartServer(string news)
        {
            var file = Path.Combine(m_dir, "news.json");
            File.WriteAllText(file, news.Replace('\'', '"'));
            File.WriteAllBytes(Path.Combine(m_dir, "n1.png"), Convert.FromBase64String(Png));
            m_server = Host.Server("NewsServer.exe", $"{m_port} \"{file}\" \"{m_dir}\"", m_lines.Add);
            // The first printed line must be the listening notice; reading it here also keeps it
            // out of the way of the later AssertReport calls.
            Assert.StartsWith("NewsServer listening", Next());
        }

        private string Next()
        {
            string line;
            // Waits at most 10 s and gives an empty line on timeout, so the caller's Contains
            // checks fail rather than hang.
            return m_lines.TryTake(out line, 10000) ? line : "";
        }

        private void AssertReport(string newsId, int action)
        {
            // Matches the raw JSON text of the next report line. A ShowMore report, for example,
            // must contain "newsId":"n1" and "action":3.
            var line = Next();
            Assert.Contains("\"newsId\":\"" + newsId + "\"", line);
            Assert.Contains("\"action\":" + action, line);
        }

        private static void Run()
        {
            // Runs at least one frame, then keeps going while the player loop is busy, stopping
            // silently after 10 s; the test's asserts catch an unfinished run.
            var watch = Stopwatch.StartNew();
            do
                PlayerLoop.Frame();
            while (PlayerLoop.Busy && watch.ElapsedMilliseconds < 10000);
        }

        /// <summary>The news window as the menu scene holds it.</summary>
        private static SydatiaNewsWindow Window(out Button close, out Button more)
        {
            var root = new GameObject("SydatiaNews");
            root.AddComponent<Animator>();
            var window = root.AddComponent<SydatiaNewsWindow>();
            window.blur = Child(root, "Blur");
            window.content = Child(root, "Content");
            window.titleText = Child(window.content, "Title").AddComponent<Text>();
            window.contentText = Child(window.content, "Text").AddComponent<Text>();
            window.imageContent = Child(window.content, "ImageContent");
            window.image = Child(window.imageContent, "Image").AddComponent<Image>();
            window.largeImage = Child(window.content, "LargeImage").AddComponent<Image>();
            close = Child(window.content, "Close").AddComponent<Button>();
            close.onClick.AddListener(window.Close);
            more = Child(window.content, "ShowMore").AddComponent<Button>();
            more.onClick.AddListener(window.ShowMore);
            window.buttonText = Child(more.gameObject, "Label").AddComponent<Text>();
            return window;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }
    }
}
