/*
 * JsonUtility target for the friends list; each entry holds a username and two flags, confirmed
 * and waiting.
 */
using System;

namespace NorviVo.Network
{
    [Serializable]
    public class Friends : NetworkData
    {
        [Serializable]
        public struct Data
        {
            public string username;
            public bool confirmed;
            public bool waiting;
        }

        public Data[] friends;
    }
}
