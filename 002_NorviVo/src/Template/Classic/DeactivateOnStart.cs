/*
 * Hides its GameObject when Start runs, optionally after the frame ends. Start runs once, so
 * enabling the object later leaves it visible.
 */
using System.Collections;
using UnityEngine;

namespace NorviVo.Template.Classic
{
    public class DeactivateOnStart : MonoBehaviour
    {
        public bool waitEndOfFrame;

        private IEnumerator Start()
        {
            if (this.waitEndOfFrame)
            {
                yield return new WaitForEndOfFrame();
            }

            this.gameObject.SetActive(false);
        }
    }
}
