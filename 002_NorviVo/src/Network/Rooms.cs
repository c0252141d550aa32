/*
 * JsonUtility target for the room list; each entry holds an id, a username, two names and a player
 * value.
 */
using System;

namespace NorviVo.Network
{
    [Serializable]
    public class Rooms : NetworkData
    {
        [Serializable]
        public struct Data
        {
            public string id;
            public string username;
            public string name1;
            public string name2;
            public int player;
        }

        public Data[] rooms;
    }
}
