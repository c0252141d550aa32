using Animator = UnityEngine.Animator;
using NorviVo.Engine;
using UnityEvent = UnityEngine.Events.UnityEvent;

namespace NorviVo.Template.Classic.QueueEvents
{
    /// <summary>
    /// Queue event used to invoke an event when an ending is reached.
    /// </summary>
    public class LaunchEndingEvent : QueueEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LaunchEndingEvent"/> class.
        /// </summary>
        public LaunchEndingEvent ()
        {
            // This event is paced by input, so the ending fires only after a tap.
            hash = Animator.StringToHash("LaunchEnding");
        }

        public override void Execute(params object[] parameters)
        {
            // The single parameter must be a UnityEvent.
            base.Execute(parameters);
            ((UnityEvent) parameters[0]).Invoke();
        }
    }
}
