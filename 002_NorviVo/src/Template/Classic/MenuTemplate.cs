/*
 * Holds main-menu settings and handlers: the game scene to load, external links, click sounds and
 * the button press scale. Awake applies the scale to the scene's buttons and finds the FX audio
 * source. OpenURL and PlaySound choose a configured value by a type string and do nothing for an
 * unknown type or an empty value.
 */
using UnityEngine;
using UnityEngine.UI;
using Helper.UI;
using Helper.Utilities;

namespace NorviVo.Template.Classic
{
    public class MenuTemplate : MonoBehaviour
    {
        [Header("Game")]
        public string sceneName;

        [Header("URLs")]
        public PlatformDependantURL rateGame;
        public PlatformDependantURL soundtrack;
        public PlatformDependantURL moreGames;

        [Header("Social")]
        public string facebook;
        public string twitter;
        public string youtube;

        [Header("Sounds")]
        public AudioClip validation;
        public AudioClip cancel;

        private AudioSource m_source;

        [Header("Buttons")]
        [Range(0.0F, 1.0F)]
        public float scaleOnClick = 0.9F;

        private void Awake()
        {
            // Only the ScalableButtons that are active when Awake runs receive the scale.
            ScalableButton[] buttons = FindObjectsOfType<ScalableButton>();

            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].target = new Vector3(this.scaleOnClick, this.scaleOnClick, 1.0F);
            }

            // Requires an active GameObject named "FX Audio Source" in the scene when Awake runs.
            this.m_source = GameObject.Find("FX Audio Source").GetComponent<AudioSource>();
        }

        public void LoadGameScene()
        {
            ApplicationManager.instance.LoadScene(this.sceneName);
        }

        public void OpenURL(string type)
        {
            string url = string.Empty;

            // Type strings match case-sensitively, so "Youtube" works but "YouTube" opens nothing.
            switch (type)
            {
                case "Facebook":
                    url = this.facebook;
                    break;
                case "Twitter":
                    url = this.twitter;
                    break;
                case "Youtube":
                    url = this.youtube;
                    break;
                case "Rate":
                    url = this.rateGame.GetURL();
                    break;
                case "Soundtrack":
                    url = this.soundtrack.GetURL();
                    break;
                case "Games":
                    url = this.moreGames.GetURL();
                    break;
            }

            if (!string.IsNullOrEmpty(url))
            {
                Application.OpenURL(url);
            }
        }

        public void PlaySound(string type)
        {
            if (this.m_source == null)
            {
                return;
            }

            AudioClip clip = null;
            switch (type)
            {
                case "Validation":
                    clip = this.validation;
                    break;
                case "Cancel":
                    clip = this.cancel;
                    break;
            }

            if (clip != null)
            {
                this.m_source.PlayOneShot(clip);
            }
        }

        [System.Serializable]
        public class PlatformDependantURL
        {
            public string android;
            public string iOS;

            public string GetURL()
            {
                return this.android;
            }
        }
    }
}
