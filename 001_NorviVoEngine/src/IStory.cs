using NorviVo.Engine.Effects;

namespace NorviVo.Engine
{
    /// <summary>
    /// The story as its objects and effects see it.
    /// </summary>
    public interface IStory
    {
        void AddEffectToQueue(Effect effect);
    }
}
