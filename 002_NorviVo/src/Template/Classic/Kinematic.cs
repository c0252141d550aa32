using System;
using System.Collections;
using UnityEngine;

namespace NorviVo.Template.Classic
{
    /// <summary>
    /// Cutscene: shows its captions one after the other through its KinematicText, then completes.
    /// </summary>
    public class Kinematic : MonoBehaviour
    {
        [SerializeField]
        private float m_captionDuration = 3.0f;

        public event Action OnComplete;

        /// <summary>
        /// The captions are the lines of the text asset at path_lang, as the story files are named.
        /// </summary>
        public void Play(string path, int lang)
        {
            StartCoroutine(PlayCaptions(Resources.Load<TextAsset>(path + "_" + lang).text.Split('\n')));
        }

        private IEnumerator PlayCaptions(string[] captions)
        {
            // Starts on the next frame, once the loader has set the cutscene up.
            yield return null;

            KinematicText text = GetComponentInChildren<KinematicText>();
            for (int i = 0; i < captions.Length; i++)
            {
                if (captions[i].Trim().Length == 0)
                    continue;

                text.ChangeText(captions[i].Trim());
                yield return new WaitForSeconds(m_captionDuration);
            }

            text.Hide();
            if (OnComplete != null)
                OnComplete();
        }
    }
}
