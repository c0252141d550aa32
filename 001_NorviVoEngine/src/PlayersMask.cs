/*
 * Wraps a 32-bit mask of players, bit i standing for player i, with -1 meaning every player and 0
 * none, and mirrors it in a BitArray for indexed lookups. The int is the serialized form, and the
 * setter keeps the BitArray in step with it.
 */
using ProtoBuf;
using System;
using System.Collections;

namespace NorviVo.Engine
{
    [Serializable]
    [ProtoContract]
    public sealed class PlayersMask : ICloneable
    {
        /// <summary>
        /// Setting the same value skips rebuilding the bit array. IsRequired keeps 0 in the data, so
        /// loading never falls back to the constructor's -1.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public int value
        {
            get { return m_value; }
            set
            {
                if (m_value != value)
                {
                    m_value = value;
                    // A one-int array gives a 32-bit BitArray, so players 0 to 31 are covered.
                    m_array = new BitArray(new int[] { m_value });
                }
            }
        }

        int m_value;
        BitArray m_array;


        public PlayersMask()
        {
            m_value = -1;
            m_array = new BitArray(new int[] { value });
        }

        public PlayersMask(PlayersMask other)
        {
            m_value = other.value;
            m_array = new BitArray(new int[] { m_value });
        }


        public object Clone()
        {
            return new PlayersMask(this);
        }

        /// <summary>
        /// Player -1 is affected by any mask, and players 32 and above never are. Example: value 5
        /// (bits 0 and 2) affects players 0 and 2.
        /// </summary>
        public bool AffectPlayer(int player)
        {
            return player == -1 || (player < 32 && m_array[player]);
        }

        public bool Nothing()
        {
            return value == 0;
        }

        public bool Everything()
        {
            return value == -1;
        }

        /// <summary>
        /// Players are numbered from 1 in the text: value 5 gives "Player 1, Player 3", -1 gives
        /// "All" and 0 gives "None".
        /// </summary>
        public override string ToString()
        {
            string str = string.Empty;
            bool isFull = true;

            for (int i = 0; i < m_array.Length; i++)
            {
                if (m_array[i])
                {
                    if (!string.IsNullOrEmpty(str))
                    {
                        str += ", ";
                    }
                    str += "Player " + (i + 1);
                }
                else
                {
                    isFull = false;
                }
            }

            if (isFull)
                str = "All";

            if (str == string.Empty)
                str = "None";

            return str;
        }
    }
}
