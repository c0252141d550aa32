/*
 * Serializable story header holding the player count that Story reads when loading.
 */
using ProtoBuf;
using System;

namespace NorviVo.Engine
{
    [Serializable]
    [ProtoContract]
    public class Infos
    {
        [ProtoMember(1)]
        public short players;
    }
}
