/*
 * Marker attribute for fields, deriving from Unity's PropertyAttribute and carrying no data.
 */
using System;
using UnityEngine;

namespace NorviVo.Engine
{
    [AttributeUsage(AttributeTargets.Field)]
	public class GameTextAttribute : PropertyAttribute
    {
    }
}
