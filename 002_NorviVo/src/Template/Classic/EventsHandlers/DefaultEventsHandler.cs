/*
 * Decides, for each event about to enter the queue, whether the queue waits for player input or
 * advances on time, and with what value. GetMode reads the inherited lastEventHash, which never
 * takes the hashes put in toIgnore here, so character, sound, music and feedback events leave the
 * previous decision untouched. Rules on the previous event run first and override rules on the new
 * event.
 */
using NorviVo.Template.Classic.QueueEvents;
using UnityEngine;

namespace NorviVo.Template.Classic.EventsHandlers
{
    /// <summary>
    /// Default events handler for the queue
    /// </summary>
    public class DefaultEventsHandler : EventsHandler
    {
        /// <summary>
        /// These are compared against QueueObject.hash and lastEventHash, so the strings must match
        /// the ones each queue event passes to Animator.StringToHash.
        /// </summary>
        protected int m_noneHash = Animator.StringToHash("None");
        protected int m_waitHash = Animator.StringToHash("Wait");
        protected int m_addSystemMessageHash = Animator.StringToHash("AddSystemMessage");
        protected int m_addPlayerMessageHash = Animator.StringToHash("AddPlayerMessage");
        protected int m_addPictureHash = Animator.StringToHash("AddPicture");
        protected int m_showButtonsHash = Animator.StringToHash("ShowButtons");
        protected int m_showFeedbackHash = Animator.StringToHash("ShowFeedback");
        protected int m_flowAnimationHash = Animator.StringToHash("FlowAnimation");

        protected int m_changeBackgroundHash = Animator.StringToHash("ChangeBackground");
        protected int m_afterChangeBackgroundHash = Animator.StringToHash("AfterChangeBackground");
        protected int m_changeCharacterHash = Animator.StringToHash("ChangeCharacter");
        protected int m_changeMusicHash = Animator.StringToHash("ChangeMusic");
        protected int m_playSoundHash = Animator.StringToHash("PlaySound");
        protected int m_playKinematicHash = Animator.StringToHash("PlayKinematic");
        protected int m_launchEndingHash = Animator.StringToHash("LaunchEnding");

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultEventsHandler"/> class.
        /// </summary>
        public DefaultEventsHandler () : base()
        {
            toIgnore = new int[] { m_changeCharacterHash, m_playSoundHash, m_changeMusicHash, m_showFeedbackHash };
        }

        public override Queue.Mode GetMode(Queue.QueueObject evt, out float value)
        {
            value = 0.0f;

            // After a flow animation, every event advances on time with value 0.
            if (lastEventHash == m_flowAnimationHash) {
                return Queue.Mode.Time;
            }

            if (lastEventHash == m_changeBackgroundHash) {
                return Queue.Mode.Input;
            }

            // After a kinematic, the after-background step or a wait, any event gets Time with
            // value 0.7.
            if (lastEventHash == m_playKinematicHash || lastEventHash == m_afterChangeBackgroundHash || lastEventHash == m_waitHash) {
                value = 0.7f;
                return Queue.Mode.Time;
            }

            if (evt.hash == m_addSystemMessageHash || evt.hash == m_changeBackgroundHash || evt.hash == m_playKinematicHash || evt.hash == m_addPictureHash) {
                // Example: a picture after a system message waits for input, a system message
                // after a player message gives Time 0.7, and any other previous event gives Time
                // 0.
                if (lastEventHash == m_addSystemMessageHash || lastEventHash == m_addPictureHash) {
                    return Queue.Mode.Input;
                }
                else if (lastEventHash == m_addPlayerMessageHash) {
                    value = 0.7f;
                }
                return Queue.Mode.Time;
            }

            else if (evt.hash == m_addPlayerMessageHash) {
                // A player message gets 0.7 unless the previous event was None, which gives 0.
                if (lastEventHash != m_noneHash) {
                    value = 0.7f;
                }
                return Queue.Mode.Time;
            }

            else if (evt.hash == m_showButtonsHash) {
                // Buttons right after a system message or picture wait for input; after anything
                // else they get Time 0.7.
                if (lastEventHash == m_addSystemMessageHash || lastEventHash == m_addPictureHash) {
                    return Queue.Mode.Input;
                }

                value = 0.7f;
                return Queue.Mode.Time;
            }

            else if (evt.hash == m_flowAnimationHash || evt.hash == m_launchEndingHash) {
                // These only reach here when no previous-event rule above has already returned.
                return Queue.Mode.Input;
            }

            // Any event not named above, such as Wait or None, advances on time with value 0.
            return Queue.Mode.Time;
        }
    }
}
