/*
 * Effect that adds two events to the Queue found in Initialize. First comes ChangeBackground,
 * carrying the "Backgrounds Folder" setting joined to background. Second comes
 * AfterChangeBackground, which carries no argument. There is no player mask, so both events are
 * queued whichever player the Queue holds.
 */
using System;
using ProtoBuf;
using UnityEngine;
using NorviVo.Adjustable;
using NorviVo.Engine;
using NorviVo.Template.Classic;

namespace NorviVo.Engine.Effects
{
	[Serializable, ProtoContract()]
	public class ChangeBackground : Effect
	{
		private static int m_changeBackgroundHash = Animator.StringToHash("ChangeBackground");
        private static int m_afterChangeBackgroundHash = Animator.StringToHash("AfterChangeBackground");
	
		[ProtoMember(1)] public string background {get; set;}
		
		[NonSerialized] private Template.Classic.Queue m_queue;
		
		public ChangeBackground()
		{
			background = string.Empty;
		}

		public override void Initialize(IStory story, int language)
		{
			base.Initialize(story, language);

			m_queue = UnityEngine.Object.FindObjectOfType<Template.Classic.Queue>();
		}

		protected override void Behavior()
		{
			base.Behavior();
			
				m_queue.Add(m_changeBackgroundHash, Engine.EngineSettings.instance.fields["Backgrounds Folder"] + background);
                // Added right after the change event, so it sits behind it in the Queue.
                m_queue.Add(m_afterChangeBackgroundHash);
		}
	}
}
