using NorviVo.Engine.Effects;
using ProtoBuf;
using System;
using UnityEngine;

namespace NorviVo.Engine
{
    /// <summary>
    /// Field numbers 1 to 8 are the wire layout; renumbering breaks already saved story files.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public abstract class FictionObject : IFictionObject
    {
        /// <summary>
        /// IDs of the childrens, indexed in stories.
        /// </summary>
        [ProtoMember(1)]
        public int[] children { get; set; }
        /// <summary>
        /// Hashed list of tags describing this object.
        /// </summary>
        [ProtoMember(2)]
        public Tag[] hashedTags { get; set; }
        /// <summary>
        /// List of counters stored, represented as hashed int wit their respective value.
        /// </summary>
        [ProtoMember(3)]
        public Counter[] counters { get; set; }
        /// <summary>
        /// Effects run in array order when the object is selected.
        /// </summary>
        [ProtoMember(4)]
        public Effect[] effects { get; set; }
        [ProtoMember(5)]
        public bool isPlayerInput { get; set; }
        /// <summary>
        /// Higher values sort first in MoveNext; equal values keep no guaranteed order.
        /// </summary>
        [ProtoMember(6)]
        public byte priority { get; set; }
        /// <summary>
        /// When true, one selection hides this object from every later choice list.
        /// </summary>
        [ProtoMember(7)]
        public bool onlyOnce { get; set; }
        [ProtoMember(8)]
        public PlayersMask mask { get; set; }

        /// <summary>
        /// Runtime state only; it is saved through PersistentData, not with the story file.
        /// </summary>
        [NonSerialized]
        bool m_used;


        public FictionObject()
        {
            m_used = false;
            priority = 0;
            onlyOnce = false;
            mask = new PlayersMask();
            // -1 sets all 32 bits, so by default every player sees this object.
            mask.value = -1;
        }


        public bool used => m_used;


        #region Initialization
        /// <summary>
        /// Loads and initialize this object.
        /// </summary>
        public virtual void Initialize(IStory story, int language)
        {
            if (effects != null)
            {
                for (int i = 0; i < effects.Length; i++)
                {
                    // Each effect gets the story and language before any runtime use.
                    effects[i].Initialize(story, language);
                }
            }
        }
        #endregion

        #region Runtime
        public void Select()
        {
            // Objects that are not onlyOnce are never marked used.
            if (onlyOnce)
            {
                m_used = true;
            }
        }

        /// <summary>
        /// Checks if the given tag hash is attached to this <see cref="FictionObject"/>
        /// For each tags in this object, if the hashValue passed in parameter is found and if it's not a banishment,
        /// then it returns true.
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public bool IsTaged(int tag)
        {
            if (hashedTags == null)
                return false;

            for (int i = 0; i < hashedTags.Length; i++)
            {
                // An inverse entry with the same hash is not a match, so banishment tags never
                // count here.
                if (!hashedTags[i].inverse && hashedTags[i].hash == tag)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if this fiction object has an higher priority than the one passed in parameter.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool HasPriorityOver(IFictionObject other)
        {
            // Strictly greater: equal priorities never report priority over each other.
            return priority > other.priority;
        }
        #endregion

        #region Persistency
        [Serializable]
        public struct PersistentData
        {
            public PersistentData(bool used)
            {
                this.used = used;
            }

            public bool used { get; set; }
        }

        public virtual object GetPersistentData()
        {
            return new PersistentData(used);
        }

        public virtual void SetPersistentData(object data)
        {
            // Throws if the data is not a PersistentData, so saved entries must come from
            // GetPersistentData.
            PersistentData persistentData = (PersistentData) data;
            m_used = persistentData.used;
        }
        #endregion
    }
}
