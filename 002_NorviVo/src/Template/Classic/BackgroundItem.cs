/*
 * Loads an image from Resources by path and passes it to a BackgroundAnimation component added at
 * Initialize. Change skips a path that is already shown, and during recovery it only records the
 * path, which OnEndRecovery then loads. The first load goes through Set, a no-transition swap
 * through NoTransition, and any other change through MakeTransition with the OnSwitch and
 * OnComplete hooks that subclasses override.
 */
using UnityEngine;
using NorviVo.Adjustable;
using System;

namespace NorviVo.Template.Classic
{
    [RequireComponent(typeof(RectTransform))]
    public class BackgroundItem : MonoBehaviour, IAdjustableObject, IRecoveryBehavior
    {
        private RectTransform m_rectTransform;
        /// <summary>
        /// Becomes true the first time a path loads as a Texture2D, and nothing here sets it back,
        /// so every later path is loaded as a Sprite.
        /// </summary>
        private bool m_sprite;
        /// <summary>
        /// Empty means nothing counts as shown, so the next Change loads even a path seen before.
        /// </summary>
        private string m_last;
        private bool m_initialize;
        private bool m_noTransition;
        private bool m_recovery;
        /// <summary>
        /// Holds only the latest path requested during recovery.
        /// </summary>
        private string m_toLoadAfterRecovery;
        private string m_currentName;
        private BackgroundAnimation m_animation;
        
        protected string eventName;

        public bool spriteMode
        {
            get { return m_sprite; }
        }

        public RectTransform rectTransform
        {
            get { return m_rectTransform; }
        }

        public string currentName
        {
            get { return m_currentName; }
        }

        public string last
        {
            get { return m_last; }
        }

        protected bool initialize
        {
            get { return m_initialize; }
        }

        protected bool noTransition
        {
            get { return m_noTransition; }
            set { m_noTransition = value; }
        }

        protected virtual void Awake()
        {
            m_rectTransform = GetComponent<RectTransform>();
            m_last = string.Empty;
            m_initialize = true;
        }

        public virtual void Initialize(AdjustableObjectData data)
        {
            BackgroundItemData itemData;
            try { itemData = (BackgroundItemData)data; }
            catch (InvalidCastException e) { throw e; }

            // The component type comes from the data. The as cast leaves null when the added
            // component is not a BackgroundAnimation, and the Initialize call is then skipped.
            m_animation = gameObject.AddComponent(itemData.animation) as BackgroundAnimation;
            if (m_animation != null)
	        {
                m_animation.Initialize(itemData.data);
	        }
            
            // The initialize flag set in Awake is still true here, so this first image goes
            // through Set with no transition.
            Change(itemData.start);
        }

        public virtual void OnStartRecovery()
        {
            m_recovery = true;
        }

        public virtual void OnEndRecovery()
        {
            m_recovery = false;

            if (!string.IsNullOrEmpty(m_toLoadAfterRecovery))
            {
                Change(m_toLoadAfterRecovery);
                m_toLoadAfterRecovery = null;
            }
        }

        public void Change(string path)
        {
            // Repeated calls overwrite each other; for example, Change("a") then Change("b")
            // during recovery loads only b afterwards.
            if (m_recovery)
            {
                m_toLoadAfterRecovery = path;
                return;
            }

            if (m_last == path)
            {
                return;
            }

            UnityEngine.Object obj;
            if (m_sprite)
            {
                obj = Resources.Load<Sprite>(path);
            }
            else
            {
                obj = Resources.Load(path);
                // A plain load of an image gives a Texture2D, so the path is loaded again as a
                // Sprite and sprite mode is switched on.
                if (obj is Texture2D)
                {
                    obj = Resources.Load<Sprite>(path);
                    m_sprite = true;
                }
            }

            // When loading fails, m_last and the current image stay as they were.
            if (obj != null)
            {
                m_last = path;
                m_currentName = obj.name;
                OnChange(obj);
            }
        }

        public void Hide()
        {
            if (m_animation != null)
            {
                m_animation.Rewind();
            }
            // Clearing the path lets a later Change with the same path load it again.
            m_last = string.Empty;
        }

        protected virtual void OnChange(UnityEngine.Object obj)
        {
            // The branches are checked in order: the first load wins over noTransition, and
            // noTransition is cleared once it has been used.
            if (m_initialize)
            {
                m_animation.Set(obj);
                m_initialize = false;
            }
            else if (m_noTransition)
            {
                m_animation.NoTransition(obj);
                m_noTransition = false;
            }
            else
            {
                m_animation.MakeTransition(obj, OnSwitch, OnComplete);
            }
        }

        protected virtual void OnSwitch() { }
        protected virtual void OnComplete() { }
    }
}
