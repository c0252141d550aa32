/*
 * Stacks the active buttons top to bottom with a fixed gap, then sizes the panel to fit the stack.
 * Initialize anchors each button to the panel's top edge at full width and pivots the panel at its
 * bottom, so a larger height grows it upwards.
 */
using UnityEngine;
using NorviVo.Adjustable;
using System;

namespace NorviVo.Template.Classic
{
    public class MobileButtons : Buttons
    {
        private int m_between;

        public override void Initialize(AdjustableObjectData data)
        {
            base.Initialize(data);

            MobileButtonsData buttonData;
            try { buttonData = (MobileButtonsData)data; }
            catch (InvalidCastException e) { Debug.LogError(e.Message); return; }

            m_between = buttonData.betweenButtons;
            for (int b = 0; b < buttons.Length; ++b)
            {
                buttons[b].rectTransform.pivot = new Vector2(.5f, 1f);
                buttons[b].rectTransform.anchorMin = Vector2.up;
                buttons[b].rectTransform.anchorMax = Vector2.one;
                // Width is taken from the panel at initialization time and is not recomputed
                // later.
                buttons[b].rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectTransform.rect.width);
            }

            rectTransform.pivot = new Vector2(.5f, 0f);
            // The panel starts at zero height until the first set of choices is laid out.
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
            rectTransform.anchoredPosition = Vector2.zero;
        }

        protected override void InternalSetButtons()
        {
            base.InternalSetButtons();

            int lastHeight = 0;
            for (int b = 0; b < buttons.Length; ++b)
            {
                if (buttons[b].gameObject.activeSelf)
                {
                    buttons[b].rectTransform.anchoredPosition = new Vector2(buttons[b].rectTransform.anchoredPosition.x, lastHeight);
                    // For heights 80 and 60 with a gap of 10, the buttons land at 0 and -90 and
                    // lastHeight ends at -160. Heights are truncated to whole numbers.
                    lastHeight -= (int)buttons[b].rectTransform.rect.height + m_between;
                }
            }

            // The final height includes the gap after the last button, so the example gives 160.
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Abs(lastHeight));
        }
    }
}
