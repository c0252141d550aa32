/*
 * Keeps a single debugging component that records the stories it is given, each at most once. The
 * instance property finds an existing component or creates a GameObject named Debug, and Awake
 * destroys any extra copy; unlike EngineSettings it is not kept across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NorviVo.Engine
{
    /// <summary>
    /// Utility class for debugging purpose.
    /// </summary>
    public class NorviVoDebug : MonoBehaviour
    {
        static NorviVoDebug m_instance;
        
        List<IStory> m_stories;
        
        /// <summary>
        /// Static accessor we use to retrieve Debugger's unique instance.
        /// </summary>
        public static NorviVoDebug instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = FindObjectOfType<NorviVoDebug>();
                    if (m_instance == null)
                    {
                        m_instance = new GameObject("Debug").AddComponent<NorviVoDebug>();
                    }
                }

                return m_instance;
            }
        }

        public List<IStory> stories { get { return m_stories; } }


        void Awake()
        {
            if (m_instance == null || m_instance == this)
            {
                m_instance = this;
            }
            else
            {
                // The duplicate returns before creating its list, so only the kept instance ever
                // holds stories.
                DestroyImmediate(gameObject);
                return;
            }
            
            m_stories = new List<IStory>();
        }
        
        /// <summary>
        /// Adds a story to the tracker.
        /// </summary>
        /// <param name="story"></param>
        public void AddStory(IStory story)
        {
            // Membership uses the list's equality check, so adding the same story again changes
            // nothing.
            if (!m_stories.Contains(story))
            {
                m_stories.Add(story);
            }
        }
    }
}
