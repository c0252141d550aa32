/*
 * Plays a kinematic prefab between two fades. Initialize reads KinematicsLoaderData to set the
 * padding, text prefab and fade duration, then hides the loader. Load activates it, pauses the
 * Queue and starts the transition with InternalLoad as its callback; InternalLoad instantiates the
 * prefab, fits a text prefab into its Text/Graphic child and starts the Kinematic, whose
 * OnComplete calls UnLoad. UnLoad's transition leads to InternalUnLoad, which destroys the
 * instance, resumes the queue and rewinds, finally deactivating the loader. Load is ignored while
 * a recovery is running.
 */
using NorviVo.Adjustable;
using NorviVo.Utilities.Extensions;
using NorviVo.Engine;
using Helper.Animation;
using System;
using System.Collections;
using UnityEngine;

namespace NorviVo.Template.Classic
{
    public class KinematicsLoader : MonoBehaviour, IAdjustableObject, IRecoveryBehavior
    {
        #region Fields

        public AnimationBase transition    = null;

        /// <summary>
        /// Switched off once the kinematic is instantiated and back on after it is destroyed; the
        /// array and its entries must not be null, or SetObjectsActive throws.
        /// </summary>
        public GameObject[] toDeactivate   = null;

        private int         m_textPadding  = 0;

        private GameObject  m_textPrefab   = null;
        private string      m_path         = null;
        private GameObject  m_kinematic    = null;
        /// <summary>
        /// Load and InternalUnLoad set its pause flag so queued events do not advance while a
        /// kinematic plays.
        /// </summary>
        private Queue       m_queue        = null;

        /// <summary>
        /// True between OnStartRecovery and OnEndRecovery; Load checks it.
        /// </summary>
        private bool        m_recovery     = false;

        #endregion

        #region Messages

        void OnEnable()
        {
            // Load activates the object before touching m_queue, so this lookup has run by then;
            // with no Queue in the scene m_queue stays null and Load throws at the pause
            // assignment.
            if(m_queue == null)
            {
                m_queue = FindObjectOfType<Queue>();
            }
        }

        #endregion

        #region Methods

        public void Initialize(AdjustableObjectData data)
        {
            KinematicsLoaderData kinematicsData;

            try
            {
                // Data of another type is logged and ignored, leaving padding, prefab and
                // transition unset and the object's active state unchanged.
                kinematicsData = (KinematicsLoaderData)data;
            }
            catch (InvalidCastException error)
            {
                Debug.LogError(error.Message);
                return;
            }

            m_textPadding = kinematicsData.padding;
            // If nothing is found at this Resources path m_textPrefab is null and InternalLoad
            // fails at Instantiate.
            m_textPrefab = Resources.Load<GameObject>(kinematicsData.prefab);

            Hashtable parameters = new Hashtable();

            // The transition receives its duration through a Hashtable under the "Duration" key.
            parameters.Add("Duration", kinematicsData.fadeDuration);

            transition.Initialize(parameters);
            // The loader stays inactive until Load switches it on.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Called when recovery is started.
        /// </summary>
        public void OnStartRecovery()
        {
            m_recovery = true;
        }

        /// <summary>
        /// Called when recovery is ended.
        /// </summary>
        public void OnEndRecovery()
        {
            m_recovery = false;
        }

        public void Load(string path)
        {
            // During a recovery Load returns before activating, so no kinematic plays and the
            // queue is not paused.
            if(m_recovery == true)
            {
                return;
            }

            gameObject.SetActive(true);

            m_path = path;

            // The prefab is instantiated only in the transition callback, while the queue is
            // paused at once.
            transition.Play(InternalLoad);
            m_queue.pause = true;
        }

        public void UnLoad()
        {
            transition.Play(InternalUnLoad);
        }

        private void InternalLoad()
        {
            GameObject kinematicPrefab = Resources.Load<GameObject>(m_path);

            m_kinematic = Instantiate(kinematicPrefab);

            //Text padding
            RectTransform textMask = Instantiate(m_textPrefab).GetComponent<RectTransform>();
            // The kinematic prefab must have a child at Text/Graphic with a RectTransform, or this
            // line throws NullReferenceException.
            RectTransform graphics = m_kinematic.transform.FindChild("Text/Graphic").GetComponent<RectTransform>();

            textMask.SetParent(graphics);
            textMask.anchoredPosition3D = Vector3.zero;
            textMask.localScale = Vector3.one;

            // The text mask takes the graphic's size: an 800 by 200 graphic gives an 800 by 200
            // mask.
            textMask.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, graphics.rect.width);
            textMask.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, graphics.rect.height);
            // The text prefab needs a KinematicText among its children to receive the padding.
            textMask.GetComponentInChildren<KinematicText>().padding = m_textPadding;

            Canvas[]  canvases = m_kinematic.GetComponentsInChildren<Canvas>();

            for(int i = 0; i < canvases.Length; i++)
            {
                // Each Canvas in the instance is given the main camera as its world camera.
                canvases[i].worldCamera = Camera.main;
            }

            Kinematic kinematic = m_kinematic.GetComponent<Kinematic>();
            // Completion of the kinematic starts UnLoad, closing the cycle that Load opened.
            kinematic.OnComplete += UnLoad;

            // The path passed to Play is "Kinematics/" plus the prefab's name, with the current
            // language index.
            kinematic.Play("Kinematics/" + kinematicPrefab.name, Language.instance.index);

            SetObjectsActive(false);
            transition.Rewind();
        }

        private void InternalUnLoad()
        {
            Destroy(m_kinematic);
            // Assets are released and a collection is forced right after Destroy, while the
            // kinematic is gone and before the transition rewinds.
            Resources.UnloadUnusedAssets();

            GC.Collect();

            SetObjectsActive(true);

            m_queue.pause = false;
            // Deactivating the loader waits for this rewind to call OnTransitionComplete.
            transition.Rewind(OnTransitionComplete);
        }

        private void OnTransitionComplete()
        {
            gameObject.SetActive(false);
        }

        private void SetObjectsActive(bool value)
        {
            for(int i = 0; i < toDeactivate.Length; i++)
            {
                toDeactivate[i].SetActive(value);
            }
        }

        #endregion
    }
}
