/*
 * Two array wrappers: ObjectsContainer holds loaded objects and Story's per-file persistent data,
 * and FictionObjectsContainer is the protobuf form that Story unwraps into one.
 */
using ProtoBuf;
using System;

namespace NorviVo.Engine
{
    [Serializable]
    public sealed class ObjectsContainer
    {
        public object[] objects { get; set; }


        public ObjectsContainer()
        {
            // Starts with an empty array rather than null.
            objects = new object[0];
        }

        public ObjectsContainer(object[] objects)
        {
            this.objects = objects;
        }
    }

    [ProtoContract]
    public sealed class FictionObjectsContainer
    {
        [ProtoMember(1)]
        public FictionObject[] objs { get; set; }


        public FictionObjectsContainer()
        {
            objs = new FictionObject[0];
        }

        public FictionObjectsContainer(FictionObject[] objs)
        {
            this.objs = objs;
        }
    }
}
