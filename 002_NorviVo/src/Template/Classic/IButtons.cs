/*
 * Declares a button panel that is set up from adjustable data, filled from fiction objects, shown
 * or hidden, positioned and measured.
 */
using UnityEngine;
using UnityEngine.UI;
using NorviVo.Adjustable;
using NorviVo.Engine;

namespace NorviVo.Template.Classic
{
    public interface IButtons : IAdjustableObject
    {
        RectTransform rectTransform { get; }

        bool visible { get; }

        void SetButtons(IFictionObject[] objs);
        void Show(bool value);
        void MoveTo(Vector2 position);

        float GetHeight();
    }
}
