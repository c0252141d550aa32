using UnityEngine;

namespace NorviVo.Template.Classic
{
    /// <summary>
    /// A simple animation that allows to scale the object's local scale.
    /// </summary>
    public class Scale : SkinAnimation
    {
        private Vector3 m_origin;
        private Vector3 m_target;

        /// <summary>
        /// Validates the animation by verifying the initialization data.
        /// </summary>
        /// <param name="data">The initialization data.</param>
        public override void Initialize (SkinAnimationData data)
        {
            base.Initialize(data);
            // The cast throws InvalidCastException if the data given is not a Vector3Data.
            Vector3Data vector = (Vector3Data) data;
            m_origin = vector.origin;
            m_target = vector.target;
        }

        protected override void Start ()
        {
            base.Start();
            // The origin scale is applied at Start so that nothing shows at its authored scale
            // before the delay ends.
            transform.localScale = m_origin;
        }

        protected override void Update()
        {
            base.Update();
            transform.localScale = Vector3.Lerp(m_origin, m_target, progress);
        }
    }
}
