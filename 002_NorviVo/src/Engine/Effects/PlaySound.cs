using ProtoBuf;
using System;
using UnityEngine;
using Animator = UnityEngine.Animator;

namespace NorviVo.Engine.Effects
{
	/// <sumary>
	/// Play sound.
	/// </sumary>
	[Serializable, ProtoContract]
	public class PlaySound : Effect
	{
		/// <sumary>
		/// The name of the sound to play.
		/// </sumary>
		[ProtoMember(1)]
		public string sound { get; set; }

		/// <summary>
		/// Not serialized; found again in Initialize each time the effect is set up.
		/// </summary>
		[NonSerialized]
		private Template.Classic.Queue m_queue;
		/// <sumary>
		/// Constructor.
		/// </sumary>
		public PlaySound()
		{
			this.sound = string.Empty;
		}

		/// <summary>
		/// Computed once for all instances; the queue receives this hash as the event key with the
		/// sound name as its argument.
		/// </summary>
		private static int m_eventHash = Animator.StringToHash("PlaySound");
		/// <summary>
		/// Initializes the effect.
		/// </summary> 
		/// <param name="story">The story.</param>
		/// <param name="language">The story language.</param>
		public override void Initialize(IStory story, int language)
		{
			base.Initialize(story, language);

			m_queue = UnityEngine.Object.FindObjectOfType<Template.Classic.Queue>();
		}

		/// <summary>
		/// Behavior is the method called when the effect is instantiated.
		/// </summary>
		protected override void Behavior()
		{
            base.Behavior();

            // Throws if Initialize found no Queue in the scene, since there is no null check here.
            m_queue.Add(m_eventHash, new object[] { sound });
        }
	}
}
