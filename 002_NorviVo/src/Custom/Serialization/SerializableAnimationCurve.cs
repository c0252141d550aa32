/*
 * Holds an AnimationCurve as an array of plain key structs, which binary serialization can save,
 * and rebuilds the curve on demand. Each get of curve makes a new AnimationCurve, so changes to it
 * are kept only once it is assigned back.
 */
using System;
using UnityEngine;

namespace Custom.Serialization
{
    /// <summary>
    /// An AnimationCurve kept as plain keys, so that binary serialization can save it. A new one
    /// is linear from (0, 0) to (1, 1).
    /// </summary>
    [Serializable]
    public class SerializableAnimationCurve
    {
        [Serializable]
        private struct Key
        {
            /// <summary>
            /// Only time, value and the two tangents are kept; the curve's other settings, such as
            /// its wrap modes, are lost on a round trip.
            /// </summary>
            public float time, value, inTangent, outTangent;
        }

        private Key[] m_keys;

        public SerializableAnimationCurve()
        {
            curve = AnimationCurve.Linear(0.0F, 0.0F, 1.0F, 1.0F);
        }

        public AnimationCurve curve
        {
            get
            {
                Keyframe[] keys = new Keyframe[m_keys.Length];

                for (int i = 0; i < keys.Length; i++)
                {
                    keys[i] = new Keyframe(m_keys[i].time, m_keys[i].value, m_keys[i].inTangent, m_keys[i].outTangent);
                }

                return new AnimationCurve(keys);
            }
            set
            {
                m_keys = new Key[value.keys.Length];

                for (int i = 0; i < m_keys.Length; i++)
                {
                    Keyframe key = value.keys[i];
                    m_keys[i] = new Key { time = key.time, value = key.value, inTangent = key.inTangent, outTangent = key.outTangent };
                }
            }
        }
    }
}
