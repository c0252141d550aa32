/*
 * Concrete FictionObject subclass that adds no members; Punchline derives from it.
 */
using ProtoBuf;
using System;
using UnityEngine;

namespace NorviVo.Engine
{
    [Serializable]
    [ProtoContract]
    public class Node : FictionObject
    {
    }
}
