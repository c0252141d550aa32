using NorviVo.Adjustable;
using NorviVo.Engine;
using Helper.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace NorviVo.Template.Classic
{
    /// <summary>
    /// Global UI manager.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class UIManager : FictionStateObject, IAdjustableObject, IRecoveryBehavior, IUIManager
    {
        private RectTransform m_rectTransform;
        public RectTransform rectTransform { get { return m_rectTransform; } }

        private Queue m_queue;
        private FeedbacksContainer m_feedbacks;
        private MessagesCreator m_creator;

        private IFlow m_flow;
        public IFlow flow { get { return m_flow; } }

        private IButtons m_buttons;
        public IButtons buttons { get { return m_buttons; } }

        /// <summary>
        /// Gets the feedbacks container.
        /// </summary>
        public FeedbacksContainer feedbacks { get { return m_feedbacks; } }

        private GameObject m_recoveryMessage;
        private int m_margin;
        /// <summary>
        /// Gets the margin between the beginning of the graphical flow and the beginning of the buttons.
        /// </summary>
        protected int margin { get { return m_margin; } }

        private bool m_playerTurn;
        /// <summary>
        /// Gets a boolean indicating if the events playing are from characters controlled by the player or from the system.
        /// </summary>
        public bool playerTurn { get { return m_playerTurn; } }

        private int m_addSystemMessageHash = Animator.StringToHash("AddSystemMessage");
        private int m_addPlayerMessageHash = Animator.StringToHash("AddPlayerMessage");
        private int m_noneHash = Animator.StringToHash("None");
        private int m_showButtonsHash = Animator.StringToHash("ShowButtons");
        private bool m_recovery;

        protected virtual void Awake ()
        {
            // Getting components
            m_rectTransform = GetComponent<RectTransform>();
            m_flow = GetComponentInChildren<IFlow>();
            m_buttons = GetComponentInChildren<IButtons>();

            // Asserting components
            if (m_flow == null) {
                Debug.LogError("IFlow component is missing !");
            }

            if (m_buttons == null) {
                Debug.LogError("IButtons component is missing !");
            }
        }

        protected virtual void OnEnable ()
        {
            // Getting components
            m_queue = FindObjectOfType<Queue>();
            m_creator = FindObjectOfType<MessagesCreator>();
            m_feedbacks = FindObjectOfType<FeedbacksContainer>();
        }

        public virtual void Initialize (AdjustableObjectData data)
        {
            UIManagerData managerdata;
            try {
                // A wrong data type is logged and initialization stops, so the margin and
                // feedbacks stay unset.
                managerdata = (UIManagerData) data;
            } catch (System.InvalidCastException exception) {
                Debug.LogError(exception.Message);
                return;
            }

            m_margin = managerdata.margin;

            if (!managerdata.tapToHide) {
                Button button = GetComponentInChildren<Button>();
                if (button != null) {
                    button.interactable = false;
                }
            }

            // The input-required feedback is always added before the other feedbacks.
            AddFeedback(managerdata.inputRequiredFeedback);

            for (int i = 0; i < managerdata.feedbacks.Length; i++) {
                AddFeedback(managerdata.feedbacks[i]);
            }
        }

        /// <summary>
        /// Occurs when the engine starts recovering.
        /// </summary>
        public virtual void OnStartRecovery ()
        {
            m_recovery = true;
            m_recoveryMessage = ObjectsPooler.instance.Instantiate("Message");
        }

        /// <summary>
        /// Occurs when the engine finishes recovering.
        /// </summary>
        public virtual void OnEndRecovery ()
        {
            m_recovery = false;
            ObjectsPooler.instance.Destroy(m_recoveryMessage);
            m_recoveryMessage = null;
        }

        private void AddFeedback (string path)
        {
            // Resources.Load returns null for an unknown path, and Instantiate would then throw.
            GameObject prefab = Resources.Load(path) as GameObject;
            GameObject graphics = Instantiate(prefab);
            m_feedbacks.Add(graphics);
        }

        public override void MoveNext (IFictionObject[] objs, bool isThisPlayerTurn, bool autoSelect)
        {
            base.MoveNext (objs, isThisPlayerTurn, autoSelect);
            // The turn belongs to the player only if every object is a player input, and an empty
            // array counts as the player's turn.
            m_playerTurn = IsPlayerTurn(objs);

            // If autoselect
            if (autoSelect) {
                bool appears = true;
                // With autoSelect the first object is used, and it must be a CustomPunchline or
                // the cast throws.
                CustomPunchline punchline = (CustomPunchline) objs[0];

                // If the message isn't a player message, then we check if it's affected by the punchline mask
                if (!m_playerTurn) {
                    // A system message shows only if its mask affects this player.
                    appears = punchline.mask.AffectPlayer(player);
                }

                appears = appears && punchline.appears;

                if (appears) {
                    int hash = (m_playerTurn && isThisPlayerTurn) ? m_addPlayerMessageHash : m_addSystemMessageHash;
                    m_queue.Add(hash, punchline.GetText(), punchline.skin);
                } else {
                    // A hidden message still queues a None event, so that the pacing handler sees
                    // that an event passed.
                    m_queue.Add(m_noneHash);
                }
            }

            // Else we show the buttons
            else if (isThisPlayerTurn) {
                m_queue.Add(m_showButtonsHash);
                // The buttons are filled at once, and the queued ShowButtons event only reveals
                // them later.
                m_buttons.SetButtons(objs);
            }
        }

        private bool IsPlayerTurn (IFictionObject[] objs)
        {
            for (int i = 0; i < objs.Length; i++) {
                if (!objs[i].isPlayerInput) {
                    return false;
                }
            }

            return true;
        }

        private IFictionObject SelectRandom (IFictionObject[] objs)
        {
            if (objs.Length == 1) {
                return objs[0];
            }

            // The global random state is saved and put back, so that this pick does not change the
            // sequence seen by other random callers.
            Random.State state = Random.state;
            int random = Random.Range(0, objs.Length);
            Random.state = state;
            return objs [random];
        }

        /// <summary>
        /// Adds a message into the message manager and the layout.
        /// </summary>
        /// <param name="obj">The punchline holding the text and the skin of the message.</param>
        /// <param name="thisPlayer">A boolean that specifies if the message is from this player.</param>
        public virtual void AddMessage (CustomPunchline obj, bool thisPlayer)
        {
            AddMessage(obj.GetText(), obj.skin, thisPlayer);
        }

        public virtual void AddMessage (string text, string skin, bool thisPlayer)
        {
            // Until OnEnable has found a MessagesCreator, messages are dropped without notice.
            if (m_creator == null) {
                return;
            }

            // During recovery only the heights are simulated, so the feed can be rebuilt without
            // creating every message.
            if (!m_recovery) {
                InternalAddMessage(text, skin, thisPlayer);
            } else {
                SimulateAddMessage(text, skin, thisPlayer);
            }
        }

        protected virtual void InternalAddMessage (string text, string skin, bool thisPlayer)
        {
            // Creating the message and selecting its skin depending on if it's a player message or not
            GameObject prefab = ObjectsPooler.instance.Instantiate("Message");
            if (!m_creator.Exists(skin)) {
                // An unknown skin falls back to a per-side variant: suffix 1 for this player and 2
                // for the others.
                skin += thisPlayer ? "1" : "2";
            }

            // The text in argument contains or may contain engine tags that need to be striped
            text = text.Replace('«', ' ');
            text = text.Replace('»', ' ').Trim();

            // Adding it into flow
            Vector3 offset;
            RectTransform message = m_creator.Create(prefab, text, skin, (int) rectTransform.rect.width, out offset, true);
            m_flow.AddObject(message.GetComponent<RectTransform>(), offset, "Message", skin);
        }

        protected virtual void SimulateAddMessage (string text, string skin, bool thisPlayer)
        {
            if (!m_creator.Exists(skin)) {
                skin += thisPlayer ? "1" : "2";
            }

            // The text in argument contains or may contain engine tags that need to be striped
            text = text.Replace('«', ' ');
            text = text.Replace('»', ' ').Trim();

            Vector3 offset;
            // The height is measured with the stripped text, as in InternalAddMessage.
            float height = m_creator.LightCreate(m_recoveryMessage, text, skin, (int) rectTransform.rect.width, out offset);

            m_flow.SimulateAddObject(height, offset, "Message", skin, text);
        }

        /// <summary>
        /// Adds a picture into the layout.
        /// </summary>
        /// <param name="picture">The resource path of the picture.</param>
        /// <param name="skin">The skin of the picture.</param>
        public virtual void AddPicture (string picture, string skin)
        {
            if (m_creator == null) {
                return;
            }

            if (!m_recovery) {
                InternalAddPicture(picture, skin);
            } else {
                SimulateAddPicture(picture, skin);
            }
        }

        protected virtual void InternalAddPicture (string picture, string skin)
        {
            Sprite sprite = Resources.Load<Sprite>(picture);
            // A missing sprite skips the picture, and nothing is added to the feed.
            if (sprite == null) {
                return;
            }

            // Creating the picture
            GameObject prefab = ObjectsPooler.instance.Instantiate("Picture");

            // Adding it into flow
            Vector3 offset;
            RectTransform picturegfx = m_creator.Create(prefab, sprite, skin, (int) rectTransform.rect.width, out offset, true);
            m_flow.AddObject(picturegfx.GetComponent<RectTransform>(), offset, "Picture", skin, picture);
        }

        protected virtual void SimulateAddPicture (string picture, string skin)
        {
            Sprite sprite = Resources.Load<Sprite>(picture);
            if (sprite == null) {
                return;
            }

            Vector3 offset;
            float height = m_creator.LightCreate(sprite, skin, (int) rectTransform.rect.width, out offset);

            m_flow.SimulateAddObject(height, offset, "Picture", skin, picture);
        }

        /// <summary>
        /// Shows and initializes the buttons.
        /// </summary>
        public virtual void ShowButtons ()
        {
            m_buttons.Show(true);
        }
    }
}
