/*
 * Skin animation base that finds the scene's AnimationHelper on Awake, so subclasses such as
 * DarkenScreen can reach its shared overlay images.
 */
using UnityEngine;

using NorviVo.Adjustable;

namespace NorviVo.Template.Classic
{
    [Ignore]
	public class HelperUser : SkinAnimation 
	{
        private AnimationHelper m_helper;
        protected AnimationHelper helper
        {
            get { return m_helper; }
        }

        protected override void Awake()
        {
            base.Awake();
            m_helper = FindObjectOfType<AnimationHelper>();
        }
    }
}
