// Part of the stand-in for the Unity engine: the player loop that the host drives (scenes, prefabs, frames, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine.StandIn
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        internal static readonly List<Object> s_toDestroy = new List<Object>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> s_builders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        internal static int s_assetDepth, s_loadDepth;
        internal static string s_pendingScene, s_activeScene = "";

        /// <summary>Raised by <see cref="Reset"/> so that other parts of the stand-in clear their state.</summary>
        internal static event Action Resetting;

        public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }
        public static void RegisterPrefab(string resourcePath, Func<GameObject> build) { s_builders[resourcePath] = build; s_prefabs.Remove(resourcePath); }

        /// <summary>Every live object, roots in order, each followed by its children.</summary>
        internal static IEnumerable<GameObject> AllObjects()
        {
            return s_roots.ToArray().SelectMany(r => r.transform.Descendants()).Select(t => t.gameObject).Where(g => !g.m_destroyed);
        }

        public static bool Busy
        {
            get
            {
                return HttpCall.inFlight || s_pendingScene != null || s_coroutines.Any(c => !c.m_done && c.m_owner
                    && c.m_owner.gameObject.activeInHierarchy && (c.m_wait is WaitForSeconds || c.m_wait is CustomYieldInstruction || c.m_wait is AsyncOperation));
            }
        }

        public static void Frame()
        {
            if (s_pendingScene != null) LoadScene();
            foreach (var b in Behaviours().Where(b => !b.m_started))
            {
                if (!b.m_onEnabled || b.m_destroyed) continue;
                b.m_started = true;
                if (Send(b, "Start") is IEnumerator routine) Start((MonoBehaviour)b, routine, null);
            }
            SendAll("Update");
            RunCoroutines(false);
            SendAll("LateUpdate");
            RunCoroutines(true);
            while (s_toDestroy.Count > 0)
            {
                var list = s_toDestroy.ToArray();
                s_toDestroy.Clear();
                foreach (var o in list) Object.DestroyImmediate(o);
            }
            Time.frameCount++;
            // Time.time is the frame count times the fixed deltaTime, so it tracks frames run
            // rather than the clock, unlike Unity.
            Time.time = Time.frameCount * Time.deltaTime;
        }

        public static void Reset()
        {
            foreach (var go in s_roots.ToArray()) go.DestroyNow();
            s_roots.Clear(); s_toDestroy.Clear(); s_coroutines.Clear(); s_scenes.Clear(); s_builders.Clear(); s_prefabs.Clear();
            s_assetDepth = s_loadDepth = 0;
            s_pendingScene = null; s_activeScene = "";
            Time.frameCount = 0; Time.time = 0;
            Random.InitState(0);
            Resetting?.Invoke();
        }

        static List<Behaviour> Behaviours() { return AllObjects().SelectMany(g => g.m_components.OfType<Behaviour>()).ToList(); }
        static void SendAll(string message) { foreach (var b in Behaviours()) if (b.m_started && b.m_onEnabled && !b.m_destroyed) Send(b, message); }

        static void LoadScene()
        {
            string name = s_pendingScene;
            s_pendingScene = null;
            Action build;
            if (!s_scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var go in s_roots.ToArray()) if (!go.m_dontDestroy) go.DestroyNow();
            s_activeScene = name;
            Load(build);
        }

        /// <summary>Builds objects as a scene file would: Awake and OnEnable once all are built.</summary>
        static void Load(Action build)
        {
            s_loadDepth++;
            try { build(); }
            finally { s_loadDepth--; }
            if (s_loadDepth == 0) foreach (var go in AllObjects().ToList()) go.Activate();
        }

        internal static GameObject Prefab(string path)
        {
            GameObject prefab;
            if (s_prefabs.TryGetValue(path, out prefab) && prefab) return prefab;
            Func<GameObject> build;
            if (!s_builders.TryGetValue(path, out build)) return null;
            s_assetDepth++;
            try { prefab = build(); }
            finally { s_assetDepth--; }
            prefab.m_builder = build;
            prefab.name = path.Substring(path.LastIndexOf('/') + 1);
            return s_prefabs[path] = prefab;
        }

        internal static GameObject Copy(GameObject original)
        {
            GameObject copy = null;
            Load(() =>
            {
                // A prefab with a builder is copied by running the builder again, so changes made
                // to the loaded prefab object do not carry into the copy, whereas Unity copies the
                // prefab's current serialized state.
                if (original.m_builder != null) { copy = original.m_builder(); copy.m_builder = original.m_builder; }
                else
                {
                    var map = new Dictionary<Object, Object>();
                    copy = Clone(original, map);
                    foreach (var pair in map) if (!(pair.Key is GameObject || pair.Key is Transform)) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
                }
                copy.name = original.name + "(Clone)";
            });
            return copy;
        }

        static GameObject Clone(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name) { m_active = src.m_active };
            if (src.transform is RectTransform) dst.AddComponent(typeof(RectTransform));
            dst.transform.CopyFrom(src.transform);
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (var c in src.m_components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_gameObject = dst;
                if (n is Behaviour b) b.m_enabled = ((Behaviour)c).m_enabled;
                dst.m_components.Add(n);
                map[c] = n;
            }
            foreach (var child in src.transform.m_children.ToArray()) Clone(child.gameObject, map).transform.SetParent(dst.transform, false);
            return dst;
        }

        /// <summary>Copies what Unity serializes: public or [SerializeField] fields, references into the copy remapped.</summary>
        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    object v;
                    if (CopyValue(f.GetValue(src), map, depth, out v)) f.SetValue(dst, v);
                }
        }

        static bool CopyValue(object v, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = v;
            if (v == null || v is string || v.GetType().IsValueType) return true;
            if (v is Object o) { Object m; if (map.TryGetValue(o, out m)) copy = m; return true; }
            if (depth > 10 || v is Delegate || !v.GetType().IsSerializable) return false;
            if (v is Array a)
            {
                var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e; CopyValue(a.GetValue(i), map, depth + 1, out e); n.SetValue(e, i); }
                copy = n;
                return true;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) { object e; CopyValue(item, map, depth + 1, out e); n.Add(e); }
                copy = n;
                return true;
            }
            copy = v.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(v.GetType(), true) : FormatterServices.GetUninitializedObject(v.GetType());
            CopyFields(v, copy, v.GetType(), map, depth + 1);
            return true;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (s_methods.TryGetValue(key, out m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return s_methods[key] = m;
        }

        /// <summary>Calls a message method if the behaviour has one; as Unity, an exception is logged and the frame goes on.</summary>
        internal static object Send(Behaviour b, string message)
        {
            var m = Method(b.GetType(), message);
            if (m == null) return null;
            try { return m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_owner = owner, m_method = method };
            c.m_stack.Push(routine);
            s_coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(Behaviour owner, string method)
        {
            foreach (var c in s_coroutines) if (c.m_owner == (object)owner && (method == null || c.m_method == method)) c.m_done = true;
        }

        static void Step(Coroutine c)
        {
            c.m_frame = Time.frameCount;
            while (!c.m_done && c.m_stack.Count > 0)
            {
                var top = c.m_stack.Peek();
                try
                {
                    if (!top.MoveNext()) { c.m_stack.Pop(); continue; }
                }
                catch (Exception e) { Debug.LogException(e); break; }
                object y = top.Current;
                if (y is IEnumerator inner && !(y is CustomYieldInstruction)) { c.m_stack.Push(inner); continue; }
                c.m_wait = y;
                if (y is WaitForSeconds w) c.m_until = Time.time + w.m_Seconds;
                return;
            }
            c.m_done = true;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.m_wait)
            {
                // A wait ends by the frame-based time, so WaitForSeconds(1) resumes after about 60
                // frames, however fast or slow the host calls Frame.
                case WaitForSeconds _: return Time.time >= c.m_until - 1e-4f;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in s_coroutines.ToArray())
            {
                if (c.m_done || (c.m_wait is WaitForEndOfFrame) != endOfFrame || (!endOfFrame && c.m_frame == Time.frameCount)) continue;
                if (!c.m_owner || !c.m_owner.gameObject.activeInHierarchy) { c.m_done = true; continue; }
                if (Ready(c)) Step(c);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }
    }
}
