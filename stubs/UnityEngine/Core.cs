// Part of the stand-in for the Unity engine: Debug, Time, Random, Animator, AnimationCurve, Application, Screen, Camera, attributes.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
    }

    public static class Time
    {
        /// <summary>
        /// deltaTime is a fixed sixtieth of a second here, so every frame counts as the same
        /// length, whereas Unity measures the real time since the last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>Unity's generator: xorshift128, seeded as Unity seeds it.</summary>
    public static class Random
    {
        [Serializable]
        public struct State
        {
            [SerializeField] internal uint s0, s1, s2, s3;
        }

        static State s_state;
        /// <summary>
        /// Seeding with 0 at start gives the same sequence on every run, whereas Unity starts its
        /// generator from a seed that differs between launches.
        /// </summary>
        static Random() { InitState(0); }

        public static State state { get { return s_state; } set { s_state = value; } }

        public static void InitState(int seed)
        {
            s_state.s0 = (uint)seed;
            s_state.s1 = s_state.s0 * 1812433253u + 1;
            s_state.s2 = s_state.s1 * 1812433253u + 1;
            s_state.s3 = s_state.s2 * 1812433253u + 1;
        }

        static uint Next()
        {
            uint t = s_state.s0 ^ (s_state.s0 << 11);
            s_state.s0 = s_state.s1; s_state.s1 = s_state.s2; s_state.s2 = s_state.s3;
            s_state.s3 = s_state.s3 ^ (s_state.s3 >> 19) ^ t ^ (t >> 8);
            return s_state.s3;
        }

        public static int Range(int min, int max)
        {
            if (min == max) return min;
            long lo = Math.Min(min, max), span = Math.Abs((long)max - min);
            long r = lo + Next() % span;
            return min < max ? (int)r : (int)(r + 1);
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>FNV-1a 32-bit over the UTF-8 bytes of the name.</summary>
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name)) { h ^= b; h *= 16777619; }
            return (int)h;
        }

        /// <summary>
        /// SetTrigger does nothing in this stub, while Unity sets the named trigger parameter on
        /// the animator.
        /// </summary>
        public void SetTrigger(string name) { }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float t = timeEnd == timeStart ? 0 : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, t), new Keyframe(timeEnd, valueEnd, t, 0));
        }

        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                if (time > b.time) continue;
                float dt = b.time - a.time, t = dt == 0 ? 0 : (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent
                    + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
            }
            return keys[keys.Length - 1].value;
        }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, LinuxPlayer = 13 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
        French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
        Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian,
        Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The language of the current UI culture (the C locale counts as English).</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                if (c.TwoLetterISOLanguageName == "zh")
                    return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                if (c.Equals(CultureInfo.InvariantCulture)) return SystemLanguage.English;
                string name = (c.IsNeutralCulture ? c : c.Parent).EnglishName;
                SystemLanguage lang;
                return Enum.TryParse(name, out lang) ? lang : SystemLanguage.Unknown;
            }
        }

        /// <summary>
        /// These are fixed values: the stub always reports a Linux player and never the editor,
        /// whatever machine runs it.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// This only prints the address to standard output, where Unity opens it with the system's
        /// browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen sizes are fixed here, whereas Unity reports the real display.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static float dpi { get { return 420; } }
    }

    public class ScriptableObject : Object { }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// This returns the first active Camera found, whatever its tag and even if it is disabled,
        /// while Unity's main is the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return (Camera)Object.FindObjectOfType(typeof(Camera)); } }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    public sealed class SpaceAttribute : PropertyAttribute { }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; }
    }
}
