using NorviVo.Adjustable;

namespace NorviVo.Template.Classic
{
    /// <summary>
    /// Global UI manager, as the configuration factory sets it up.
    /// </summary>
    public interface IUIManager
    {
        void Initialize(AdjustableObjectData data);
    }
}
