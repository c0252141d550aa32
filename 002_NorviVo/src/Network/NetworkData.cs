/*
 * Base class for the JsonUtility reply types; callers check its error field themselves.
 */
using System;

namespace NorviVo.Network
{
    [Serializable]
    public abstract class NetworkData
    {
        public string error;
    }
}
