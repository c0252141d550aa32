/*
 * Effect that queues an AddPicture event for the player selected by mask, on the Queue found in
 * Initialize. The path joins the "Pictures Folder" setting and picture with no separator between
 * them. For example, "Pictures/" plus "cat" gives "Pictures/cat".
 */
using System;
using ProtoBuf;
using UnityEngine;
using NorviVo.Adjustable;

namespace NorviVo.Engine.Effects
{
	[Serializable, ProtoContract()]
	public class AddPicture : Effect
	{
		private static int m_eventHash = Animator.StringToHash("AddPicture");
	
		[ProtoMember(1)] public string picture { get; set; }
		[ProtoMember(2)] public string skin { get; set; }
		[ProtoMember(3)] public PlayersMask mask { get; set; }
		
		[NonSerialized] private Template.Classic.Queue m_queue;
		
		public AddPicture()
		{
			picture = string.Empty;
			skin = string.Empty;
			mask = new PlayersMask();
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
                    m_queue.Add(m_eventHash, Engine.EngineSettings.instance.fields["Pictures Folder"] + picture, skin);
		}
	}
}
