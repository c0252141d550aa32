using ProtoBuf;
using System;
using UnityEngine;

namespace NorviVo.Engine.Effects
{
	/// <sumary>
	/// Set the active checkpoint.
	/// </sumary>
	[Serializable, ProtoContract]
	public class SetActiveCheckpoint : Effect
	{
		/// <summary>
		/// Not serialized; looked up in Initialize, and may be null if the scene has no GameLoader.
		/// </summary>
		[NonSerialized]
		private Template.Classic.GameLoader m_loader;

		/// <sumary>
		/// Constructor.
		/// </sumary>
		public SetActiveCheckpoint()
		{
		}

		/// <sumary>
		/// The name of the checkpoint.
		/// </sumary>
		[ProtoMember(1)]
		public string name { get; set; }

		/// <summary>
		/// Initializes the effect.
		/// </summary> 
		/// <param name="story">The story.</param>
		/// <param name="language">The story language.</param>
		public override void Initialize(IStory story, int language)
		{
			base.Initialize(story, language);

			m_loader = UnityEngine.Object.FindObjectOfType<Template.Classic.GameLoader>();
		}

		/// <summary>
		/// Behavior is the method called when the effect is instantiated.
		/// </summary>
		protected override void Behavior()
		{
			base.Behavior();

			// With no GameLoader in the scene the checkpoint is silently skipped rather than
			// failing the effect.
			if (m_loader != null)
				m_loader.SetCheckpoint(name);
		}
	}
}
