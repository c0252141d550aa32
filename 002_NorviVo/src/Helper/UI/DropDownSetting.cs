using UnityEngine;
using UnityEngine.UI;

namespace Helper.UI
{
    /// <summary>
    /// A setting chosen with the Dropdown beside it: each pick comes to OnValueChanged.
    /// </summary>
    [RequireComponent(typeof(Dropdown))]
    public abstract class DropDownSetting : MonoBehaviour
    {
        protected Dropdown m_dropdown;

        protected virtual void Awake()
        {
            m_dropdown = GetComponent<Dropdown>();
            m_dropdown.onValueChanged.AddListener(OnValueChanged);
        }

        /// <summary>
        /// Shows a stored value, given as the option index.
        /// </summary>
        public virtual void InitializeValue(object value)
        {
            m_dropdown.value = (int)value;
        }

        /// <summary>
        /// Subclasses call this first, then apply the value; it only traces the choice.
        /// </summary>
        protected virtual void OnValueChanged(int value)
        {
            Debug.Log("Setting " + name + ": option " + value);
        }
    }
}
