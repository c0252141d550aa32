using Animator = UnityEngine.Animator;
using NorviVo.Engine;
using Object = UnityEngine.Object;

namespace NorviVo.Template.Classic.QueueEvents
{
    /// <summary>
    /// Queue event used to show the UI buttons.
    /// </summary>
    public class ShowButtonsQueueEvent : QueueEvent
    {
        private UIManager m_manager;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowButtonsQueueEvent"/> class.
        /// </summary>
        public ShowButtonsQueueEvent ()
        {
            // The hash must match the key that UIManager queues on the player's turn.
            hash = Animator.StringToHash("ShowButtons");
            m_manager = Object.FindObjectOfType<UIManager>();
        }

        public override void Execute(params object[] parameters)
        {
            base.Execute(parameters);
            // The buttons have already been filled by MoveNext. This only reveals them.
            m_manager.ShowButtons();
        }
    }
}
