/*
 * Settings type with no fields beyond the base, registered for MoveToCenter.
 */
using UnityEngine;

using NorviVo.Adjustable;

namespace NorviVo.Template.Classic
{
    [CustomData(typeof(MoveToCenter))]
    public class EmptyData : SkinAnimationData { }
}
