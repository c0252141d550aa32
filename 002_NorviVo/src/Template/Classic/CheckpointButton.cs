/*
 * A fiction-state object that hides itself once selected. When the story reaches a dead end that
 * is not an ending, it queues its own ShowFeedback trigger on the scene's Queue, if the scene has
 * one.
 */
using UnityEngine;

namespace NorviVo.Template.Classic
{
	public class CheckpointButton : FictionStateObject
	{
        private int m_showFeedbackHash = Animator.StringToHash("ShowFeedback");

        public override void OnSelect(Engine.IFictionObject obj)
        {
            base.OnSelect(obj);
            gameObject.SetActive(false);
        }

        public override void OnDeadEnd(bool ending)
        {
            base.OnDeadEnd(ending);
            if (ending) return;
            Queue queue = FindObjectOfType<Queue>();
            if (queue != null)
                queue.Add(m_showFeedbackHash, gameObject);
        }
	}
}
