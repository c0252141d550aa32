using System.Collections;
using UnityEngine;

namespace Helper.Animation
{
    /// <summary>
    /// Fades the CanvasGroup's alpha from its value when this wakes (rewound) to target (played).
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class CanvasFade : AnimationBase
    {
        public float target = 1.0F;

        private CanvasGroup m_group;
        private float       m_origin;

        protected override void Awake()
        {
            base.Awake();

            m_group = GetComponent<CanvasGroup>();
            m_origin = m_group.alpha;
        }

        /// <summary>
        /// Also reads "Target" (float) when present.
        /// </summary>
        public override void Initialize(Hashtable parameters)
        {
            base.Initialize(parameters);

            if (parameters.ContainsKey("Target"))
            {
                target = (float)parameters["Target"];
            }
        }

        protected override void Update()
        {
            base.Update();

            m_group.alpha = Mathf.Lerp(m_origin, target, progress);
        }
    }
}
