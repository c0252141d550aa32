/*
 * Effect that asks the scene's GameLoader to create a checkpoint under name, which defaults to
 * "Checkpoint". If Initialize found no GameLoader, Behavior does nothing.
 */
using System;
using ProtoBuf;
using UnityEngine;
using NorviVo.Adjustable;
using NorviVo.Engine;

namespace NorviVo.Engine.Effects
{
	[Serializable, ProtoContract()]
	public class CreateCheckpoint : Effect
	{
		[ProtoMember(1)] public string name { get; set; }
		
		[NonSerialized] private Template.Classic.GameLoader m_loader;

		public CreateCheckpoint()
		{
			name = "Checkpoint";
		}
		
		public override void Initialize(IStory story, int language)
		{
			base.Initialize(story, language);

			m_loader = UnityEngine.Object.FindObjectOfType<Template.Classic.GameLoader>();
		}
		
		protected override void Behavior()
		{
			base.Behavior();

			if (m_loader != null)
				m_loader.CreateCheckpoint(name);
		}
	}
}
