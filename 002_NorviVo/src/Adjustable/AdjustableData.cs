/*
 * Serializable settings records that configure template components. Each class holds plain
 * properties plus a constructor that sets their defaults, and most carry CustomDataAttribute
 * naming the component type they go with. The records form a hierarchy, so a derived record such
 * as MobileButtonsData also carries every property of ButtonsData and AnimationData.
 * ConfigurationFactory reads such records from the engine settings and passes them, typed as
 * AdjustableObjectData, to each component's Initialize.
 */
using UnityEngine;
using System;
using NorviVo.Engine;
using NorviVo.Template.Classic;
using NorviVo.Template.Classic.BackgroundAnimations;

namespace NorviVo.Adjustable
{
    /// <summary>
    /// Base record for ButtonsData and FlowData; it has no component attribute of its own. The
    /// constructor creates the curve, so a new instance never starts with a null curve.
    /// </summary>
    [Serializable]
    public class AnimationData : AdjustableObjectData
    {
        public AnimationData()
        {
            serializableCurve = new Custom.Serialization.SerializableAnimationCurve();
        }

        /// <summary>
        /// Stores a Type, not an instance.
        /// </summary>
        public Type animation { get; set; }
        public float duration { get; set; }
        public Custom.Serialization.SerializableAnimationCurve serializableCurve { get; set; }
    }
    
    [Serializable]
    [CustomDataAttribute(typeof(BackgroundAnimation))]
    public class BackgroundAnimationData : AdjustableObjectData
    {
        /// <summary>
        /// The curve is created here, so BackgroundSlideData and any other subclass start with a
        /// non-null curve.
        /// </summary>
        public BackgroundAnimationData()
        {
            curve = new Custom.Serialization.SerializableAnimationCurve();
        }
        
        public float duration { get; set; }
        public Custom.Serialization.SerializableAnimationCurve curve { get; set; }
    }
    
    /// <summary>
    /// Inherits start, animation and data from BackgroundItemData and adds a name and fade settings
    /// on top.
    /// </summary>
    [Serializable]
    [CustomDataAttribute(typeof(Background))]
    public class BackgroundData : BackgroundItemData
    {
        public BackgroundData()
        {
            fadeCurve = new Custom.Serialization.SerializableAnimationCurve();
        }
        
        public string nameObj { get; set; }
		
		public float fadeDuration { get; set; }
		public Custom.Serialization.SerializableAnimationCurve fadeCurve { get; set; }
    }
    
    [Serializable]
    [CustomDataAttribute(typeof(BackgroundItem))]
    public class BackgroundItemData : AdjustableObjectData
    {
        public BackgroundItemData()
        {
        }
        
        public string start { get; set; }

        public Type animation { get; set; }
        /// <summary>
        /// Declared as the base record, so it can also hold a BackgroundSlideData.
        /// </summary>
        public BackgroundAnimationData data { get; set; }
    }
    
    [Serializable]
    [CustomDataAttribute(typeof(Slide))]
    public class BackgroundSlideData : BackgroundAnimationData
    {
        public BackgroundSlideData()
        {
        }
        
        /// <summary>
        /// The only property this subclass adds to the duration and curve of
        /// BackgroundAnimationData.
        /// </summary>
        public bool startOutsideScreen { get; set; }
    }
          
	[Serializable]
	[CustomDataAttribute(typeof(Buttons))]
	public class ButtonsData : AnimationData
	{
		public ButtonsData()
		{
			// Starts empty rather than null; MobileButtonsData inherits this default.
			templatePath = string.Empty;
		}

        public string templatePath { get; set;}
		public int buttonsNumber { get; set;}
		public int topPadding { get; set;}
		public int bottomPadding { get; set;}
	}

	[Serializable]
	public class FlowData : AnimationData
	{
		public FlowData()
		{
		}
	}

	[Serializable]
	[CustomDataAttribute(typeof(GameLoader))]
	public class GameLoaderData : AdjustableObjectData
	{
		public GameLoaderData()
		{
			// Defaults are 4 for startMaxPunchlines and an empty, non-null file; player and lang
			// start at 0.
			startMaxPunchlines = 4;
			file = string.Empty;
		}

		public string file { get; set; }
		public int player { get; set;}
		public int lang { get; set;}
		public int startMaxPunchlines {get; set;}
		public bool removeSaveAtStart { get; set;}
	}

	[Serializable]
	[CustomDataAttribute(typeof(KinematicsLoader))]
	public class KinematicsLoaderData : AdjustableObjectData
	{
		public KinematicsLoaderData()
		{
		}

		public int padding {get; set;}
		public string prefab { get; set; }
		public float fadeDuration { get; set; }
	}

	[Serializable]
	[CustomDataAttribute(typeof(MobileButtons))]
	public class MobileButtonsData : ButtonsData
	{
		public MobileButtonsData()
		{
		}
		
		/// <summary>
		/// Added to the padding and count properties inherited from ButtonsData.
		/// </summary>
		public int betweenButtons { get; set;}
	}

	[Serializable]
	[CustomDataAttribute(typeof(MobileFlow))]
	public class MobileFlowData : FlowData
	{
		public MobileFlowData()
		{
			style = string.Empty;
			displayOnlyLast = false;
		}

		public string style { get; set; }
		public bool displayOnlyLast { get; set; }
	}

	/// <summary>
	/// Adds no properties; the attribute ties the UIManagerData settings to MobileUIManager.
	/// </summary>
	[Serializable]
	[CustomDataAttribute(typeof(MobileUIManager))]
	public class MobileUIManagerData : UIManagerData
	{
		public MobileUIManagerData()
		{
		}
	}

	[Serializable]
	[CustomDataAttribute(typeof(MusicManager))]
	public class MusicManagerData : AdjustableObjectData
	{
		public MusicManagerData()
		{
			// Applies unless a loaded record sets another value.
			crossFadeDuration = 5.0f;
		}
		
		public float crossFadeDuration { get; set; }
	}

	[Serializable]
	public class UIManagerData : AdjustableObjectData
	{	
		/// <summary>
		/// A public field, unlike the other members here, which are properties. It starts as an
		/// empty array, not null, so code can iterate it without a null check.
		/// </summary>
		public string[] feedbacks;

		public UIManagerData()
		{
			feedbacks = new string[0];
		}

		public int margin { get;set; }
        public bool tapToHide { get; set;}
        public string inputRequiredFeedback { get; set;}
	}
}
