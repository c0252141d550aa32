using Animator = UnityEngine.Animator;
using NorviVo.Engine;
using Object = UnityEngine.Object;

namespace NorviVo.Template.Classic.QueueEvents
{
    /// <summary>
    /// Queue event used to play kinematic animations.
    /// </summary>
    public class PlayKinematicQueueEvent : QueueEvent
    {
        private KinematicsLoader m_loader;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayKinematicQueueEvent"/> class.
        /// </summary>
        public PlayKinematicQueueEvent ()
        {
            // The hash must match the PlayKinematic key, which is followed by a fixed 0.7 second
            // pause.
            hash = Animator.StringToHash("PlayKinematic");
            m_loader = Object.FindObjectOfType<KinematicsLoader>();
        }

        public override void Execute(params object[] parameters)
        {
            base.Execute(parameters);
            // The parameter is the kinematic name passed to the loader.
            m_loader.Load((string) parameters[0]);
        }
    }
}
