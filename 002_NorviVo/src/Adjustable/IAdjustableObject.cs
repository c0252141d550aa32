/*
 * Declares the single-method contract through which objects receive their AdjustableObjectData
 * setup.
 */
namespace NorviVo.Adjustable
{
    public interface IAdjustableObject
    {
        void Initialize(AdjustableObjectData data);
    }
}
