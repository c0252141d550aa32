/*
 * Effect that sets the ending flag on the scene's GameSystem and logs the new value. It looks up
 * GameSystem on each run rather than in Initialize.
 */
using System;
using ProtoBuf;
using UnityEngine;
using NorviVo.Adjustable;

namespace NorviVo.Engine.Effects
{
	[Serializable, ProtoContract()]
	public class LaunchEnding : Effect
	{
		public LaunchEnding()
		{

		}

		protected override void Behavior()
		{
			base.Behavior();
			
			var gameSystem = UnityEngine.Object.FindObjectOfType<Template.Classic.GameSystem>();
			gameSystem.ending = true;
			
			Debug.Log ("Effect : " + gameSystem.ending);
		}
	}
}
