using Animator = UnityEngine.Animator;
using NorviVo.Engine;
using Object = UnityEngine.Object;

namespace NorviVo.Template.Classic.QueueEvents
{
    /// <summary>
    /// Queue event used to add a system message into the UI.
    /// </summary>
    public class AddSystemMessageQueueEvent : QueueEvent
    {
        private UIManager m_manager;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddSystemMessageQueueEvent"/> class.
        /// </summary>
        public AddSystemMessageQueueEvent ()
        {
            // The hash must match the key that UIManager queues for messages that are not this
            // player's.
            hash = Animator.StringToHash("AddSystemMessage");
            m_manager = Object.FindObjectOfType<UIManager>();
        }

        public override void Execute(params object[] parameters)
        {
            base.Execute(parameters);
            // The parameters are text, then skin. The false flag selects the system side.
            m_manager.AddMessage((string) parameters[0], (string) parameters[1], false);
        }
    }
}
