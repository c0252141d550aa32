using ProtoBuf;
using System;
using UnityEngine;

namespace NorviVo.Engine.Effects
{
    /// <summary>
    /// Something a fiction object does when selected, at once or after some player-input turns.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public abstract class Effect
    {
        /// <summary>
        /// Number of player-input selections to wait before playing; 0 plays at once.
        /// </summary>
        [ProtoMember(1)]
        public byte delayed { get; set; }

        [NonSerialized]
        IStory m_story;


        public virtual void Initialize(IStory story, int language)
        {
            m_story = story;
        }

        /// <summary>
        /// Plays the effect, or hands it to the story's queue when delayed; the queue calls it
        /// back with fromQueue set once the delay is over.
        /// </summary>
        public void Play(bool fromQueue = false)
        {
            if (delayed > 0 && !fromQueue)
            {
                m_story.AddEffectToQueue(this);
            }
            else
            {
                Behavior();
            }
        }

        protected virtual void Behavior()
        {
            Debug.Log("Effect : " + GetType().Name);
        }
    }
}
