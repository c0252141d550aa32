/*
 * A serializable condition on a story counter: the counter named by hash must compare with value
 * through symbol, which defaults to equal to zero.
 */
using ProtoBuf;
using System;
using UnityEngine;

namespace NorviVo.Engine
{
    [Serializable]
    [ProtoContract]
    public sealed class Counter
    {
        [ProtoMember(1)]
        public int hash { get; set; }
        [ProtoMember(2)]
        public char symbol { get; set; }
        [ProtoMember(3)]
        public int value { get; set; }

        public Counter()
        {
            symbol = '=';
            value = 0;
        }


        /// <summary>
        /// The argument is the left operand: with symbol '&gt;' and value 3, CompareTo(5) is true
        /// and CompareTo(3) is false; any symbol outside the five cases fails.
        /// </summary>
        public bool CompareTo(int value)
        {
            switch (symbol)
            {
                case '=':
                    return value == this.value;
                case '>':
                    return value > this.value;
                case '<':
                    return value < this.value;
                case '≥':
                    return value >= this.value;
                case '≤':
                    return value <= this.value;
                default:
                    return false;
            }
        }
    }
}
