/*
 * Skin animation data and behaviour that tint the shared black screen of AnimationHelper from one
 * colour to another. ColorData carries the two colours, both black by default. DarkenScreen copies
 * them in Initialize, shows the black screen on Start, lerps its colour by progress each Update
 * and hides it again in OnEnd.
 */
using UnityEngine;
using UnityEngine.UI;

using NorviVo.Adjustable;

namespace NorviVo.Template.Classic
{
    [CustomData(typeof(DarkenScreen))]
    public class ColorData : SkinAnimationData
    {
        public Color origin = Color.black;
        public Color target = Color.black; 
    }

	public class DarkenScreen : HelperUser 
	{
		private Color m_origin, m_target;

        public override void Initialize(SkinAnimationData data)
        {
            base.Initialize(data);
            ColorData colors = (ColorData)data;
            m_origin = colors.origin; m_target = colors.target;
        }

        protected override void Start()
        {
            base.Start();
            helper.blackScreen.gameObject.SetActive(true);
        }

        protected override void Update()
        {
            base.Update();
            helper.blackScreen.color = Color.Lerp(m_origin, m_target, progress);
        }

        protected override void OnEnd()
        {
            base.OnEnd();
            helper.blackScreen.gameObject.SetActive(false);
        }
    }
}
