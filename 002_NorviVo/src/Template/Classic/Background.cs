/*
 * Shows a background image and runs a scene-change sequence around each animated transition. Awake
 * builds a lookup from background names to localized display names out of an XML resource.
 * Initialize creates the name banner and configures the fade animation. On a change the queue is
 * paused, the character layer is hidden and its path saved, and the fade plays. OnSwitch shows the
 * banner and rewinds the fade, and OnComplete unpauses the queue. The next WaitForInput callback
 * with false restores the saved character, hides the banner and fade, and unsubscribes.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using NorviVo.Adjustable;
using System.Collections.Generic;
using System;
using Helper.Animation;
using Helper.Utilities;

namespace NorviVo.Template.Classic
{
    public class Background : BackgroundItem
    {
        public BackgroundItem character;
        public AnimationBase fade;
        public OnOffEvent hideEvent;

        /// <summary>
        /// Found in Start, so OnChange, OnComplete and OnInput rely on Start having run before any
        /// animated change.
        /// </summary>
        private Queue m_queue;
        private GameObject m_nameObj;
        private BackgroundName m_name;
        /// <summary>
        /// Path the character showed before the change; it is read before Hide because Hide clears
        /// the character's last path.
        /// </summary>
        private string m_copy;
        private bool m_useFade;
        /// <summary>
        /// Stays null when the Data/Backgrounds resource is missing; OnSwitch then shows an empty
        /// name.
        /// </summary>
        private Dictionary<string, string> m_names;

        protected override void Awake()
        {
            base.Awake();

            TextAsset names = Resources.Load<TextAsset>("Data/Backgrounds");
            if (names != null)
            {
                m_names = new Dictionary<string, string>();

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(names.text);
                XmlNode container = xmlDoc.SelectSingleNode("/Container/content");

                foreach (XmlNode nameNode in container)
                {
                    // XPath positions start at 1, so language index 0 picks the first string under
                    // values. A repeated key makes Add throw.
                    m_names.Add(nameNode["key"].InnerText, nameNode.SelectSingleNode("values/string[" + (Language.instance.index + 1) + "]").InnerText);
                }
            }
        }

        protected virtual void Start()
        {
            m_queue = FindObjectOfType<Queue>();
        }

        protected void OnDisable()
        {
            if (m_queue != null)
            {
                m_queue.WaitForInput -= OnInput;
            }
        }

        public override void Initialize(AdjustableObjectData data)
        {
            base.Initialize(data);

            BackgroundData backData;
            // On a wrong data type it logs and returns, but base.Initialize has already loaded the
            // start image.
            try { backData = (BackgroundData)data; }
            catch (InvalidCastException e) { Debug.LogError(e.Message); return; }

            GameObject nameObj = Resources.Load(backData.nameObj) as GameObject;
            if (nameObj != null)
            {
                m_nameObj = Instantiate(nameObj) as GameObject;
                RectTransform nameRectTrans = m_nameObj.GetComponent<RectTransform>();
                // The banner becomes a sibling of this background and is stretched to its parent's
                // full width and height.
                nameRectTrans.SetParent(rectTransform.parent);

                nameRectTrans.anchoredPosition3D = Vector3.zero;
                nameRectTrans.localScale = Vector3.one;
                nameRectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ((RectTransform)rectTransform.parent).rect.width);
                nameRectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ((RectTransform)rectTransform.parent).rect.height);

                m_name = nameRectTrans.GetComponentInChildren<BackgroundName>();
                // Kept hidden until the first animated switch reveals it.
                m_nameObj.SetActive(false);
            }

            Hashtable animInitialization = new Hashtable();
            animInitialization.Add("Duration", backData.fadeDuration);
            animInitialization.Add("Curve", backData.fadeCurve.curve);
            fade.Initialize(animInitialization);
            fade.gameObject.SetActive(false);

            // A zero fade duration turns the fade off for every later change, switch and input.
            m_useFade = backData.fadeDuration != 0;
        }

        public override void OnEndRecovery()
        {
            // Set before the base call so that a path deferred during recovery is applied with an
            // instant swap instead of the pause, hide and fade sequence.
            noTransition = true;

            base.OnEndRecovery();
        }

        protected override void OnChange(UnityEngine.Object obj)
        {
            // The first image loaded in Initialize and no-transition swaps skip the pause, hide
            // and fade sequence.
            if (!initialize && !noTransition)
            {
                m_queue.pause = true;

                m_copy = character.last;
                character.Hide();

                if (m_useFade)
                {
                    fade.gameObject.SetActive(true);
                    fade.Play();
                }

                hideEvent.Execute(false);
                // Removed again in OnInput, so each animated change waits for exactly one false
                // input.
                m_queue.WaitForInput += OnInput;
            }

            base.OnChange(obj);
        }

        protected override void OnSwitch()
        {
            base.OnSwitch();

            if (m_nameObj != null)
            {
                m_nameObj.SetActive(true);
                if (m_name != null)
                {
                    // Looks up currentName, the loaded object's name, not its resource path.
                    m_name.Set(m_names != null && m_names.ContainsKey(currentName) ? m_names[currentName] : string.Empty);
                }
            }
            
            if (m_useFade)
            {
                fade.Rewind();
            }

            GC.Collect();
        }

        protected override void OnComplete()
        {
            base.OnComplete();

            // Releases the pause set in OnChange once the transition animation finishes.
            m_queue.pause = false;
        }

        protected virtual void OnInput(bool value)
        {
            // A true value is ignored, so the subscription stays in place until a false arrives.
            if (!value)
            {
                if (m_nameObj != null)
                {
                    m_nameObj.SetActive(false);
                }

                character.Change(m_copy);
                hideEvent.Execute(true);

                if (m_useFade)
                {
                    fade.gameObject.SetActive(false);
                }

                m_queue.WaitForInput -= OnInput;
            }
        }
    }
}
