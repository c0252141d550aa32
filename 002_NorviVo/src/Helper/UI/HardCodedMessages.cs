using System.Xml;
using UnityEngine;

namespace Helper.UI
{
    /// <summary>
    /// Fixed texts of the game in the current language, read from Resources/Data/Messages.xml:
    /// &lt;Messages&gt;&lt;Message key="Not connected"&gt;&lt;English&gt;...&lt;/English&gt;&lt;French&gt;...
    /// &lt;/French&gt;&lt;/Message&gt;...&lt;/Messages&gt;, one element per language, named as in the
    /// settings' Languages.
    /// </summary>
    public static class HardCodedMessages
    {
        /// <summary>
        /// Before any language is set, or for a language the entry lacks, its first text is given;
        /// an unknown key is given back as it is, so that a plain text (a server error) shows.
        /// </summary>
        public static string GetMessage(string key)
        {
            TextAsset table = Resources.Load<TextAsset>("Data/Messages");

            if (table == null)
            {
                return key;
            }

            XmlDocument document = new XmlDocument();
            document.LoadXml(table.text);

            foreach (XmlElement message in document.SelectNodes("/Messages/Message"))
            {
                if (message.GetAttribute("key") != key)
                {
                    continue;
                }

                XmlNode text = message[MultilangText.language ?? string.Empty] ?? message.FirstChild;

                return text == null ? key : text.InnerText;
            }

            return key;
        }
    }
}
