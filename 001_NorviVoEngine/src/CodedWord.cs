using System.Xml;
using UnityEngine;

namespace NorviVo.Engine
{
    public class CodedWord
    {
        // The key that will trigger the replacement
        string m_key;
        // The "coded"string (original)
        string m_coded;
        // The current traductor's traduction
        string m_currentTrad;
        // The list of available traductions
        string[] m_traductions;


        public string key => m_key;
        public string coded => m_coded;
        public string trad => m_currentTrad;
        public string[] values => m_traductions;


        public CodedWord(XmlNode node, string coded, int lang)
        {
            this.m_coded = coded;

            // Retrieving the key
            this.m_key = node["key"].InnerText;

            // Init the array
            m_traductions = new string[node["values"].FirstChild.ChildNodes.Count];

            // Retrieving the word depending on the desired lang
            int i_lang = 0;
            foreach (XmlNode mode in node["values"])
            {
                // The language number is the position among value groups.
                if (i_lang == lang)
                {
                    m_traductions = new string[mode.ChildNodes.Count];
                    int i_rdm = 0;
                    foreach (XmlNode rdm in mode)
                    {
                        m_traductions[i_rdm++] = rdm.InnerText;
                    }
                    break;
                }
                i_lang++;
            }
        }


        public string GetValue()
        {
            // Falls back to the coded text until a translation is set.
            return string.IsNullOrEmpty(trad) ? coded : trad;
        }


        public void SetTraduction(int index)
        {
            // The index is clamped to the available range; an empty list throws.
            m_currentTrad = m_traductions[Mathf.Clamp(index, 0, m_traductions.Length - 1)];
        }
    }
}
