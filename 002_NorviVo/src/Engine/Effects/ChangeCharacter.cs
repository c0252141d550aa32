/*
 * Effect that queues a ChangeCharacter event with the "Characters Folder" setting joined to
 * character. It uses the Queue found in Initialize and applies no player mask.
 */
using System;
using ProtoBuf;
using UnityEngine;
using NorviVo.Adjustable;

namespace NorviVo.Engine.Effects
{
	[Serializable, ProtoContract()]
	public class ChangeCharacter : Effect
	{
		private static int m_eventHash = Animator.StringToHash("ChangeCharacter");

		[ProtoMember(1)] public string character { get; set;}
		
		[NonSerialized] private Template.Classic.Queue m_queue;
		
		public ChangeCharacter()
		{
			character = string.Empty;
		}

		public override void Initialize(IStory story, int language)
		{
			base.Initialize(story, language);

			m_queue = UnityEngine.Object.FindObjectOfType<Template.Classic.Queue>();
		}
		
		protected override void Behavior()
		{
			base.Behavior();
			
			m_queue.Add(m_eventHash, Engine.EngineSettings.instance.fields["Characters Folder"] + character);
		}
	}
}
