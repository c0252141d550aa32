/*
 * Effect that queues a system-message event on the scene's Queue. Initialize must run first to
 * find that Queue. Behavior then queues the text and skin only if mask affects the Queue's current
 * player, first passing the text through FictionRegex.Substitute when hasDynamicText is set.
 */
using System;
using ProtoBuf;
using UnityEngine;
using NorviVo.Adjustable;

namespace NorviVo.Engine.Effects
{
	[Serializable, ProtoContract()]
	public class AddNeutralMessage : Effect
	{
		private static int m_eventHash = Animator.StringToHash("AddSystemMessage");

		[ProtoMember(1)] public bool hasDynamicText { get; set; }
		[ProtoMember(2)] public string skin {get; set;}
		[ProtoMember(3)] public PlayersMask mask { get; set; }
		/// <summary>
		/// Private, but ProtoMember still serializes it.
		/// </summary>
		[ProtoMember(4)] private string m_text;
		
		[NonSerialized] private Template.Classic.Queue m_queue;

		public AddNeutralMessage()
		{
			skin = string.Empty;
			mask = new PlayersMask();
			m_text = string.Empty;
		}

		public override void Initialize(IStory story, int language)
		{
			base.Initialize(story, language);

			m_queue = UnityEngine.Object.FindObjectOfType<Template.Classic.Queue>();
		}

		protected override void Behavior()
		{
			base.Behavior();
			
			if (mask.AffectPlayer(m_queue.player))
				m_queue.Add(m_eventHash, hasDynamicText? FictionRegex.Substitute(m_text) : m_text, skin);
		}
	}
}
