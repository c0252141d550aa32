/*
 * Base settings shared by skin animations: the tapRewind flag, a delay, a duration of one second
 * by default and a linear curve. The file also holds the empty IgnoreAttribute marker that
 * HelperUser carries.
 */
using UnityEngine;
using Helper.Animation;
using System;

using NorviVo.Adjustable;

namespace NorviVo.Template.Classic
{
    public class SkinAnimationData : ScriptableObject
    {
        public bool tapRewind;
        public float delay;
        public float duration = 1f;
        public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);
    }

    public class IgnoreAttribute : Attribute { }
}
