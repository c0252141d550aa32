using Animator = UnityEngine.Animator;
using NorviVo.Engine;
using Object = UnityEngine.Object;

namespace NorviVo.Template.Classic.QueueEvents
{
    /// <summary>
    /// Queue event used to add a player message into the UI.
    /// </summary>
    public class AddPlayerMessageQueueEvent : QueueEvent
    {
        private UIManager m_manager;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddPlayerMessageQueueEvent"/> class.
        /// </summary>
        public AddPlayerMessageQueueEvent ()
        {
            // The hash must match the key that UIManager queues for this player's messages.
            hash = Animator.StringToHash("AddPlayerMessage");
            m_manager = Object.FindObjectOfType<UIManager>();
        }

        public override void Execute(params object[] parameters)
        {
            base.Execute(parameters);
            // The parameters are text, then skin. The true flag marks the message as this
            // player's.
            m_manager.AddMessage((string) parameters[0], (string) parameters[1], true);
        }
    }
}
