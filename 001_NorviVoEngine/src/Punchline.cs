/*
 * A story node carrying text: GetText returns the stored text as is, or passed through
 * FictionRegex.Substitute when it is flagged dynamic, and ToString gives the same text.
 */
using ProtoBuf;
using System;
using UnityEngine;

namespace NorviVo.Engine
{
    [Serializable]
    [ProtoContract]
    public class Punchline : Node
    {
        /// <summary>
        /// Member numbers 1 to 3 here do not clash with FictionObject's, since protobuf-net keeps
        /// each subtype's fields in its own message.
        /// </summary>
        [ProtoMember(1)]
        public bool neutral { get; set; }


        [ProtoMember(2)]
        string m_text;
        [ProtoMember(3)]
        bool m_hasDynamicText;


        public Punchline() : base()
        {
            m_text = string.Empty;
        }


        /// <summary>
        /// Retrieve the text of this punchline.
        /// </summary>
        /// <returns></returns>
        public virtual string GetText()
        {
            if (!m_hasDynamicText)
            {
                return m_text;
            }
            else
            {
                return FictionRegex.Substitute(m_text);
            }
        }

        public override string ToString()
        {
            return GetText();
        }
    }
}
