/*
 * Gives one shared ApplicationManager, created on first access, whose LoadScene passes the name to
 * SceneManager.LoadScene.
 */
using UnityEngine.SceneManagement;

namespace Helper.Utilities
{
    /// <summary>
    /// Application-wide entry for scene changes.
    /// </summary>
    public class ApplicationManager
    {
        private static ApplicationManager s_instance;

        public static ApplicationManager instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new ApplicationManager();
                }

                return s_instance;
            }
        }

        public void LoadScene(string name)
        {
            // In single mode, the default here, the open scenes are closed once the new one loads.
            SceneManager.LoadScene(name);
        }
    }
}
