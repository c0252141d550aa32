using System;
using ProtoBuf;
using UnityEngine;
using NorviVo.Engine;

namespace NorviVo.Template.Classic
{
	/// <summary>
	/// Punchline with a recipient, skin, visibility and bot priority, serialized by protobuf-net
	/// member number.
	/// </summary>
	[Serializable, ProtoContract()]
	public class CustomPunchline : Punchline
	{
		public CustomPunchline()
		{
			// appears defaults to true and botPriority to 128, the middle of the byte range.
			recipient = 0;
			appears = true;
			botPriority = 128;
		}

		[ProtoMember(1)] public sbyte recipient {get; set;}
		[ProtoMember(2)] public string skin {get; set;}
		/// <summary>
		/// IsRequired keeps appears and botPriority in the data even when false or 0, so loading never
		/// falls back to the constructor's true or 128.
		/// </summary>
		[ProtoMember(3, IsRequired=true)] public bool appears {get; set;}
		[ProtoMember(4, IsRequired=true)] public byte botPriority {get; set;}
		
		public override void Initialize(IStory story, int language)
		{
			base.Initialize(story, language);
			
			// Shifts the stored recipient down by one after loading, so a stored 0 becomes -1;
			// calling Initialize twice would shift it again.
			recipient--;
		}
	}
}
