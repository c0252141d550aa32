/*
 * Feedback object that hides itself when selected. On an online move where it is not this player's
 * turn and nothing was auto-selected, it queues its ShowFeedback trigger on the scene's Queue,
 * found once in Awake.
 */
using UnityEngine;

namespace NorviVo.Template.Classic
{
    public class OtherPlayerTurnFeedback : FictionStateObject
    {
        private Queue m_queue;

        private int m_showFeedbackHash = Animator.StringToHash("ShowFeedback");

        private void Awake()
        {
            m_queue = FindObjectOfType<Queue>();
        }
        
        public override void OnSelect(Engine.IFictionObject obj)
        {
            base.OnSelect(obj);
            gameObject.SetActive(false);
        }

        public override void MoveNext(Engine.IFictionObject[] objects, bool isThisPlayerTurn, bool autoSelect)
        {
            base.MoveNext(objects, isThisPlayerTurn, autoSelect);
            if (online && !autoSelect && !isThisPlayerTurn)
                m_queue.Add(m_showFeedbackHash, gameObject);
        }
    }
}
