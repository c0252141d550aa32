using NorviVo.Engine.Effects;

namespace NorviVo.Engine
{
    /// <summary>
    /// An object of a story: a node or a punchline, as the story and the game see it.
    /// </summary>
    public interface IFictionObject
    {
        int[] children { get; }
        Tag[] hashedTags { get; }
        Counter[] counters { get; }
        Effect[] effects { get; }
        bool isPlayerInput { get; }
        byte priority { get; }
        PlayersMask mask { get; }
        bool used { get; }

        void Initialize(IStory story, int language);
        void Select();
        bool IsTaged(int tag);
        bool HasPriorityOver(IFictionObject other);
        object GetPersistentData();
        void SetPersistentData(object data);
    }
}
