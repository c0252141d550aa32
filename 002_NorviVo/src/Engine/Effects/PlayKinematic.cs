/*
 * Effect that queues a PlayKinematic event with the "Kinematics Folder" setting joined to
 * kinematic. The Queue it uses is found in Initialize.
 */
using System;
using ProtoBuf;
using UnityEngine;
using NorviVo.Adjustable;

namespace NorviVo.Engine.Effects
{
	[Serializable, ProtoContract()]
	public class PlayKinematic : Effect
	{
		private static int m_eventHash = Animator.StringToHash("PlayKinematic");

		[ProtoMember(1)] public string kinematic { get; set;}
		
		[NonSerialized] private Template.Classic.Queue m_queue;

		public PlayKinematic()
		{
			kinematic = string.Empty;
		}
		
		public override void Initialize(IStory story, int language)
		{
			base.Initialize(story, language);

			m_queue = UnityEngine.Object.FindObjectOfType<Template.Classic.Queue>();
		}

		protected override void Behavior()
		{
			base.Behavior();

			m_queue.Add(m_eventHash, Engine.EngineSettings.instance.fields["Kinematics Folder"] + kinematic);
		}
	}
}
