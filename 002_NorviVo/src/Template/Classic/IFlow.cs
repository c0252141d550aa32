using UnityEngine;
using NorviVo.Adjustable;

namespace NorviVo.Template.Classic
{
    /// <summary>
    /// Graphical flow of messages and pictures, as the UI managers use it.
    /// </summary>
    public interface IFlow : IAdjustableObject
    {
        RectTransform rectTransform { get; }

        void AddObject(RectTransform obj, Vector3 margin, params string[] infos);
        void SimulateAddObject(float height, Vector3 margin, params string[] infos);
        void MoveTo(Vector2 position);
        void SmoothMoveTo(Vector2 position);

        float GetHeight();
    }
}
