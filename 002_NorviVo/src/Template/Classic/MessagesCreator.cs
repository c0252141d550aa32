/*
 * Styles pooled message and picture prefabs from named skins and computes the sizes and margins
 * the flow needs to stack them. Create fills a real object, applying anchor, colours, fonts and
 * optional skin animations. LightCreate returns the same height and margins for measuring, and for
 * pictures it needs no object at all. Skins are looked up by name in two serialized arrays, one
 * for text and one for pictures. Both paths return margins as a vector of top, bottom and
 * horizontal inset, which Chunk reads as x, y and z.
 */
using UnityEngine.Serialization;
using UnityEngine;
using UnityEngine.UI;

using System;

using Helper.Utilities;

namespace NorviVo.Template.Classic
{
	public class MessagesCreator : MonoBehaviour
	{
		/// <summary>
		/// Which side of the flow an item hugs; it sets anchors and pivot together, and Chunk
		/// insets left- and right-pivoted items by the horizontal margin.
		/// </summary>
		public enum Anchor
		{
			Center = 0,
			Right = 1,
			Left = 2
        }

		[Serializable]
		public class Skin : CoreSkin
		{
			public enum ExtraAnchor
            {
                BottomRight, BottomLeft, TopRight, TopLeft
            }

            [Header("Image")]
            public Sprite sprite;
            public Material material;

            [Header("Text")]
            public Font font;
            public Color backgroundColor = Color.white;
            public Material textMaterial;
            public int size = 14;
            public float lineSpacing = 1f;
            public TextAnchor textAnchor = TextAnchor.MiddleLeft;
            public Color textColor = Color.white;
            public FontStyle style;

            [Header("Text Layout")]
            public int leftPadding = 10;
			public int rightPadding = 10;
            public int topPadding = 10;
            public int bottomPadding = 10;
            /// <summary>
            /// Added to the bubble's height on top of both paddings.
            /// </summary>
            public int extraHeight = 5;

            [Header("Extra")]
            public Sprite extra;
            [ConditionalHide("extra", true)]
            public Material extraMaterial;
            [ConditionalHide("extra", true)]
            public ExtraAnchor extraAnchor = ExtraAnchor.BottomLeft;
            [ConditionalHide("extra", true)]
            public Vector2 extraSize = new Vector2(32f, 32f);
            [ConditionalHide("extra", true)]
            public int xPadding;
            [ConditionalHide("extra", true)]
            public int yPadding;
            [ConditionalHide("extra", true)]
            public int zRotation;
            [ConditionalHide("extra", true)]
            public Color extraColor = Color.white;
            [ConditionalHide("extra", true)]
            public bool affectMargin;
        }

		[Serializable]
		public class PictureSkin : CoreSkin
		{
			[Header("Picture")]
			public Material material;
            [Header("Frame")]
            public Sprite image;
			public Material frameMaterial;
        }

		/// <summary>
		/// Layout shared by both kinds: anchor, margins, the share of the flow width an item may
		/// take, and the animations added on creation.
		/// </summary>
		public class CoreSkin
		{
			public string name;
			[Header("Layout")]
			public Anchor anchor;
			public int topMargin;
			public int horizontalMargin;
			/// <summary>
			/// Fraction of the flow width the item may fill; for example, 0.8 of 500 allows 400.
			/// </summary>
			[Range(0.1f, 1.0f)] public float widthFactor = 0.8f;
            public int bottomMargin = 10;

            [Header("Animation")]
            public Animation[] animations;

            [Serializable]
            public class Animation
            {
                /// <summary>
                /// Resolved with Type.GetType, then added as a component and cast to SkinAnimation.
                /// </summary>
                public string type;
                public SkinAnimationData settings;
            }
        }

		/// <summary>
		/// FormerlySerializedAs lets values saved under the name m_skins load into this field.
		/// </summary>
		[FormerlySerializedAs("m_skins")]
		[SerializeField] private Skin[] m_messageSkins;
		[SerializeField] private PictureSkin[] m_pictureSkins;

        public Skin[] messageSkins
        {
            get { return m_messageSkins; }
        }

        public PictureSkin[] pictureSkins
        {
            get { return m_pictureSkins; }
        }

        /// <summary>
        /// Puts anchors and pivot on one point chosen by the skin's anchor. When animate is set, it
        /// adds and initializes one SkinAnimation component for each animation entry that has
        /// settings.
        /// </summary>
        private void CoreSetup(ref RectTransform transform, CoreSkin skin, bool animate)
		{
			switch (skin.anchor)
			{
				case Anchor.Center:
					// Center uses (0.5, 0.5); Right and Left move x to 1 or 0 and keep y at 0.5.
					transform.pivot = transform.anchorMax = transform.anchorMin = (Vector2.one * 0.5f);
					break;
				case Anchor.Right:
					transform.pivot = transform.anchorMax = transform.anchorMin = new Vector2(1f, 0.5f);
					break;
				case Anchor.Left:
					transform.pivot = transform.anchorMax = transform.anchorMin = new Vector2(0f, 0.5f);
					break;
			}
            if (animate)
            {
                for (int i = 0; i < skin.animations.Length; i++)
                {
                    // Entries without settings are skipped.
                    if (skin.animations[i].settings != null)
                    {
                        // The type name is resolved at run time, and each animation is initialized
                        // with its own settings asset.
                        SkinAnimation animation = (SkinAnimation)transform.gameObject.AddComponent(Type.GetType(skin.animations[i].type));
                        animation.Initialize(skin.animations[i].settings);
                    }
                }
            }
		}

        /// <summary>
        /// Skins the message prefab with the text; offset gets the margins: x above, y below, z
        /// inset.
        /// </summary>
        public RectTransform Create(GameObject prefab, string text, string skin, int width, out Vector3 offset, bool animate)
        {
            RectTransform transform = prefab.GetComponent<RectTransform>();
            // TextSetup does all the styling and sizing and returns the margins.
            offset = TextSetup(transform, LoadTextSkin(skin), text, width, animate);
            return transform;
        }

        /// <summary>
        /// Skins the picture prefab with the sprite; offset as in the text form.
        /// </summary>
        public RectTransform Create(GameObject prefab, Sprite sprite, string skin, int width, out Vector3 offset, bool animate)
        {
            RectTransform transform = prefab.GetComponent<RectTransform>();
            PictureSkin pictureSkin = LoadPictureSkin(skin);
            // The point anchors set here make the SetSizeWithCurrentAnchors calls below give the
            // exact size.
            CoreSetup(ref transform, pictureSkin, animate);

            // The picture is the root image; the frame is the child image above it.
            Image[] images = prefab.GetComponentsInChildren<Image>(true);
            images[0].sprite = sprite;
            images[0].material = pictureSkin.material;
            images[1].sprite = pictureSkin.image;
            images[1].material = pictureSkin.frameMaterial;
            // Without a frame sprite the frame image is disabled rather than drawn empty.
            images[1].enabled = pictureSkin.image != null;

            // Uses the same size function as LightCreate, so measured and built pictures match.
            Vector2 size = PictureSize(sprite, pictureSkin, width);
            transform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
            transform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
            offset = Margins(pictureSkin);
            return transform;
        }

        /// <summary>
        /// Measures the message on the given object without animating it; returns its height.
        /// </summary>
        public float LightCreate(GameObject message, string text, string skin, int width, out Vector3 offset)
        {
            RectTransform transform = message.GetComponent<RectTransform>();
            // Styles the given object just as Create does for text, with animations off, so the
            // height matches a later Create with the same text, skin and width.
            offset = TextSetup(transform, LoadTextSkin(skin), text, width, false);
            return transform.rect.height;
        }

        /// <summary>
        /// Measures the picture without any object; returns its height.
        /// </summary>
        public float LightCreate(Sprite sprite, string skin, int width, out Vector3 offset)
        {
            // No object is needed, because a picture's size depends only on the sprite, the skin's
            // width factor and the width.
            PictureSkin pictureSkin = LoadPictureSkin(skin);
            offset = Margins(pictureSkin);
            return PictureSize(sprite, pictureSkin, width).y;
        }

        /// <summary>
        /// The bubble takes the text's width, up to its share of the flow, plus the paddings.
        /// </summary>
        private Vector3 TextSetup(RectTransform transform, Skin skin, string content, int width, bool animate)
        {
            CoreSetup(ref transform, skin, animate);

            Image background = transform.GetComponent<Image>();
            background.sprite = skin.sprite;
            background.material = skin.material;
            background.color = skin.backgroundColor;

            Text text = transform.GetComponentInChildren<Text>();
            text.font = skin.font;
            text.material = skin.textMaterial;
            text.fontSize = skin.size;
            text.lineSpacing = skin.lineSpacing;
            text.alignment = skin.textAnchor;
            text.color = skin.textColor;
            text.fontStyle = skin.style;
            text.text = content;

            RectTransform textTransform = text.rectTransform;
            // Top-left anchors and pivot put the text box's origin at the bubble's top-left
            // corner, so the padding offsets position it.
            textTransform.anchorMin = textTransform.anchorMax = textTransform.pivot = Vector2.up;
            // The text takes its natural width, capped at the skin's share minus the paddings;
            // width 500, factor 0.8 and paddings of 10 and 10 cap it at 380.
            float textWidth = Mathf.Min(text.preferredWidth, width * skin.widthFactor - skin.leftPadding - skin.rightPadding);
            textTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textWidth);
            // The height is read after the width is set, so it reflects the wrapped lines.
            textTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, text.preferredHeight);
            textTransform.anchoredPosition = new Vector2(skin.leftPadding, -skin.topPadding);

            // The bubble is the text plus paddings: a 200 by 40 text with every padding 10 and
            // extraHeight 5 gives a 220 by 65 bubble.
            transform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textWidth + skin.leftPadding + skin.rightPadding);
            transform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
                text.preferredHeight + skin.topPadding + skin.bottomPadding + skin.extraHeight);

            Vector3 margins = Margins(skin);
            // Prefabs without an Extra child skip this step; otherwise the child is shown only
            // when the skin has an extra sprite.
            Transform extraTransform = transform.Find("Extra");
            if (extraTransform != null)
            {
                extraTransform.gameObject.SetActive(skin.extra != null);
                if (skin.extra != null)
                {
                    ExtraSetup(extraTransform.GetComponent<Image>(), skin, ref margins);
                }
            }

            return margins;
        }

        /// <summary>
        /// Places the extra image at its corner of the bubble; with affectMargin its height adds to
        /// the margin on that side.
        /// </summary>
        private void ExtraSetup(Image extra, Skin skin, ref Vector3 margins)
        {
            extra.sprite = skin.extra;
            extra.material = skin.extraMaterial;
            extra.color = skin.extraColor;

            // The two flags turn the four corners into anchor points, for example BottomLeft to
            // (0, 0) and TopRight to (1, 1).
            bool right = skin.extraAnchor == Skin.ExtraAnchor.BottomRight || skin.extraAnchor == Skin.ExtraAnchor.TopRight;
            bool top = skin.extraAnchor == Skin.ExtraAnchor.TopRight || skin.extraAnchor == Skin.ExtraAnchor.TopLeft;
            RectTransform transform = extra.rectTransform;
            transform.anchorMin = transform.anchorMax = transform.pivot = new Vector2(right ? 1f : 0f, top ? 1f : 0f);
            transform.sizeDelta = skin.extraSize;
            // The padding is added as given, so positive values move right and up from any corner.
            transform.anchoredPosition = new Vector2(skin.xPadding, skin.yPadding);
            transform.localEulerAngles = new Vector3(0f, 0f, skin.zRotation);

            // For example, a 32-tall extra image at a top corner raises a top margin of 5 to 37.
            if (skin.affectMargin)
            {
                if (top)
                    margins.x += skin.extraSize.y;
                else
                    margins.y += skin.extraSize.y;
            }
        }

        /// <summary>
        /// Packs the margins in the order Chunk reads them: x above, y below, z as the horizontal
        /// inset.
        /// </summary>
        private Vector3 Margins(CoreSkin skin)
        {
            return new Vector3(skin.topMargin, skin.bottomMargin, skin.horizontalMargin);
        }

        /// <summary>
        /// The picture keeps its aspect ratio and shrinks to its share of the flow.
        /// </summary>
        private Vector2 PictureSize(Sprite sprite, PictureSkin skin, int width)
        {
            // Never scales up: with width 500 and factor 0.8, a 1000-wide sprite scales by 0.4 to
            // 400 wide, while a 300-wide sprite stays 300.
            float scale = Mathf.Min(1f, width * skin.widthFactor / sprite.rect.width);
            return sprite.rect.size * scale;
        }

        /// <summary>
        /// Searches message skins only; picture skin names are not checked.
        /// </summary>
        public bool Exists(string skin)
        {
            for (int i = 0; i < m_messageSkins.Length; i++)
            {
                if (m_messageSkins[i].name == skin) return true;
            }
            return false;
        }

		/// <summary>
		/// The first match wins when names repeat, and an unknown name returns null.
		/// </summary>
		private Skin LoadTextSkin(string name)
		{
			for (int i = 0; i < m_messageSkins.Length; i++)
			{
				if (m_messageSkins[i].name == name)
					return m_messageSkins[i];
			}
			return null;
		}
		
		private PictureSkin LoadPictureSkin(string skin)
		{
			for (int i = 0; i < m_pictureSkins.Length; i++)
			{
				if (m_pictureSkins[i].name == skin)
					return m_pictureSkins[i];
			}
			return null;
		}
	}
}
