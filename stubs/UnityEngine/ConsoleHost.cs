// Part of the stand-in for the Unity engine: the console host, its renderer (screen as text) and its input (typed commands).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    public static class ConsoleHost
    {
        /// <summary>Frames the screen must stay the same, with nothing pending, before input is awaited (10 s).</summary>
        const int Quiet = 600;
        /// <summary>Frames a screen must stay the same before it is printed, so that animations print once.</summary>
        const int Steady = 15;
        const int MaxFrames = 60 * 60 * 10;

        static readonly List<string> s_heard = new List<string>();
        static string s_shown;
        static bool s_quit;
        static InputField s_focused;
        static TextWriter s_output;

        static ConsoleHost() { PlayerLoop.Resetting += () => { s_heard.Clear(); s_shown = null; s_quit = false; s_focused = null; }; }

        internal static void Heard(string kind, string name) { s_heard.Add("[" + kind + ": " + name + "]"); }

        /// <summary>Runs frames and commands until `quit` or the end of the input.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            s_output = output;
            s_quit = false;
            try
            {
                while (!s_quit)
                {
                    Settle();
                    output.Write("> ");
                    output.Flush();
                    string line = input.ReadLine();
                    if (line == null) { output.WriteLine(); break; }
                    if (input != Console.In || Console.IsInputRedirected) output.WriteLine(line);
                    try { Command(line); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
            finally
            {
                output.Flush();
                s_output = null;
            }
        }

        /// <summary>The screen: visible texts and images in hierarchy order, sounds started, then the numbered controls.</summary>
        public static string Screen() { return Render(true); }

        /// <summary>Runs frames until nothing is pending and the screen has not changed for <see cref="Quiet"/> frames
        /// (or for a simulated minute while something still waits, such as a poll).</summary>
        public static void Settle()
        {
            string last = Render(false);
            int quiet = 0;
            for (int frame = 0; frame < MaxFrames && !s_quit; frame++)
            {
                if (quiet >= Quiet && (!PlayerLoop.Busy || quiet >= 6 * Quiet)) break;
                if (HttpCall.inFlight) Thread.Sleep(15);
                PlayerLoop.Frame();
                string now = Render(false);
                if (now != last) { last = now; quiet = 0; }
                else quiet++;
                if (quiet == Steady) Print(now);
            }
            Print(last);
        }

        /// <summary>`N` clicks control N, `N text` types into input N and ends the edit, `N k` picks option k (from 1) of
        /// dropdown N, `quit`; an empty line only lets time run on.</summary>
        public static void Command(string line)
        {
            line = (line ?? "quit").Trim();
            if (s_output == null) s_heard.Clear();
            if (line.Length == 0) return;
            if (line == "quit") { s_quit = true; return; }
            int space = line.IndexOf(' '), n;
            string rest = space < 0 ? null : line.Substring(space + 1);
            var controls = Controls();
            if (!int.TryParse(space < 0 ? line : line.Substring(0, space), out n) || n < 1 || n > controls.Count)
            {
                Say("? type N to click control N, N text to type into an input, N k to pick option k, or quit");
                return;
            }
            var control = controls[n - 1];
            if (s_focused != null && s_focused != control) EndEdit();
            if (control is InputField field)
            {
                s_focused = field;
                if (rest == null) return;
                field.text = rest;
                EndEdit();
            }
            else if (control is Dropdown dropdown)
            {
                int k;
                if (rest != null && int.TryParse(rest, out k) && k >= 1 && k <= dropdown.options.Count) dropdown.value = k - 1;
                else Say("? type " + n + " k, k from 1 to " + dropdown.options.Count);
            }
            else if (rest != null) Say("? control " + n + " is a button: type " + n);
            else ((Button)control).onClick.Invoke();
        }

        static void EndEdit()
        {
            var field = s_focused;
            s_focused = null;
            if (field) field.onEndEdit.Invoke(field.text);
        }

        static void Say(string text)
        {
            if (s_output != null) s_output.WriteLine(text);
        }

        static void Print(string now)
        {
            if (s_output == null || (now == s_shown && s_heard.Count == 0)) return;
            s_output.WriteLine("--- screen ---");
            s_output.Write(Screen());
            s_output.Flush();
            s_shown = now;
            s_heard.Clear();
        }

        static string Render(bool heard)
        {
            var text = new StringBuilder();
            var controls = Controls();
            var inside = new HashSet<GameObject>(controls.SelectMany(c => c.transform.Descendants()).Select(t => t.gameObject));
            foreach (var go in PlayerLoop.AllObjects())
            {
                if (!go.activeInHierarchy || inside.Contains(go) || Alpha(go.transform) <= 0f || !OnScreen(go.transform)) continue;
                foreach (var graphic in go.GetComponents<Graphic>())
                {
                    if (!graphic.enabled || graphic.color.a <= 0f) continue;
                    var label = graphic as Text;
                    var image = graphic as Image;
                    if (label != null && !string.IsNullOrEmpty(label.text)) text.AppendLine(label.text);
                    else if (image != null && image.sprite != null) text.AppendLine("[image: " + image.sprite.name + "]");
                }
            }
            if (heard) foreach (var line in s_heard) text.AppendLine(line);
            for (int i = 0; i < controls.Count; i++) text.AppendLine("[" + (i + 1) + "] " + Label(controls[i]));
            return text.ToString();
        }

        /// <summary>Active, interactable and visible buttons, input fields and dropdowns, in hierarchy order.</summary>
        static List<Selectable> Controls()
        {
            return PlayerLoop.AllObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.GetComponents<Selectable>())
                .Where(s => (s is Button || s is InputField || s is Dropdown) && s.enabled && s.IsInteractable() && Alpha(s.transform) > 0f && OnScreen(s.transform))
                .ToList();
        }

        static string Label(Selectable control)
        {
            if (control is InputField field)
            {
                var placeholder = field.placeholder as Text;
                return "input: " + (field.text.Length > 0 || placeholder == null ? field.text : "(" + placeholder.text + ")");
            }
            if (control is Dropdown dropdown)
            {
                var options = dropdown.options.Select((o, i) => (i + 1) + ") " + o.text + (i == dropdown.value ? " *" : ""));
                return "choose: " + string.Join(", ", options);
            }
            var texts = control.GetComponentsInChildren<Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)).Select(t => t.text.Replace('\n', ' '));
            string label = string.Join(" / ", texts);
            if (label.Length > 0) return label;
            var sprite = control.GetComponentsInChildren<Image>().Select(i => i.sprite).FirstOrDefault(s => s != null);
            return sprite != null ? "[image: " + sprite.name + "]" : control.name;
        }

        /// <summary>Whether a UI rect overlaps the screen: what lies outside it is not seen.</summary>
        static bool OnScreen(Transform t)
        {
            var rt = t as RectTransform;
            if (rt == null) return true;
            Rect r = rt.rect;
            Vector3 at = rt.position, scale = rt.lossyScale;
            float x0 = at.x + r.x * scale.x, x1 = x0 + r.width * scale.x, y0 = at.y + r.y * scale.y, y1 = y0 + r.height * scale.y;
            return Math.Max(x0, x1) > 0f && Math.Min(x0, x1) < UnityEngine.Screen.width && Math.Max(y0, y1) > 0f && Math.Min(y0, y1) < UnityEngine.Screen.height;
        }

        /// <summary>The alpha the CanvasGroups above give an object.</summary>
        static float Alpha(Transform t)
        {
            float alpha = 1f;
            for (; t != null; t = t.parent)
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled) continue;
                    alpha *= group.alpha;
                    if (group.ignoreParentGroups) return alpha;
                }
            return alpha;
        }
    }
}
