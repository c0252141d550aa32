using UnityEngine.Serialization;
using UnityEngine;
using UnityEngine.UI;

using System;

using Helper.Utilities;

namespace NorviVo.Template.Classic
{
	public class MessagesCreator : MonoBehaviour
	{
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

		public class CoreSkin
		{
			public string name;
			[Header("Layout")]
			public Anchor anchor;
			public int topMargin;
			public int horizontalMargin;
			/// <summary>
			/// Fraction of the available width a message may take.
			/// </summary>
			[Range(0.1f, 1.0f)] public float widthFactor = 0.8f;
            public int bottomMargin = 10;

            [Header("Animation")]
            public Animation[] animations;

            [Serializable]
            public class Animation
            {
                public string type;
                public SkinAnimationData settings;
            }
        }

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
        /// The skin anchor sets pivot and anchors together, vertically centred.
        /// </summary>
        private void CoreSetup(ref RectTransform transform, CoreSkin skin, bool animate)
		{
			switch (skin.anchor)
			{
				case Anchor.Center:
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
                // Entries without settings are skipped; the type string must resolve to a
                // SkinAnimation component.
                for (int i = 0; i < skin.animations.Length; i++)
                {
                    if (skin.animations[i].settings != null)
                    {
                        // Type.GetType needs a name it can resolve, otherwise AddComponent gets
                        // null.
                        SkinAnimation animation = (SkinAnimation)transform.gameObject.AddComponent(Type.GetType(skin.animations[i].type));
                        animation.Initialize(skin.animations[i].settings);
                    }
                }
            }
		}

        /// <summary>
        /// Checks message skins only; picture skins are not searched.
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
		/// First exact name match wins; null when none matches.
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
