/*
 * Manages a fixed set of choice buttons created from a prefab, plus a show and hide animation.
 * Initialize adds the animation component, creates the buttons and starts hidden. SetButtons
 * stores the choices and applies them at once, or, while the animation component is enabled, after
 * it completes. Clicking any button hides the whole panel.
 */
using UnityEngine;
using NorviVo.Adjustable;
using System;
using NorviVo.Engine;

namespace NorviVo.Template.Classic
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Buttons : MonoBehaviour, IAdjustableObject, IButtons
    {
        private RectTransform m_rectTransform;
        private FictionButton[] m_buttons;
        private bool m_visible;
        /// <summary>
        /// Choices waiting to be applied; cleared once InternalSetButtons has run.
        /// </summary>
        private IFictionObject[] m_waiting;

        public RectTransform rectTransform
        {
            get { return m_rectTransform; }
        }

        protected FictionButton[] buttons
        {
            get { return m_buttons; }
        }

        public bool visible
        {
            get { return m_visible; }
        }

        /// <summary>
        /// Assigned in Initialize; Show and SetButtons use it, so both need Initialize to run
        /// first.
        /// </summary>
        public AnimationBase animation
        {
            get;
            set;
        }

        private void Awake()
        {
            m_rectTransform = GetComponent<RectTransform>();
        }

        public virtual void Initialize(AdjustableObjectData data)
        {
            ButtonsData buttonData;
            try { buttonData = (ButtonsData)data; }
            catch (InvalidCastException e) { Debug.LogError(e.Message); return; }

            // The cast throws if the configured type is not an AnimationBase.
            animation = (AnimationBase)gameObject.AddComponent(buttonData.animation);
            animation.Initialize(buttonData.duration, buttonData.serializableCurve.curve);
            
            // The pool size is fixed here, so SetButtons can never show more buttons than
            // buttonsNumber.
            m_buttons = new FictionButton[buttonData.buttonsNumber];
            GameObject template = Resources.Load(buttonData.templatePath) as GameObject;
            for (int b = 0; b < m_buttons.Length; ++b)
            {
                FictionButton button = ((GameObject)Instantiate(template)).GetComponent<FictionButton>();
                button.rectTransform.SetParent(m_rectTransform);
                button.rectTransform.anchoredPosition3D = Vector3.zero;
                button.rectTransform.localScale = Vector3.one;
                button.gameObject.SetActive(false);
                // Each click first reaches the panel's OnClick, which hides the panel, and then
                // the button's own handler.
                button.button.onClick.AddListener(OnClick);
                button.button.onClick.AddListener(button.OnClick);
                
                button.Initialize(buttonData.topPadding, buttonData.bottomPadding);

                m_buttons[b] = button;
            }

            Show(false);
        }

        public virtual void SetButtons(IFictionObject[] objs)
        {
            m_waiting = objs;
            
            // While the animation component is enabled, applying the choices is deferred to its
            // completion event.
            if (animation.enabled)
	        {
                animation.OnCompleteEvent = InternalSetButtons;
	        }
            else
            {
                InternalSetButtons();
            }
        }

        protected virtual void InternalSetButtons()
        {
            for (int b = 0; b < m_buttons.Length; ++b)
            {
                // With 4 buttons and 2 choices, buttons 0 and 1 are filled and 2 and 3 are turned
                // off. Any choices beyond the pool size are ignored.
                if (b < m_waiting.Length)
                {
                    m_buttons[b].SetActive(true);
                    // Each choice must be a CustomPunchline, or the cast throws.
                    m_buttons[b].Set((CustomPunchline)m_waiting[b]);
                }
                else
                {
                    m_buttons[b].SetActive(false);
                }
            }

            m_waiting = null;
        }

        public void SetButtonsActive(bool value)
        {
            for (int b = 0; b < m_buttons.Length; ++b)
            {
                m_buttons[b].SetActive(value);
            }
        }

        public void OnClick()
        {
            Show(false);
        }

        public virtual void Show(bool value)
        {
            m_visible = value;

            for (int b = 0; b < m_buttons.Length; ++b)
            {
                // Interactability follows visibility, so hidden buttons cannot be clicked.
                m_buttons[b].button.interactable = value;
            }

            animation.Play(value);
        }

        public virtual void MoveTo(Vector2 position)
        {
            rectTransform.anchoredPosition = position;
        }

        public virtual float GetHeight()
        {
            // A hidden panel reports zero height, so a caller can lay things out as if it were
            // absent.
            return m_visible ? m_rectTransform.rect.height : 0;
        }
    }
}
