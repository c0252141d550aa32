using Animator = UnityEngine.Animator;
using NorviVo.Engine;
using GameObject = UnityEngine.GameObject;

namespace NorviVo.Template.Classic.QueueEvents
{
    /// <summary>
    /// Queue event used to show feedback.
    /// </summary>
    public class ShowFeedbackEvent : QueueEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShowFeedbackEvent"/> class.
        /// </summary>
        public ShowFeedbackEvent ()
        {
            // Feedback events are ignored for pacing, so they never become the last event.
            hash = Animator.StringToHash("ShowFeedback");
        }

        public override void Execute(params object[] parameters)
        {
            // The single parameter is the feedback object to activate.
            base.Execute(parameters);
            ((GameObject) parameters[0]).SetActive(true);
        }
    }
}
