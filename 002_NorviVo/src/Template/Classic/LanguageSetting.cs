/*
 * Ties a settings dropdown to the active language: choosing an option or receiving a stored value
 * calls SetLanguage with that index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Helper.UI;

namespace NorviVo.Template.Classic
{
    public class LanguageSetting : DropDownSetting
    {
        private bool m_initialiazed;

        private void Start()
        {
            // The dropdown shows the current language index only when no stored value was applied
            // before Start.
            if (!this.m_initialiazed)
            {
                this.m_dropdown.value = Language.instance.index;
            }
        }

        public override void InitializeValue(object value)
        {
            base.InitializeValue(value);

            this.SetLang((int)value);
            this.m_initialiazed = true;
        }

        protected override void OnValueChanged(int value)
        {
            base.OnValueChanged(value);

            this.SetLang(value);
        }

        private void SetLang(int value)
        {
            Language.instance.SetLanguage(value);
        }
    }
}
