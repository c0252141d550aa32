using System;

namespace NorviVo.Adjustable
{
    /// <summary>
    /// Links a data class to the component type it configures.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CustomDataAttribute : Attribute
    {
        public Type type { get; private set; }

        public CustomDataAttribute(Type type)
        {
            this.type = type;
        }
    }
}
