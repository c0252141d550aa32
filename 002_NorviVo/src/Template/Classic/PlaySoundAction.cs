/*
 * Plays the assigned clip through the scene's FXManager when executed, so the effect is muted
 * during recovery; with no clip nothing plays.
 */
using UnityEngine;
using NorviVo.Engine;
using Helper.UI;

namespace NorviVo.Template.Classic
{
    public class PlaySoundAction : MenuAction
    {
        public AudioClip clip;

        private FXManager m_fx;

        private void Awake()
        {
            this.m_fx = FindObjectOfType<FXManager>();
        }

        public override void Execute()
        {
            base.Execute();

            if (this.clip != null)
            {
                this.m_fx.Play(this.clip);
            }
        }
    }
}
