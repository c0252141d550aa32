namespace NorviVo.Template.Classic.QueueEvents
{
    /// <summary>
    /// Queue events are used for creating the virtual novel events.
    /// </summary>
    public abstract class QueueEvent
    {
        /// <summary>
        /// Gets the hash used to identify a queue event.
        /// </summary>
        public int hash { get; protected set; }

        /// <summary>
        /// Executes the queue object.
        /// </summary>
        /// <param name="parameters">Parameters sent to the function.</param>
        public virtual void Execute (params object[] parameters)
        {}
    }
}
