using Animator = UnityEngine.Animator;
using NorviVo.Engine;
using Object = UnityEngine.Object;

namespace NorviVo.Template.Classic.QueueEvents
{
    /// <summary>
    /// Queue event used to add pictures into the UI.
    /// </summary>
    public class AddPictureQueueEvent : QueueEvent
    {
        private UIManager m_manager;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddPictureQueueEvent"/> class.
        /// </summary>
        public AddPictureQueueEvent ()
        {
            // The hash must match the AddPicture key that the events handlers use for pacing.
            hash = Animator.StringToHash("AddPicture");
            m_manager = Object.FindObjectOfType<UIManager>();
        }

        public override void Execute(params object[] parameters)
        {
            base.Execute(parameters);
            // The parameters are the picture resource path, then the skin name.
            m_manager.AddPicture((string) parameters[0], (string) parameters[1]);
        }
    }
}
