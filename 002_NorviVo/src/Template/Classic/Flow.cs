/*
 * Abstract base for a vertical flow that holds added UI objects, with an animation component
 * chosen by data. Initialize reads FlowData, adds the configured AnimationBase type to the object
 * and gives it the duration and curve. The shorter AddObject overloads call the three-argument
 * form; that form and SimulateAddObject do nothing here, so subclasses supply the layout.
 */
using UnityEngine;
using NorviVo.Adjustable;

using System;

namespace NorviVo.Template.Classic
{
	/// <summary>
	/// Flow.
	/// /!\ Includes multiple inheritance, because you can't have monobehaviour
	/// and another object at the same time, so interface is used.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public abstract class Flow : MonoBehaviour, IAdjustableObject, IFlow
	{
		private RectTransform m_rectTransform;
		public RectTransform rectTransform
		{
			get { return m_rectTransform; }
		}

		public AnimationBase animation {get; set;}

		protected virtual void Awake()
		{
			m_rectTransform = GetComponent<RectTransform>();
		}

        public virtual void Initialize(AdjustableObjectData data)
        {
			FlowData flow = null;
			// A wrong data type logs the cast message and leaves the flow without an animation.
			try { flow = (FlowData)data; }
			catch (InvalidCastException exception)
			{ Debug.LogError(exception.Message); return; }
            // The component type comes from the data, so one flow can use any AnimationBase
            // subtype.
            animation = gameObject.AddComponent(flow.animation) as AnimationBase;
            animation.Initialize(flow.duration, flow.serializableCurve.curve);
        }

		public virtual void AddObject(RectTransform obj)
		{
			// Vector2.zero widens to a zero Vector3 margin, and null infos go to the full
			// overload.
			AddObject(obj, Vector2.zero, null);
		}

		public virtual void AddObject(RectTransform obj, Vector3 margin)
		{
			AddObject(obj, margin, null);
		}

		public virtual void AddObject(RectTransform obj, params string[] infos)
		{
			AddObject(obj, Vector2.zero, infos);
		}

		public virtual void AddObject(RectTransform obj, Vector3 margin, params string[] infos)
		{

		}

		public virtual void SimulateAddObject(float height, Vector3 margin, params string[] infos)
		{

		}

        public virtual void MoveTo(Vector2 position)
		{
			rectTransform.anchoredPosition = position;
		}

        /// <summary>
        /// Here the move happens at once; MobileFlow overrides it to play the animation.
        /// </summary>
        public virtual void SmoothMoveTo(Vector2 position)
        {
			MoveTo(position);
        }

        /// <summary>
        /// The rect's height, which subclasses grow as objects are added.
        /// </summary>
        public virtual float GetHeight()
        {
            return m_rectTransform.rect.height;
        }
	}
}
