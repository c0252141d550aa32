using Animator = UnityEngine.Animator;
using NorviVo.Engine;
using GameObject = UnityEngine.GameObject;

namespace NorviVo.Template.Classic.QueueEvents
{
    /// <summary>
    /// Queue event used to change the UI background.
    /// </summary>
    public class ChangeBackgroundQueueEvent : QueueEvent
    {
        private BackgroundItem m_background;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeBackgroundQueueEvent"/> class.
        /// </summary>
        public ChangeBackgroundQueueEvent ()
        {
            hash = Animator.StringToHash("ChangeBackground");
            // This throws if no object named Background exists when the event is built, because
            // Find returns null.
            m_background = GameObject.Find("Background").GetComponent<BackgroundItem>();
        }

        public override void Execute(params object[] parameters)
        {
            base.Execute(parameters);
            // The single parameter is the new background name.
            m_background.Change((string) parameters[0]);
        }
    }
}
