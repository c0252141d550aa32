/*
 * JsonUtility target holding a usernames array, used by GetConfirmedFriends and GetMatches.
 */
using System;

namespace NorviVo.Network
{
    [Serializable]
    public class ConfirmedFriends : NetworkData
    {
        public string[] usernames;
    }
}
