using Animator = UnityEngine.Animator;
using NorviVo.Engine;
using Object = UnityEngine.Object;

namespace NorviVo.Template.Classic.QueueEvents
{
    /// <summary>
    /// Queue event used to change the UI music of the player.
    /// </summary>
    public class ChangeMusicQueueEvent : QueueEvent
    {
        private MusicManager m_manager;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeMusicQueueEvent"/> class.
        /// </summary>
        public ChangeMusicQueueEvent ()
        {
            hash = Animator.StringToHash("ChangeMusic");
            // The manager is looked up once, at construction.
            m_manager = Object.FindObjectOfType<MusicManager>();
        }

        public override void Execute(params object[] parameters)
        {
            base.Execute(parameters);
            // The mode arrives as a boxed int and is unboxed before the enum cast. Passing the
            // enum itself would throw.
            m_manager.Change((string) parameters[0], (MusicManager.Mode) (int) parameters[1]);
        }
    }
}
