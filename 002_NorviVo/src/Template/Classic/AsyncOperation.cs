/*
 * Lets a coroutine yield on an object and wait until MarkAsCompleted is called; Start rearms it
 * for another wait.
 */
using UnityEngine;

namespace NorviVo.Template.Classic
{ 
    public class AsyncOperation : CustomYieldInstruction
    {
        private bool m_isDone;

        public override bool keepWaiting
        {
            get { return !m_isDone; }
        }

        public void Start()
        {
            m_isDone = false;
        }

        public void MarkAsCompleted()
        {
            m_isDone = true;
        }

    }
}
