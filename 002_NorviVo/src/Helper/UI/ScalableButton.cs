using UnityEngine;
using UnityEngine.UI;

namespace Helper.UI
{
    /// <summary>
    /// Shrinks the button to target when it is pressed, then grows it back to its scale over
    /// duration seconds.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class ScalableButton : MonoBehaviour
    {
        public Vector3 target   = new Vector3(0.9F, 0.9F, 1.0F);
        public float   duration = 0.1F;

        private Vector3 m_scale;
        private float   m_time;

        private void Awake()
        {
            m_scale = transform.localScale;
            m_time = duration;
            GetComponent<Button>().onClick.AddListener(OnPress);
        }

        private void OnPress()
        {
            m_time = 0.0F;
            transform.localScale = target;
        }

        private void Update()
        {
            if (m_time >= duration)
            {
                return;
            }

            m_time += Time.deltaTime;
            transform.localScale = Vector3.Lerp(target, m_scale, m_time / duration);
        }
    }
}
