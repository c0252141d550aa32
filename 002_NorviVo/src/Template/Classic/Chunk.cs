/*
 * A Chunk is a fixed-size block of the message flow. It records what was added to it and has child
 * objects only while it is on screen. AddObject stacks a real object downward and stores its type,
 * content and skin; SimulateAddObject only grows the height and stores the record. Each Update
 * compares visibility with the last state. Entering the screen rebuilds every stored item through
 * MessagesCreator and the ObjectsPooler and raises onEnterScreen; leaving it hands all children
 * back to the pooler. Initialize must run before anything is added, because it creates the record
 * array.
 */
using UnityEngine;
using System;

using Helper.Utilities;

namespace NorviVo.Template.Classic
{
	public class Chunk : MonoBehaviour 
	{
		/// <summary>
		/// Pixels of slack past the screen edges before the chunk counts as off screen.
		/// </summary>
		private const int m_safetyMargin = 20;

		private MessagesCreator m_creator;

		private Message[] m_messages;
		/// <summary>
		/// Next free slot in m_messages; it equals the array length once the chunk is full.
		/// </summary>
		private int m_current;

		private int m_id;

		public event Action onEnterScreen;

		private bool m_visible;
		private RectTransform m_rectTransform;
		public RectTransform rectTransform
		{
			get { return m_rectTransform; }
		}

		public bool visible
		{
			get { return m_visible; }
		}

		private void Awake()
		{
			m_rectTransform = GetComponent<RectTransform>();
			m_creator = FindObjectOfType<MessagesCreator>();
		}

		/// <summary>
		/// MobileFlow calls this on each chunk it takes from the pooler. It empties the records and
		/// marks the chunk not visible, so the next check treats an on-screen chunk as entering.
		/// </summary>
		public void Initialize(int length, int id)
		{
			m_current = 0;
			m_messages = new Message[length];
			m_visible = false;
			m_id = id;
            name = "Chunk_" + m_id;
		}

		public bool IsFull()
		{
			return m_current >= m_messages.Length;
		}

		public float AddObject(RectTransform obj, Vector3 margin, string[] infos)
		{
            // Updating visibility first means a chunk that has just come on screen rebuilds its
            // stored items before the new one is appended below them.
            UpdateVisible();
			return InternalAddObject(obj, margin, true, infos);
		}

        /// <summary>
        /// Returns how much the chunk grew. For example, height 100, margin (10, 5, 8) and a
        /// 40-tall object put the object at y -110 and make the chunk 155, returning 55.
        /// </summary>
        private float InternalAddObject(RectTransform obj, Vector3 margin, bool updateMessagesArray, string[] infos)
        {
            float oldHeight = rectTransform.rect.height;
            // Top anchors and pivot make the negative y below measure down from the chunk's top
            // edge.
            obj.anchorMin = new Vector2(obj.anchorMin.x, 1.0f);
            obj.anchorMax = new Vector2(obj.anchorMax.x, 1.0f);
            obj.pivot = new Vector2(obj.pivot.x, 1.0f);
            obj.SetParent(rectTransform);
            obj.localScale = Vector3.one;
            obj.anchoredPosition3D = Vector3.zero;
            float height = rectTransform.rect.height;
            height += margin.x;
            float horizontal = 0.0f;
            // A left-pivoted object is moved right by margin.z and a right-pivoted one left by it;
            // any other pivot gets no offset.
            if (obj.pivot.x == 0.0f)
                horizontal = margin.z;
            if (obj.pivot.x == 1.0f)
                horizontal = -margin.z;
            obj.anchoredPosition = new Vector2(horizontal, -height);
            float newHeight = height + obj.rect.height + margin.y;
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newHeight);
            // Rebuilds pass false, so re-stacking stored items does not record them a second time.
            if (updateMessagesArray)
            {
                string content = string.Empty;
                // infos holds the type, then the skin, then for pictures the sprite's resource
                // path; a message's text is read back from its Text child, and other types store
                // an empty content.
                switch (infos[0])
                {
                    case "Message":
                        content = obj.GetComponentInChildren<UnityEngine.UI.Text>().text;
                        break;
                    case "Picture":
                        content = infos[2];
                        break;
                }
                m_messages[m_current] = new Message(infos[0], content, infos[1]);
                m_current++;
            }
            return newHeight - oldHeight;
        }

		/// <summary>
		/// Records an item without creating it: the chunk grows by both margins plus the given
		/// height, and infos[2] is stored as the content whatever the type.
		/// </summary>
		public float SimulateAddObject(float height, Vector3 margin, string[] infos)
		{
            float oldHeight = rectTransform.rect.height;
            float newHeight = rectTransform.rect.height + margin.x + height + margin.y;
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newHeight);
            m_messages[m_current] = new Message(infos[0], infos[2], infos[1]);
            m_current++;
            return newHeight - oldHeight;
		}

		/// <summary>
		/// Uses m_safetyMargin on the y and y-minus-height values from ScreenRect, so a chunk just
		/// past an edge still counts as visible.
		/// </summary>
		public bool IsVisible()
		{
			Rect transform = ScreenRect(rectTransform);
			return !(transform.y < -m_safetyMargin
				|| transform.y - transform.height > Screen.height + m_safetyMargin);
		}

		private void Update()
		{
            UpdateVisible();
        }

        /// <summary>
        /// Runs both from Update and before each add; only a change of state triggers the rebuild
        /// or the release.
        /// </summary>
        private void UpdateVisible()
        {
            bool visible = IsVisible();
            if (visible && !m_visible)
                OnEnterScreen();
            else if (!visible && m_visible)
                OnExitScreen();
            m_visible = visible;
        }

		private void OnEnterScreen()
		{
            // The height goes back to zero because InternalAddObject stacks from the current
            // height; otherwise the rebuilt items would start below the old size.
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0.0f);
			for (int i = 0; i < m_messages.Length; i++)
			{
				// Slots not yet filled are null and are skipped.
				if (m_messages[i] == null) continue;
                Vector3 margin = Vector3.zero;
                RectTransform rectTransform = null;
				switch (m_messages[i].type)
				{
					case "Message":
                        rectTransform = m_creator.Create(ObjectsPooler.instance.Instantiate("Message"), m_messages[i].content, m_messages[i].skin,
                            (int)this.rectTransform.rect.width, out margin, false);
						break;
					case "Picture":
                        Sprite sprite = Resources.Load<Sprite>(m_messages[i].content);
                        rectTransform = m_creator.Create(ObjectsPooler.instance.Instantiate("Picture"), sprite, m_messages[i].skin,
                            (int)this.rectTransform.rect.width, out margin, false);
						break;
				}
                // Re-stacks with the margins the creator returns, without recording the item
                // again.
                InternalAddObject(rectTransform, margin, false, null);
			}
			// MobileFlow listens here to re-place every chunk after this one's height has been
			// rebuilt.
			if (onEnterScreen != null) onEnterScreen();
		}

		private void OnExitScreen()
		{
			// Goes from the last child down, so the indices still left to visit stay valid if a
			// child leaves the hierarchy.
			for (int i = transform.childCount - 1; i >= 0; i--)
                ObjectsPooler.instance.Destroy(transform.GetChild(i).gameObject);
		}

		/// <summary>
		/// Maps the transform's world position, and that position plus its scaled size, to screen
		/// points. The rect starts at the first point, and its size is the absolute difference
		/// between the two.
		/// </summary>
		public Rect ScreenRect(RectTransform transform)
        {
			Vector2 lowerLeft = RectTransformUtility.WorldToScreenPoint(Camera.main, transform.position);
			Vector2 upperRight = RectTransformUtility.WorldToScreenPoint(Camera.main, 
				transform.position + Vector3.Scale(transform.rect.size, transform.lossyScale));
			Vector2 size;
			size.x = Mathf.Abs(upperRight.x - lowerLeft.x);
			size.y = Mathf.Abs(upperRight.y - lowerLeft.y);
			return new Rect(lowerLeft, size);
		}
		
		/// <summary>
		/// Debug text with the visibility flag and the screen-space values IsVisible tests.
		/// </summary>
		public override string ToString()
		{
			string info = "Visible : " + m_visible;
			Rect test = ScreenRect(rectTransform);
			info += "\nTop Position : " + test.y;
			info += "\nBottom Position : " + (test.y - test.height);
			info += "\nRect Height : " + test.height;
			return info;
		}

		/// <summary>
		/// Record of one added item, enough to rebuild it: type is "Message" or "Picture", content
		/// is the text or the sprite's resource path, and skin is the skin name.
		/// </summary>
		private class Message
		{
			public Message(string type, string content, string skin)
			{
				this.type = type; this.content = content; this.skin = skin;
			}

			public string type {get; set;}
			public string content {get; set;}
			public string skin {get; set;}
		}
	}
}
