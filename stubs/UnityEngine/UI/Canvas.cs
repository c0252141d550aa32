// Part of the stand-in for the Unity engine: Canvas and CanvasGroup.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }
}
