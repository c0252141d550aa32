using UnityEngine;

namespace Helper.UI
{
    /// <summary>
    /// Base of the components that a menu control runs: its Button (or any event) calls Execute.
    /// </summary>
    public abstract class MenuAction : MonoBehaviour
    {
        /// <summary>
        /// Subclasses call this first, then do their work; it only traces the action.
        /// </summary>
        public virtual void Execute()
        {
            Debug.Log("Menu action: " + GetType().Name + " on " + name);
        }
    }
}
