/*
 * Effect that queues a ChangeMusic event with the "Musics Folder" setting joined to music,
 * together with the playback mode. The mode defaults to Loop. The Queue it uses is found in
 * Initialize.
 */
using System;
using ProtoBuf;
using UnityEngine;
using NorviVo.Engine;
using NorviVo.Adjustable;

namespace NorviVo.Engine.Effects
{
	[Serializable, ProtoContract()]
	public class ChangeMusic : Effect
	{
		private static int m_eventHash = Animator.StringToHash("ChangeMusic");

		[ProtoMember(1)] public string music { get; set;}
		[ProtoMember(2)] public Template.Classic.MusicManager.Mode mode { get; set;}
		
		[NonSerialized] private Template.Classic.Queue m_queue;

		public ChangeMusic()
		{
			music = string.Empty;
			mode = Template.Classic.MusicManager.Mode.Loop;
		}
		
		public override void Initialize(IStory story, int language)
		{
			base.Initialize(story, language);

			m_queue = UnityEngine.Object.FindObjectOfType<Template.Classic.Queue>();
		}

		protected override void Behavior()
		{
			base.Behavior();

			m_queue.Add(m_eventHash, Engine.EngineSettings.instance.fields["Musics Folder"] + music, mode);
		}
	}
}
