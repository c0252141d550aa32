/*
 * Switches the active language to the configured language name when this menu action executes.
 */
using UnityEngine;
using Helper.UI;

namespace NorviVo.Template.Classic
{
    public class SelectLanguageAction : MenuAction
    {
        [SerializeField]
        private string m_language;

        public override void Execute()
        {
            base.Execute();

            Language.instance.SetLanguage(this.m_language);
        }
    }
}
