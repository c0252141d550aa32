/*
 * Keeps one Language object across scene loads. It holds the language names from the "Languages"
 * engine setting and the index of the current one. Awake selects the language whose name matches
 * the device's system language. Every successful change goes to MultilangText and then to OnChange
 * subscribers.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

using Helper.UI;

namespace NorviVo.Template.Classic
{
    public class Language : MonoBehaviour
    {
		private static Language m_instance;

		//	LANGUAGE
		private string[] m_languages;
        /// <summary>
        /// Stays -1 until a language is set. If the system language name is not in the list, Awake
        /// leaves it at -1.
        /// </summary>
        private int m_current = -1;
		public int index { get { return m_current; } }
		public string lang { get { return m_languages[m_current];}}
		public int count { get {return m_languages.Length;}}

		public event Action<int> OnChange;
		
		public static Language instance
		{
			// Lazily returns the existing instance. It searches the scene first and creates a new
			// "Language" object only if none is found.
			get
			{
				if (m_instance == null)
				{
					m_instance = FindObjectOfType<Language>();

					if (m_instance == null)
					{
						var obj = new GameObject("Language");
						m_instance = obj.AddComponent<Language>();
					}
				}

				return m_instance;
			}
		}
		
		private void Awake()
		{
			// The first instance claims the singleton. Any later copy destroys its GameObject and
			// stops before reading the settings.
			if (m_instance == null || m_instance == this)
				m_instance = this;
			else
			{
				DestroyImmediate(gameObject);
				return;
			}

			DontDestroyOnLoad(gameObject);

			// The "Languages" setting must be a List<string>; the cast fails on any other type.
			m_languages = ((List<string>)Engine.EngineSettings.instance.fields["Languages"]).ToArray();

			switch (Application.systemLanguage)
			{
				// Both Chinese variants map to the single name "Chinese".
				case SystemLanguage.ChineseSimplified:
				{
					SetLanguage("Chinese");
					break;
				}

				case SystemLanguage.ChineseTraditional:
				{
					SetLanguage("Chinese");
					break;
				}

				default:
				{
					// Uses the enum name as it stands. For example, SystemLanguage.French becomes
					// "French", which must match a list entry exactly.
					SetLanguage(Application.systemLanguage.ToString());
					break;
				}
			}
		}
		
		public void SetLanguage(int index)
		{
			// Selecting the current index again does nothing and raises no event.
			if (m_current == index)
				return;
			
			m_current = index;
			MultilangText.ChangeLanguage(m_languages[m_current]);

			if (OnChange != null)
				OnChange.Invoke(m_current);
		}

		public void SetLanguage(string language)
		{
			// Linear search by exact name; only the first match is used. An unknown name leaves
			// the current language unchanged.
			for (int i=0; i < m_languages.Length; i++)
			{
				if (m_languages[i] == language)
				{
					SetLanguage (i);
					break;
				}
			}
		}

		public string GetLanguageNameAt(int index)
		{
			// Out-of-range indexes return an empty string instead of throwing.
			if (index < 0 || index >= m_languages.Length)
				return string.Empty;
			
			return m_languages[index];
		} 
    }
}
