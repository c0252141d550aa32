/*
 * Settings with origin and target vectors, registered for the Scale animation.
 */
using UnityEngine;

using NorviVo.Adjustable;

namespace NorviVo.Template.Classic
{
    [CustomData(typeof(Scale))]
    public class Vector3Data : SkinAnimationData
    {
        public Vector3 origin;
        public Vector3 target;
    }
}
