/*
 * Starts hidden and lets the scene Queue's WaitForInput event switch it through SetActive.
 */
using UnityEngine;

namespace NorviVo.Template.Classic
{
    public class PlayerInputFeedback : GraphicFeedback
    {
        private void Start()
        {
            Queue queue = FindObjectOfType<Queue>();
            queue.WaitForInput += SetActive;
            SetActive(false);
        }
    }
}
