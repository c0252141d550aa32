using Animator = UnityEngine.Animator;
using NorviVo.Engine;

namespace NorviVo.Template.Classic.QueueEvents
{
    /// <summary>
    /// Queue event used to animate the UI when requiring an input from the player.
    /// </summary>
    public class FlowAnimationEvent : QueueEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FlowAnimationEvent"/> class.
        /// </summary>
        public FlowAnimationEvent ()
        {
            // SkinAnimation inserts this event with the animation itself as its only parameter.
            hash = Animator.StringToHash("FlowAnimation");
        }

        public override void Execute(params object[] parameters)
        {
            // Executing the event starts that animation's reverse play.
            base.Execute(parameters);
            ((SkinAnimation) parameters[0]).Rewind();
        }
    }
}
