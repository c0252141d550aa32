/*
 * Chooses the queue mode for each incoming event from the new event and the last one kept by the
 * base class, ignoring character, sound, music and feedback events. The rules match
 * DefaultEventsHandler except that an AfterChangeBackground previous event gives Time with value 0
 * rather than 0.7. Checks on the previous event are evaluated before checks on the new event, so
 * their order decides which rule wins.
 */
using UnityEngine;

namespace NorviVo.Template.Classic.EventsHandlers
{
    /// <summary>
    /// No waiting after change background events handler
    /// </summary>
    public class NoWaitingAfterChangeBackgroundHandler : EventsHandler
    {
        /// <summary>
        /// The strings must match the ones the queue events hash, or no rule here will ever match.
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
        /// Initializes a new instance of the <see cref="NoWaitingAfterChangeBackgroundHandler"/> class.
        /// </summary>
        public NoWaitingAfterChangeBackgroundHandler() : base()
        {
            // Events listed here never become lastEventHash, so a rule keyed on, say,
            // AddPlayerMessage still applies after an intervening PlaySound.
            toIgnore = new int[] { m_changeCharacterHash, m_playSoundHash, m_changeMusicHash, m_showFeedbackHash };
        }

        public override Queue.Mode GetMode(Queue.QueueObject evt, out float value)
        {
            value = 0.0f;

            // A flow animation or the after-background step lets any next event follow on time
            // with value 0.
            if (lastEventHash == m_flowAnimationHash || lastEventHash == m_afterChangeBackgroundHash)
            {
                return Queue.Mode.Time;
            }

            // Right after a background change, the next event waits for input.
            if (lastEventHash == m_changeBackgroundHash)
            {
                return Queue.Mode.Input;
            }

            // Kinematics and waits add a 0.7 timed step before whatever comes next.
            if (lastEventHash == m_playKinematicHash || lastEventHash == m_waitHash)
            {
                value = 0.7f;
                return Queue.Mode.Time;
            }

            if (evt.hash == m_addSystemMessageHash || evt.hash == m_changeBackgroundHash || evt.hash == m_playKinematicHash || evt.hash == m_addPictureHash)
            {
                // Example: AddPicture after AddSystemMessage waits for input; AddSystemMessage
                // after AddPlayerMessage gives Time 0.7; after anything else the result is Time 0.
                if (lastEventHash == m_addSystemMessageHash || lastEventHash == m_addPictureHash)
                {
                    return Queue.Mode.Input;
                }
                else if (lastEventHash == m_addPlayerMessageHash)
                {
                    value = 0.7f;
                }
                return Queue.Mode.Time;
            }

            else if (evt.hash == m_addPlayerMessageHash)
            {
                // Player messages get value 0.7 unless the previous event was None.
                if (lastEventHash != m_noneHash)
                {
                    value = 0.7f;
                }
                return Queue.Mode.Time;
            }

            else if (evt.hash == m_showButtonsHash)
            {
                // Buttons shown straight after a system message or picture require input;
                // otherwise they follow after 0.7.
                if (lastEventHash == m_addSystemMessageHash || lastEventHash == m_addPictureHash)
                {
                    return Queue.Mode.Input;
                }

                value = 0.7f;
                return Queue.Mode.Time;
            }

            else if (evt.hash == m_flowAnimationHash || evt.hash == m_launchEndingHash)
            {
                // Flow animations and endings wait for input whenever no previous-event rule
                // returned first.
                return Queue.Mode.Input;
            }

            // Unlisted events such as Wait or None fall through to Time with value 0.
            return Queue.Mode.Time;
        }
    }
}
