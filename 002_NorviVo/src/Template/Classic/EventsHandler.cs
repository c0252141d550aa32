using System.Linq;
using UnityEngine;

namespace NorviVo.Template.Classic
{
    /// <summary>
    /// Base class used for synchronizing the queue with its graphical interface.
    /// When an object is ready to be placed into the queue, the event is first sent to the events handler.
    /// The queue mode depends on both the event and the last event that was added to the queue.
    /// </summary>
    public abstract class EventsHandler
    {
        private int m_lastEventHash;

        /// <summary>
        /// Gets the queue mode according to both the event to be inserted and the last event that was inserted into the queue.
        /// </summary>
        /// <returns>The mode.</returns>
        /// <param name="evt">The event to be inserted into the queue.</param>
        /// <param name="value">The value of the event mode.</param>
        public abstract Queue.Mode GetMode(Queue.QueueObject evt, out float value);

        /// <summary>
        /// Gets or sets the last event type being processed by the queue.
        /// </summary>
        /// <value>The last event hash.</value>
        public int lastEventHash {
            get { return m_lastEventHash; }
            // A write of an ignored hash is dropped, so the property keeps the previous hash.
            set
            {
                if (!IsEventIgnored(value)) {
                    m_lastEventHash = value;
                }
            }
        }

        protected int[] toIgnore { get; set; }

        /// <summary>
        /// Returns true if the specified queue event is ignored.
        /// </summary>
        /// <returns><c>true</c>, if the queue event is ignored, <c>false</c> otherwise.</returns>
        /// <param name="hash">The wanted queue event hash.</param>
        private bool IsEventIgnored (int hash)
        {
            // With no ignore list, every hash is recorded.
            return toIgnore != null && toIgnore.Contains(hash);
        }

        public EventsHandler ()
        {}
    }
}
