/*
 * Switches background music by cross-fading between two AudioSources, each with its own
 * VolumeFade, and m_current is the audible one. Change loads a clip onto the idle source and swaps
 * to it. The new clip either loops or, for an interlude, plays once before the music fades back to
 * the previous source. During recovery playback stops, looped requests wait for OnEndRecovery and
 * interludes are dropped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Helper.Animation;
using NorviVo.Adjustable;

namespace NorviVo.Template.Classic
{
    public class MusicManager : MonoBehaviour, IAdjustableObject, IRecoveryBehavior
    {
        [SerializeField]
        private AudioSource     m_source1;
        [SerializeField]
        private AudioSource     m_source2;

        private VolumeFade m_fade1;
        private VolumeFade m_fade2;

        private AudioSource     m_current;
        private bool            m_recovery;

        private string          m_toLoadAfterRecovery;

        public enum Mode
        {
            Loop,
            Interlude
        }

        private void Awake()
        {
            this.m_fade1 = this.m_source1.GetComponent<VolumeFade>();
            this.m_fade2 = this.m_source2.GetComponent<VolumeFade>();

            // Source 1 starts as current, so the first Change fades in source 2.
            this.m_current = this.m_source1;
        }

        public void Initialize(AdjustableObjectData data)
        {
            MusicManagerData animationData = null;

            // A wrong data type logs the cast error and returns before either fade is initialised.
            try
            {
                animationData = (MusicManagerData)data;
            }
            catch (System.InvalidCastException ice)
            {
                Debug.LogError(ice.Message);
                return;
            }

            Hashtable hash = new Hashtable();
            // Both fades share one cross-fade duration.
            hash.Add("Duration", animationData.crossFadeDuration);

            this.m_fade1.Initialize(hash);
            this.m_fade2.Initialize(hash);
        }

        public void OnStartRecovery()
        {
            this.m_recovery = true;
            // Only the current source is stopped and restarted here.
            this.m_current.Stop();
        }

        public void OnEndRecovery()
        {
            this.m_recovery = false;

            // OnStartRecovery stopped the current source, so with no deferred request Play starts
            // the current clip again from its beginning.
            if (string.IsNullOrEmpty(this.m_toLoadAfterRecovery))
            {
                this.m_current.Play();
                return;
            }

            AudioClip clip = Resources.Load<AudioClip>(this.m_toLoadAfterRecovery);
            this.m_toLoadAfterRecovery = null;

            if (clip == null || clip.name == this.m_current.clip.name)
            {
                return;
            }

            this.m_current.clip = clip;
            this.m_current.Play();
        }

        public void Change(string path, Mode mode)
        {
            // Any pending interlude return is cancelled first, so an earlier interlude that ends
            // later cannot undo this change.
            this.StopCoroutine("InterludeCoroutine");

            if (this.m_recovery)
            {
                if (mode != Mode.Interlude)
                {
                    // Only the latest looped path is kept, and it replaces any earlier one.
                    this.m_toLoadAfterRecovery = path;
                }

                return;
            }

            AudioClip clip = Resources.Load<AudioClip>(path);

            // Clips are compared by name, so a different asset with the same name counts as
            // already playing.
            if (clip == null || clip.name == this.m_current.clip.name)
            {
                return;
            }

            // The new clip goes to the idle source, and the current clip stays on the other source
            // to fade out.
            if (this.m_current == this.m_source1)
            {
                this.m_source2.clip = clip;
            }
            else
            {
                this.m_source1.clip = clip;
            }

            this.ApplyChange();

            // The mode applies to the new current source after the swap. For example, source 1
            // plays A, and Change(B, Interlude) puts B on source 2, swaps and plays B once. When B
            // ends, ApplyChange fades back to source 1, which restarts A.
            switch (mode)
            {
                case Mode.Loop:
                    this.m_current.loop = true;
                    break;
                case Mode.Interlude:
                    this.m_current.loop = false;
                    this.StartCoroutine("InterludeCoroutine");
                    break;
            }
        }

        private void ApplyChange()
        {
            // Moving to source 2 runs both fades forward, and moving back rewinds both. The stop
            // callback goes to the fade of the source being left, so that source stops once its
            // fade finishes.
            if (this.m_current == this.m_source1)
            {
                this.m_source2.Play();
                this.m_fade1.Play(() => this.m_source1.Stop());
                this.m_fade2.Play();
            }
            else
            {
                this.m_source1.Play();
                this.m_fade1.Rewind();
                this.m_fade2.Rewind(() => this.m_source2.Stop());
            }

            this.m_current = this.m_current == this.m_source1 ? this.m_source2 : this.m_source1;
        }

        private System.Collections.IEnumerator InterludeCoroutine()
        {
            // Checks once per frame; isPlaying turns false when the non-looping clip ends.
            while (this.m_current.isPlaying)
            {
                yield return null;
            }

            this.ApplyChange();
        }
    }
}
