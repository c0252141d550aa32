using UnityEngine;

namespace NorviVo.Utilities.Extensions
{
    public static class TransformExtensions
    {
        /// <summary>
        /// Finds a child by name or by path, such as "Text/Graphic"; null when there is none.
        /// </summary>
        public static Transform FindChild(this Transform transform, string name)
        {
            return transform.Find(name);
        }
    }
}
