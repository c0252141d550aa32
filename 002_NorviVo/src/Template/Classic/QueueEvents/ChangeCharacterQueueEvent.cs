using Animator = UnityEngine.Animator;
using NorviVo.Engine;
using GameObject = UnityEngine.GameObject;

namespace NorviVo.Template.Classic.QueueEvents
{
    /// <summary>
    /// Queue event used to change or fade out the character picture in the UI.
    /// </summary>
    public class ChangeCharacterQueueEvent : QueueEvent
    {
        private BackgroundItem m_character;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeCharacterQueueEvent"/> class.
        /// </summary>
        public ChangeCharacterQueueEvent ()
        {
            hash = Animator.StringToHash("ChangeCharacter");
            // This throws if no object named Character exists when the event is built, because
            // Find returns null.
            m_character = GameObject.Find("Character").GetComponent<BackgroundItem>();
        }

        public override void Execute(params object[] parameters)
        {
            base.Execute(parameters);
            // The single parameter is the new character picture name.
            m_character.Change((string) parameters[0]);
        }
    }
}
