/*
 * JsonUtility target shared by three invitation endpoints; each entry has an id, username, player
 * value, name and sender flag.
 */
using System;

namespace NorviVo.Network
{
    [Serializable]
    public class Invitations : NetworkData
    {
        [Serializable]
        public class Data
        {
            public string id;
            public string username;
            public int player;
            public string name;
            public bool sender;
        }

        public Data[] invitations;
    }
}
