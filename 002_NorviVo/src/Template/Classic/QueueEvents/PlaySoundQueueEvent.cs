using Animator = UnityEngine.Animator;
using NorviVo.Engine;
using Object = UnityEngine.Object;

namespace NorviVo.Template.Classic.QueueEvents
{
    /// <summary>
    /// Queue event used to play a sound according to its name, if, and only if, a sound manager is present.
    /// </summary>
    public class PlaySoundQueueEvent : QueueEvent
    {
        private FXManager m_manager;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaySoundQueueEvent"/> class.
        /// </summary>
        public PlaySoundQueueEvent ()
        {
            hash = Animator.StringToHash("PlaySound");
            // This may be null in scenes with no FXManager. Execute checks for that.
            m_manager = Object.FindObjectOfType<FXManager>();
        }

        public override void Execute(params object[] parameters)
        {
            base.Execute(parameters);
            // Without a sound manager the event does nothing.
            if (m_manager != null) {
                m_manager.Play((string) parameters[0]);
            }
        }
    }
}
