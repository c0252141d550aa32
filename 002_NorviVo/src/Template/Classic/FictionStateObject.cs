using UnityEngine;
using NorviVo.Engine;

namespace NorviVo.Template.Classic
{
    /// <summary>
    /// Scene object that the game system tells of every step of the story.
    /// </summary>
    public abstract class FictionStateObject : MonoBehaviour
    {
        /// <summary>
        /// Gets whether the game is played online, with the other player on another device.
        /// </summary>
        public bool online { get; set; }

        /// <summary>
        /// Gets the player controlled on this device.
        /// </summary>
        public int player { get; set; }

        /// <summary>
        /// Occurs when an object is selected; nothing by default.
        /// </summary>
        public virtual void OnSelect(IFictionObject obj) { }

        /// <summary>
        /// Occurs when the story offers the next objects; with autoSelect, the first one is selected next. Nothing by default.
        /// </summary>
        public virtual void MoveNext(IFictionObject[] objs, bool isThisPlayerTurn, bool autoSelect) { }

        /// <summary>
        /// Occurs when the story offers nothing more; nothing by default.
        /// </summary>
        public virtual void OnDeadEnd(bool ending) { }
    }
}
