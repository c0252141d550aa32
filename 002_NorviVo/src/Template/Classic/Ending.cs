/*
 * When a dead end turns out to be an ending, queues a LaunchEnding event carrying the onEnding
 * UnityEvent. Nothing is queued if the scene has no Queue or the dead end is not an ending.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using NorviVo.Adjustable;

namespace NorviVo.Template.Classic
{
    public sealed class Ending : FictionStateObject
    {
		[Space]
		public UnityEvent	onEnding;
		
		public override void OnDeadEnd(bool ending)
		{
			base.OnDeadEnd(ending);
			
			if (ending)
			{
				var queue = FindObjectOfType<Queue>();
				
				if (queue != null)
				{
					queue.Add(Animator.StringToHash("LaunchEnding"), onEnding);
				}
			}
        }
    }
}
