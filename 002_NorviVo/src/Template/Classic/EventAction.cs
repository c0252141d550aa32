/*
 * Invokes the onEvent UnityEvent each time this menu action executes, after the base action.
 */
using UnityEngine;
using UnityEngine.Events;
using NorviVo.Engine;
using Helper.UI;

namespace NorviVo.Template.Classic
{
    public class EventAction : MenuAction
    {
        public UnityEvent onEvent;

        public override void Execute()
        {
            base.Execute();

            this.onEvent.Invoke();
        }
    }
}
