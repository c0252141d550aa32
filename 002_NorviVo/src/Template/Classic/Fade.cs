/*
 * Fades the object's CanvasGroup alpha from origin to target as the skin animation progresses,
 * with FloatData holding the two values. Initialize must run before Start, which sets the starting
 * alpha. OnEnd removes the CanvasGroup, so the group's alpha no longer applies to the object.
 */
using UnityEngine;
using NorviVo.Adjustable;

namespace NorviVo.Template.Classic
{
    [CustomData(typeof(Fade))]
    public class FloatData : SkinAnimationData
    {
        public float origin;
        public float target;
    }

    [RequireComponent(typeof(CanvasGroup))]
	public class Fade : SkinAnimation 
	{
        private CanvasGroup m_group;
		private float m_origin, m_target;

		public override void Initialize(SkinAnimationData data)
		{
            base.Initialize(data);
			FloatData floats = (FloatData)data;
			m_origin = floats.origin; m_target = floats.target;
		}

        protected override void Start()
        {
            base.Start();
            m_group = GetComponent<CanvasGroup>();
            m_group.alpha = m_origin;
        }

        protected override void Update()
        {
            base.Update();
			m_group.alpha = Mathf.Lerp(m_origin, m_target, progress);
        }

        protected override void OnEnd()
        {
            base.OnEnd();
            Destroy(m_group);
        }
    }
}
