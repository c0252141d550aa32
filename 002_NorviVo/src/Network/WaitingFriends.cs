/*
 * JsonUtility target for the waiting friends list; each entry is a username with a sender flag.
 */
using System;

namespace NorviVo.Network
{
    [Serializable]
    public class WaitingFriends : NetworkData
    {
        [Serializable]
        public class Data
        {
            public string username;
            public bool sender;
        }

        public Data[] friends;
    }
}
