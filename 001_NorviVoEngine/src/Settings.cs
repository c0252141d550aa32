/*
 * Keeps one EngineSettings component alive across scene loads. When it awakes, it fills its field
 * dictionary from the binary TextAsset at Resources path NorviVo/Settings, and Story reads the
 * "Serialization Mode" entry. EngineSettingsContainer is the serializable shape of that data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Helper.Utilities;

namespace NorviVo.Engine
{
    /// <summary>
    /// Holds the editor's settings.
    /// </summary>
    public class EngineSettings : MonoBehaviour
    {
        public static EngineSettings m_instance;
        
        Dictionary<string, object> m_fields;


        /// <summary>
        /// Static accessor we use to retrieve Settings's unique instance.
        /// </summary>
        public static EngineSettings instance
		{
			get
			{
                if (m_instance == null)
                {
                    m_instance = FindObjectOfType<EngineSettings>();
                    if (m_instance == null)
                    {
                        // AddComponent runs Awake at once, so a newly created instance already has
                        // its fields loaded when it is returned.
                        m_instance = new GameObject("Engine Settings").AddComponent<EngineSettings>();
                    }
                }

                return m_instance;
			}
		}


        public Dictionary<string, object> fields { get { return m_fields; } }


        void Awake()
        {
            if (m_instance == null || m_instance == this)
            {
                m_instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                // A duplicate destroys itself before loading, so only the kept instance reads the
                // settings file.
                DestroyImmediate(gameObject);
                return;
            }
            
            EngineSettingsContainer data;
            // The asset must exist as a TextAsset, or reading its bytes fails before any field is
            // set.
            DataManager.LoadBinaryData((Resources.Load("NorviVo/Settings") as TextAsset).bytes, out data);
            m_fields = data.fields;
        }
    }

    [Serializable]
    public class EngineSettingsContainer
    {
        Dictionary<string, object> m_fields;


        public Dictionary<string, object> fields { get { return m_fields; } }


        public EngineSettingsContainer()
        {
            m_fields = new Dictionary<string, object>();
        }
    }
}
