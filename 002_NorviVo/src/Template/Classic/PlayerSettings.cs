/*
 * Keeps a string-to-object settings store that survives scene loads, with a single instance. Add
 * inserts a new key or overwrites an existing one. Get returns null for a missing key, which looks
 * the same as a stored null, so use Contains to tell the two apart.
 */
using UnityEngine;
using System.Collections.Generic;

using Helper.UI;

namespace NorviVo.Template.Classic
{
    public class PlayerSettings : MonoBehaviour
    {
		private static PlayerSettings m_instance;
		
		//	SETTINGS
		private Dictionary<string, object> m_values;
		
		public static PlayerSettings instance
		{
			get
			{
				// Unlike Language, this does not search the scene; it creates a new object
				// whenever no instance is registered.
				if (m_instance == null)
				{
					var obj = new GameObject("Player Settings");
					m_instance = obj.AddComponent<PlayerSettings>();
				}
				
				return m_instance;
			}
		}
		
		private void Awake()
		{
			// Later copies destroy themselves before their dictionary is created, so only the
			// first instance ever holds values.
			if (m_instance == null)
			{
				m_instance = this;
				DontDestroyOnLoad(gameObject);
			}
			else
			{
				DestroyImmediate(gameObject);
				return;
			}

			m_values = new Dictionary<string, object>();
		}
		
		public void Add(string key, object value)
		{
			if (!m_values.ContainsKey(key))
				m_values.Add(key, value);
			else
				m_values[key] = value;
		}
		
		public object Get(string key)
		{
			if (m_values.ContainsKey(key))
				return m_values[key];
			
			return null;
		}
		
		public bool Contains(string key)
		{
			return m_values.ContainsKey(key);
		}
    }
}
