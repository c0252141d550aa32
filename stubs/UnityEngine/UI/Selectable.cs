// Part of the stand-in for the Unity engine: the UI controls Selectable, Button, InputField, Dropdown and ScrollRect.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        /// <summary>Interactable itself and not blocked by a CanvasGroup above it.</summary>
        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    // A group blocks interaction here through blocksRaycasts, while Unity's
                    // Selectable goes by the group's interactable flag.
                    if (g.enabled && !g.blocksRaycasts) return false;
                    if (g.enabled && g.ignoreParentGroups) return true;
                }
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_text = "";

        public Text textComponent;
        public Graphic placeholder;
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return m_text; }
            set
            {
                value = value ?? "";
                if (m_text == value) return;
                m_text = value;
                if (textComponent != null) textComponent.text = value;
                if (placeholder != null) placeholder.enabled = value.Length == 0;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData(string text) { this.text = text; }
        }

        [SerializeField] List<OptionData> m_options = new List<OptionData>();
        [SerializeField] int m_value;

        public Text captionText;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get { return m_options; }
            set { m_options = value; RefreshShownValue(); }
        }

        public int value
        {
            get { return m_value; }
            set
            {
                value = Mathf.Clamp(value, 0, Math.Max(0, m_options.Count - 1));
                if (m_value == value) return;
                m_value = value;
                RefreshShownValue();
                onValueChanged.Invoke(value);
            }
        }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = m_value < m_options.Count ? m_options[m_value].text : "";
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
    }
}
