using UnityEngine;

namespace NorviVo.Template.Classic
{
    /// <summary>
    /// Fades out the message it is added to, apart from the groups above it, then removes itself so
    /// the message follows its parents again.
    /// </summary>
    public class MessageFadeOut : MonoBehaviour
    {
        private const float DURATION = 0.2f;
        private CanvasGroup m_group;

        private void Awake()
        {
            m_group = gameObject.AddComponent<CanvasGroup>();
            m_group.ignoreParentGroups = true;
        }

        private void Update()
        {
            m_group.alpha -= Time.deltaTime / DURATION;
            if (m_group.alpha <= 0.0f)
            {
                Destroy(m_group);
                Destroy(this);
            }
        }
    }
}
