// Part of the stand-in for the Unity engine: GameObject and its components, with Unity's lifecycle messages.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active = true, m_dontDestroy, m_asset, m_dying;
        internal Func<GameObject> m_builder;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_asset = PlayerLoop.s_assetDepth > 0;
            var t = new Transform();
            t.m_gameObject = this;
            m_components.Add(t);
            if (!m_asset) PlayerLoop.s_roots.Add(this);
            foreach (var type in components) AddComponent(type);
        }

        public Transform transform { get { return (Transform)m_components[0]; } }
        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy { get { return !m_asset && !m_destroyed && ActiveChain; } }
        internal bool ActiveChain { get { return m_active && (transform.parent == null || transform.parent.gameObject.ActiveChain); } }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            var all = transform.Descendants().Select(t => t.gameObject).Where(g => g.activeInHierarchy != value).ToList();
            if (!value) foreach (var go in all) go.Deactivate();
            m_active = value;
            if (value) foreach (var go in all) go.Activate();
        }

        internal void Activate()
        {
            if (!activeInHierarchy) return;
            foreach (var b in m_components.OfType<Behaviour>().ToArray()) b.Wake();
        }
        internal void Deactivate()
        {
            foreach (var b in m_components.OfType<Behaviour>().ToArray()) { b.Sleep(); PlayerLoop.StopCoroutines(b, null); }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            if (type == typeof(RectTransform) && !(transform is RectTransform))
            {
                var rt = new RectTransform();
                rt.TakeOver(transform);
                m_components[0] = rt;
                return rt;
            }
            if (type == typeof(Transform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (c is Behaviour b && activeInHierarchy && PlayerLoop.s_loadDepth == 0) b.Wake();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return m_components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_destroyed); }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return m_components.Where(c => type.IsInstanceOfType(c) && !c.m_destroyed).ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return transform.Descendants().Where(t => includeInactive || t.gameObject.ActiveChain)
                .SelectMany(t => t.gameObject.GetComponents(type)).ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.ActiveChain ? t.gameObject.GetComponent(typeof(T)) : null;
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        /// <summary>
        /// This matches the whole name only, while Unity's Find also reads a name containing '/' as
        /// a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return PlayerLoop.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal void RemoveComponent(Component c)
        {
            // Removing the Transform destroys the whole object in this stub, whereas Unity refuses
            // to destroy a Transform and logs an error.
            if (c is Transform) { DestroyNow(); return; }
            if (c is Behaviour b) { if (activeInHierarchy) b.Sleep(); b.Dispose(); }
            c.m_destroyed = true;
            m_components.Remove(c);
        }

        internal void DestroyNow()
        {
            if (m_destroyed || m_dying) return;
            var all = transform.Descendants().Select(t => t.gameObject).ToList();
            foreach (var go in all) go.m_dying = true;
            foreach (var go in all) if (go.activeInHierarchy) go.Deactivate();
            foreach (var go in all) foreach (var b in go.m_components.OfType<Behaviour>().ToArray()) b.Dispose();
            if (transform.parent != null) transform.parent.m_children.Remove(transform); else PlayerLoop.s_roots.Remove(this);
            foreach (var go in all)
            {
                go.m_destroyed = true;
                foreach (var c in go.m_components) c.m_destroyed = true;
            }
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        internal bool m_awoken, m_onEnabled, m_started, m_disposed;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (!m_awoken || m_destroyed || !gameObject.activeInHierarchy) return;
                if (value) Wake(); else Sleep();
            }
        }

        internal void Wake()
        {
            if (m_disposed || PlayerLoop.s_loadDepth > 0) return;
            if (!m_awoken) { m_awoken = true; PlayerLoop.Send(this, "Awake"); }
            if (m_enabled && !m_onEnabled && !m_destroyed && gameObject.activeInHierarchy)
            {
                m_onEnabled = true;
                PlayerLoop.Send(this, "OnEnable");
            }
        }
        internal void Sleep()
        {
            if (m_onEnabled) { m_onEnabled = false; PlayerLoop.Send(this, "OnDisable"); }
        }
        internal void Dispose()
        {
            if (m_disposed) return;
            m_disposed = true;
            PlayerLoop.StopCoroutines(this, null);
            if (m_awoken) PlayerLoop.Send(this, "OnDestroy");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) { return PlayerLoop.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = PlayerLoop.Method(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return PlayerLoop.Start(this, (System.Collections.IEnumerator)m.Invoke(this, null), methodName);
        }
        public void StopCoroutine(string methodName) { PlayerLoop.StopCoroutines(this, methodName); }
    }
}
