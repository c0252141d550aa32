using UnityEngine;

namespace NorviVo.Template.Classic
{
    /// <summary>
    /// UI animation base from which to inherits to animate the elements of a skin.
    /// </summary>
    public abstract class SkinAnimation : MonoBehaviour
    {
        private float m_speed = 1.0f;
        private AnimationCurve m_curve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
        private bool m_tapRewind;
        private float m_delay;
        private float m_waiting;

        private float m_progress;
        /// <summary>
        /// Gets the progression according to the animation curve.
        /// </summary>
        public float progress { get { return m_curve.Evaluate(m_progress) ; } }

        private float m_targetProgress;
        private Queue m_queue;

        private int m_flowAnimationHash = Animator.StringToHash("FlowAnimation");

        protected virtual void Awake ()
        {}

        /// <summary>
        /// Validates the animation by verifying the initialization data.
        /// </summary>
        /// <param name="data">The initialization data.</param>
        public virtual void Initialize (SkinAnimationData data)
        {
            m_tapRewind = data.tapRewind;
            // A zero duration gives an infinite speed, so MoveTowards reaches the target in the
            // first frame after the delay.
            m_speed = 1.0f / data.duration;
            m_curve = data.curve;
            m_delay = data.delay;

            if (m_tapRewind) {
                m_queue =  FindObjectOfType<Queue>();
            }
        }

        protected virtual void Start ()
        {
            m_progress = 0.0f;
            m_targetProgress = 1.0f;
            m_waiting = 0.0f;

            if (m_tapRewind) {
                // A tap-rewind animation queues its own rewind as a FlowAnimation event and holds
                // the queue until it reaches the end.
                m_queue.Insert(m_flowAnimationHash, this);
                m_queue.pause = true;
            }
        }

        /// <summary>
        /// Reverses the animation.
        /// </summary>
        public virtual void Rewind ()
        {
            m_targetProgress = 0.0f;
            m_waiting = 0.0f;
            enabled = true;
        }

        protected virtual void Update ()
        {
            if (m_waiting < m_delay) {
                m_waiting += Time.deltaTime;
                return;
            }

            m_progress = Mathf.MoveTowards (m_progress, m_targetProgress, m_speed * Time.deltaTime);

            // The exact float compare holds because MoveTowards returns the target itself once the
            // step reaches it.
            if (m_progress == m_targetProgress) {
                OnComplete();
            }
        }

        private void LateUpdate ()
        {
            if (m_tapRewind) {
                // The pause is set again every frame, because OnComplete clears it and the queue
                // must stay held until the forward play is over.
                m_queue.pause = true;
            }
        }

        /// <summary>
        /// Occurs when the animation ends whether it has been reversed or not.
        /// </summary>
        protected virtual void OnComplete ()
        {
            enabled = false;

            if (m_tapRewind) {
                m_queue.pause = false;
            }

            // A tap-rewind animation is kept after its forward play so that the queued rewind can
            // reverse it. It is destroyed only once the rewind has ended.
            if (m_targetProgress == 0.0f || !m_tapRewind) {
                OnEnd ();
            }
        }

        /// <summary>
        /// Occurs when the reverse animation ends.
        /// </summary>
        protected virtual void OnEnd ()
        {
            Destroy(this);
        }
    }
}
