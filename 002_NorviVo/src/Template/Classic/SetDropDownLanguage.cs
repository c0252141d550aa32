/*
 * Fills a dropdown with one translated label per available language and rebuilds the list whenever
 * the language changes, so the labels follow the new language.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace NorviVo.Template.Classic
{
    [RequireComponent(typeof(Dropdown))]
    public class SetDropDownLanguage : MonoBehaviour
    {
        private Language m_language;
        private Dropdown m_dropdown;

        private void Awake()
        {
            this.m_dropdown = this.GetComponent<Dropdown>();
            this.SetDropdownOptions();
        }

        private void OnEnable()
        {
            // The Language instance is cached on the first enable and reused for the matching
            // unsubscribe.
            if (!this.m_language) this.m_language = Language.instance;
            // Paired with the removal in OnDisable, so each enable adds one subscription that the
            // next disable removes.
            this.m_language.OnChange += this.OnLangChanged;
        }

        private void OnDisable()
        {
            if (this.m_language)
            {
                this.m_language.OnChange -= this.OnLangChanged;
            }
        }

        private void OnLangChanged(int lang)
        {
            this.SetDropdownOptions();
        }

        private void SetDropdownOptions()
        {
            List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();

            int count = Language.instance.count;
            // Option i shows language i, so a dropdown value equals a Language index, the same
            // indexing that LanguageSetting uses.
            for (int i = 0; i < count; i++)
            {
                string name = Language.instance.GetLanguageNameAt(i);
                name = Helper.UI.HardCodedMessages.GetMessage(name);

                list.Add(new Dropdown.OptionData(name));
            }

            this.m_dropdown.options = list;
        }
    }
}
