/*
 * Shows a button whenever the queue reports it is waiting for input and advances the queue when it
 * is clicked. Awake sets the click sound from a resource path in the engine settings; Start wires
 * the queue's WaitForInput callback to the object's active state.
 */
using NorviVo.Engine;
using UnityEngine;
using UnityEngine.UI;

namespace NorviVo.Template.Classic
{
    /// <summary>
    /// The button that launches the next event when the player's input is required. Requires a PlaySoundAction component.
    /// </summary>
    [RequireComponent(typeof(PlaySoundAction))]
    [RequireComponent(typeof(Button))]
    public class PlayerInputButton : MonoBehaviour
    {
        private Queue m_queue;

        private void Awake ()
        {
            PlaySoundAction action = GetComponent<PlaySoundAction>();
            action.clip = Resources.Load<AudioClip>((string) EngineSettings.instance.fields["Player Input Sound"]);
        }

        private void Start ()
        {
            m_queue = FindObjectOfType<Queue>();
            m_queue.WaitForInput += gameObject.SetActive;
            Button button = GetComponent<Button>();
            button.onClick.AddListener(() => m_queue.PressInput());
            // The button stays hidden until the queue's WaitForInput handler activates it.
            gameObject.SetActive(false);
        }

        private void lp ()
        {
            m_queue.PressInput();
        }
    }
}
