/*
 * Plays one-shot sound effects through the required AudioSource, either by clip or by name, and
 * stays silent between OnStartRecovery and OnEndRecovery.
 */
using UnityEngine;
using NorviVo.Engine;

namespace NorviVo.Template.Classic
{
    [RequireComponent(typeof(AudioSource))]
    public class FXManager : MonoBehaviour, IRecoveryBehavior
    {
        private AudioSource m_source;
        private bool m_recovery;

        private void Awake()
        {
            this.m_source = this.GetComponent<AudioSource>();
        }

        public void OnStartRecovery()
        {
            this.m_recovery = true;
        }

        public void OnEndRecovery()
        {
            this.m_recovery = false;
        }

        public void Play(string clipName)
        {
            if (this.m_recovery) return;

            // The folder setting is joined by plain concatenation, so it must end with a
            // separator: "Sounds/" plus "click" gives "Sounds/click". A clip that is not found
            // loads as null and nothing plays.
            AudioClip clip = Resources.Load<AudioClip>(EngineSettings.instance.fields["Sounds Folder"] + clipName);

            if (clip != null)
            {
                this.m_source.PlayOneShot(clip);
            }
        }

        public void Play(AudioClip clip)
        {
            if (this.m_recovery)
            {
                return;
            }

            if (clip != null)
            {
                this.m_source.PlayOneShot(clip);
            }
        }
    }
}
