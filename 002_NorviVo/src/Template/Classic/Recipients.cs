/*
 * Serialized list of named recipients and their sprites, looked up by name or by index; both
 * lookups return null when nothing matches.
 */
using UnityEngine;

namespace NorviVo.Template.Classic
{
    public class Recipients : MonoBehaviour
	{
		[SerializeField] private Recipient[] m_recipients;

		public Recipient[] recipients
		{
			get { return m_recipients; }
		}

		public Sprite GetRecipientTexture(string name)
		{
            for (int i = 0; i < m_recipients.Length; i++)
            {
                // The first match wins when names repeat.
                if (name == m_recipients[i].name)
                    return m_recipients[i].texture;
            }
            return null;
		}

		public Sprite GetRecipientTexture(int index)
		{
            // An out-of-range index returns null instead of throwing.
            if (index < 0 || index >= m_recipients.Length) return null;
            return m_recipients[index].texture;
		}

		[System.Serializable]
		public class Recipient
		{
			public string name;
			public Sprite texture;
		}
	}
}
