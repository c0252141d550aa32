using System;

namespace NorviVo.Adjustable
{
    /// <summary>
    /// Base of the settings data that an IAdjustableObject is initialized with; saved with the
    /// engine settings.
    /// </summary>
    [Serializable]
    public abstract class AdjustableObjectData
    {
    }
}
