using UnityEngine;
using UnityEngine.UI;

namespace Helper.UI
{
    /// <summary>
    /// Shows one entry of a List: value is the entry, whose value is what it stands for (a friend's
    /// name, an invitation id).
    /// </summary>
    public class Item : MonoBehaviour
    {
        public class Value
        {
            private readonly object m_value;

            public Value(object value)
            {
                m_value = value;
            }

            public object GetValue()
            {
                return m_value;
            }
        }

        public class Entry
        {
            public readonly string label;
            public readonly Value  value;

            public Entry(string label, object value)
            {
                this.label = label;
                this.value = new Value(value);
            }
        }

        public Text text;

        public Entry value { get; private set; }

        public void Set(Entry entry)
        {
            value = entry;

            if (text != null)
            {
                text.text = entry.label;
            }
        }
    }
}
