using UnityEngine;
using UnityEngine.UI;

namespace Helper.UI
{
    /// <summary>
    /// Shows the message of key, in the current language, on the Text beside it.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class MultilangText : MonoBehaviour
    {
        public string key;

        /// <summary>
        /// Name of the current language, as in the settings' Languages; null until one is set.
        /// </summary>
        public static string language { get; private set; }

        public static void ChangeLanguage(string name)
        {
            language = name;

            MultilangText[] texts = FindObjectsOfType<MultilangText>();

            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].Apply();
            }
        }

        /// <summary>
        /// Texts hidden during a change catch up when shown again.
        /// </summary>
        private void OnEnable()
        {
            Apply();
        }

        private void Start()
        {
            Apply();
        }

        private void Apply()
        {
            GetComponent<Text>().text = HardCodedMessages.GetMessage(key);
        }
    }
}
