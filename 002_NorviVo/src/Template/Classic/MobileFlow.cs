/*
 * Lays out conversation items in a vertical column built from pooled Chunks of seven items each,
 * growing its own height by whatever each chunk reports. When displayOnlyLast is set, it also
 * moves the newest item into a separate Container with its own fade. The flow's own CanvasGroup is
 * then faded by m_fade in response to the parent ScrollRect's position. When a chunk enters the
 * screen and rebuilds, all chunks are re-stacked from the top and the flow's height is reset to
 * their sum. SmoothMoveTo plays the animation that Flow.Initialize added.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

using Helper.Utilities;
using Helper.Animation;

#pragma warning disable 0618

namespace NorviVo.Template.Classic
{
    public class MobileFlow : Flow
    {
        private Chunk m_current;
        private int m_id;
        /// <summary>
        /// Set from displayOnlyLast; every use of m_fade, m_container and m_last depends on it.
        /// </summary>
        private bool m_lastVisibleOnly;
        private CanvasFade m_fade;
        private RectTransform m_container, m_last;
        /// <summary>
        /// Previous vertical scroll value, used to tell the scrolling direction.
        /// </summary>
        private float m_lastValue;

        public override void Initialize(Adjustable.AdjustableObjectData data)
        {
            base.Initialize(data);
            Adjustable.MobileFlowData flow = null;
            try { flow = (Adjustable.MobileFlowData)data; }
            catch (InvalidCastException exception)
            { Debug.LogError(exception.Message); return; }
            // Both styles pin the pivot to the top middle; TopToBottom also stretches the flow
            // across its parent's top edge.
            switch (flow.style)
            {
                case "BottomToTop":
                    rectTransform.pivot = new Vector2(0.5f, 1.0f);
                    break;
                case "TopToBottom":
                    rectTransform.pivot = new Vector2(0.5f, 1.0f);
                    rectTransform.anchorMin = Vector2.up;
                    rectTransform.anchorMax = Vector2.one;
                    break;
            }
            // The flow starts empty, at zero height and on its anchor point.
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0.0f);
            rectTransform.anchoredPosition3D = Vector2.zero;
            m_lastVisibleOnly = flow.displayOnlyLast;
            if (m_lastVisibleOnly)
            {
                // The flow's own group starts invisible and lets raycasts pass through.
                CanvasGroup group = gameObject.AddComponent<CanvasGroup>();
                group.blocksRaycasts = false;
                group.alpha = 0.0f;
                // Settings handed to CanvasFade: 0.2 seconds, linear, towards alpha 1. The same
                // table with a target of 0 is reused for the container.
                Hashtable table = new Hashtable();
                table.Add("Duration", 0.2f);
                table.Add("Curve", AnimationCurve.Linear(0, 0, 1, 1));
                table.Add("Target", 1f);
                m_fade = gameObject.AddComponent<CanvasFade>();
                m_fade.Initialize(table);
                // The container fills the flow and has its own CanvasGroup that ignores the
                // parent's, so the latest item can show even while the flow's alpha is 0.
                m_container = new GameObject("Container").AddComponent<RectTransform>();
                m_container.SetParent(rectTransform);
                m_container.anchoredPosition3D = Vector3.zero;
                m_container.localScale = Vector3.one;
                m_container.anchorMin = Vector2.zero;
                m_container.anchorMax = Vector2.one;
                m_container.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectTransform.rect.size.x);
                m_container.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rectTransform.rect.size.y);
                group = m_container.gameObject.AddComponent<CanvasGroup>();
                group.blocksRaycasts = false;
                group.ignoreParentGroups = true;
                CanvasFade fade = group.gameObject.AddComponent<CanvasFade>();
                table["Target"] = 0f;
                fade.Initialize(table);
                // The OnOffEvent is searched among the parent's children; without one, nothing
                // triggers the container fade from here.
                OnOffEvent onOff = rectTransform.parent.GetComponentInChildren<OnOffEvent>();
                if (onOff != null)
                {
                    onOff.onOn.AddListener(fade.Rewind);
                    onOff.onOff.AddListener(fade.Play);
                }
                // Scroll changes drive the flow's own fade, so with displayOnlyLast on, the flow
                // must sit under a ScrollRect.
                ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
                scrollRect.onValueChanged.AddListener(OnScrollRectValueChanged);
            }
        }

        /// <summary>
        /// Makes a new chunk when there is none or the current one is full. The new chunk sits at
        /// the flow's current bottom, spans the flow's width and is hooked to ReplaceChunks.
        /// </summary>
        private Chunk GetChunk()
        {
            if (m_current == null || m_current.IsFull())
            {
                RectTransform transform = ObjectsPooler.instance.Instantiate("Chunk").GetComponent<RectTransform>();
                transform.SetParent(rectTransform);
                transform.anchoredPosition3D = Vector3.zero;
                transform.localScale = Vector3.one;
                transform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0.0f);
                transform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectTransform.rect.width);
                transform.anchoredPosition = (Vector2.down * rectTransform.rect.height);
                m_current = transform.GetComponent<Chunk>();
                // Each chunk gets the next id and room for seven items.
                m_current.Initialize(7, m_id++);
                m_current.onEnterScreen += ReplaceChunks;
            }
            return m_current;
        }

        public override void AddObject(RectTransform obj, Vector3 margin, params string[] infos)
        {
            base.AddObject(obj, margin, infos);
            // The item shown alone until now goes back into m_current, which is still the chunk it
            // was laid out in, and gets a MessageFadeOut before the new item is added.
            if (m_last != null)
            {
                m_last.SetParent(m_current.rectTransform);
                m_last.gameObject.AddComponent<MessageFadeOut>();
            }
            float height = GetChunk().AddObject(obj, margin, infos);
            // The flow grows by exactly the chunk's reported growth.
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rectTransform.rect.height + height);
            if (m_lastVisibleOnly)
            {
                // The new item moves into the container only after its space is reserved in the
                // chunk, keeping its world position.
                obj.SetParent(m_container);
                m_last = obj;
            }
        }

        public override void SimulateAddObject(float height, Vector3 margin, params string[] infos)
        {
            base.SimulateAddObject(height, margin, infos);
            // No object is created; the chunk records the item and the flow grows by the same
            // amount.
            height = GetChunk().SimulateAddObject(height, margin, infos);
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rectTransform.rect.height + height);
        }

        /// <summary>
        /// Re-stacks chunks in hierarchy order from y 0 downward. For example, chunks 300 and 200
        /// tall land at 0 and -300, and the flow becomes 500 tall, so a rebuilt chunk of a new
        /// height leaves no gap or overlap.
        /// </summary>
        private void ReplaceChunks()
        {
            Chunk[] chunks = GetComponentsInChildren<Chunk>();
            // With no chunks, nothing is placed and the height is left as it is.
            if (chunks.Length == 0) return;
            float position = 0.0f;
            for (int i = 0; i < chunks.Length; i++)
            {
                chunks[i].rectTransform.anchoredPosition = new Vector2(chunks[i].rectTransform.anchoredPosition.x, position);
                position -= chunks[i].rectTransform.rect.height;
            }
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -position);
        }

        public override void SmoothMoveTo(Vector2 position)
        {
            animation.Play(position);
        }

        private void OnScrollRectValueChanged(Vector2 value)
        {
            // Ignored while the flow is shorter than the screen.
            if (rectTransform.rect.height < Screen.height)
                return;
            // sign is 1 when the value fell since the last call or stayed the same, since
            // Mathf.Sign(0) is 1. The threshold is then 10% scaled by the screen-to-content ratio;
            // for example, 0.1 * 1000 / 4000 gives 0.025.
            int sign = (int)Mathf.Sign(m_lastValue - value.y);
            float threshhold = 0.0f;
            if (sign == 1)
            {
                threshhold = 0.1f * (Screen.height / rectTransform.rect.height);
            }
            // At or below the threshold m_fade is rewound, otherwise it is played; when sign is -1
            // the threshold is 0, so only the very bottom counts.
            if (value.y <= threshhold)
                m_fade.Rewind();
            else
                m_fade.Play();
            m_lastValue = value.y;
        }
    }
}
