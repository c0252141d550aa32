using UnityEngine;
using UnityEngine.UI;

namespace Helper.UI
{
    /// <summary>
    /// A list filled from a reply, one copy of template per entry; clicking an entry's Button makes
    /// its entry the chosen one, value (the first entry until then).
    /// </summary>
    public class List : MonoBehaviour
    {
        /// <summary>
        /// An inactive child, copied for each entry.
        /// </summary>
        public Item template;

        public Item.Entry value { get; private set; }

        public Item Add(string label, object value)
        {
            Item.Entry entry = new Item.Entry(label, value);
            Item item = Instantiate(template.gameObject).GetComponent<Item>();
            item.transform.SetParent(transform);
            item.gameObject.SetActive(true);
            item.Set(entry);

            Button button = item.GetComponent<Button>();

            if (button != null)
            {
                button.onClick.AddListener(() => this.value = entry);
            }

            if (this.value == null)
            {
                this.value = entry;
            }

            return item;
        }

        public void Clear()
        {
            Item[] items = GetComponentsInChildren<Item>();

            for (int i = 0; i < items.Length; i++)
            {
                if (items[i] != template)
                {
                    Destroy(items[i].gameObject);
                }
            }

            value = null;
        }
    }
}
