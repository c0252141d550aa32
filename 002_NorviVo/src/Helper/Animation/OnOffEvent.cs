using UnityEngine;
using UnityEngine.Events;

namespace Helper.Animation
{
    /// <summary>
    /// Relays a switch: Execute(true) raises onOn, Execute(false) raises onOff.
    /// </summary>
    public class OnOffEvent : MonoBehaviour
    {
        public UnityEvent onOn  = new UnityEvent();
        public UnityEvent onOff = new UnityEvent();

        public void Execute(bool value)
        {
            if (value)
            {
                onOn.Invoke();
            }
            else
            {
                onOff.Invoke();
            }
        }
    }
}
