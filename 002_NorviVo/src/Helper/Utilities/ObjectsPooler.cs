using System.Collections.Generic;
using UnityEngine;

namespace Helper.Utilities
{
    /// <summary>
    /// Reuses copies of the prefabs found at the root of the Resources folder, by name.
    /// </summary>
    public class ObjectsPooler : MonoBehaviour
    {
        private static ObjectsPooler s_instance;

        private Dictionary<string, Stack<GameObject>> m_pools = new Dictionary<string, Stack<GameObject>>();
        private Dictionary<GameObject, string> m_names = new Dictionary<GameObject, string>();

        /// <summary>
        /// One pooler per scene, created on first use.
        /// </summary>
        public static ObjectsPooler instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new GameObject("Objects Pooler").AddComponent<ObjectsPooler>();
                }

                return s_instance;
            }
        }

        /// <summary>
        /// Gives back a pooled copy of the prefab, active, or a new one.
        /// </summary>
        public GameObject Instantiate(string name)
        {
            Stack<GameObject> pool;
            if (m_pools.TryGetValue(name, out pool) && pool.Count > 0)
            {
                GameObject obj = pool.Pop();
                obj.SetActive(true);
                return obj;
            }

            GameObject copy = Instantiate(Resources.Load<GameObject>(name));
            m_names.Add(copy, name);
            return copy;
        }

        /// <summary>
        /// Deactivates the object and keeps it for the next Instantiate of its prefab.
        /// </summary>
        public void Destroy(GameObject obj)
        {
            string name = m_names[obj];
            obj.SetActive(false);
            obj.transform.SetParent(transform);
            if (!m_pools.ContainsKey(name))
            {
                m_pools.Add(name, new Stack<GameObject>());
            }
            m_pools[name].Push(obj);
        }
    }
}
