// Part of the stand-in for the Unity engine: Object, the base of every engine object.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        string m_name = "";
        internal bool m_destroyed;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && m_destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null)) return !Alive(b);
            if (ReferenceEquals(b, null)) return !Alive(a);
            return false;
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }

        public static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            // Any Object other than a GameObject fails this cast, while Unity also copies a
            // component, together with its whole GameObject, or a ScriptableObject.
            return PlayerLoop.Copy((GameObject)original);
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static void Destroy(Object obj) { if (obj != null) PlayerLoop.s_toDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.m_destroyed = true;
        }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : class { return (T)(object)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : class { return Find(typeof(T)).Cast<T>().ToArray(); }
        public static Object FindObjectOfType(Type type) { return Find(type).FirstOrDefault(); }
        static IEnumerable<Object> Find(Type type)
        {
            foreach (var go in PlayerLoop.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.m_components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.m_destroyed) yield return c;
            }
        }
    }
}
