/*
 * Holds two shared overlay images, a black screen and a picture. Awake hides both, so they stay
 * hidden until an animation such as DarkenScreen turns one on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NorviVo.Template.Classic
{
	public class AnimationHelper : MonoBehaviour 
	{
		[SerializeField] private Image m_blackScreen;
        public Image blackScreen
        {
            get { return m_blackScreen; }
        }

        [SerializeField] private Image m_image;
        public Image image
        {
            get { return m_image; }
        }

        private void Awake()
        {
            blackScreen.gameObject.SetActive(false);
            image.gameObject.SetActive(false);
        }
    }
}
