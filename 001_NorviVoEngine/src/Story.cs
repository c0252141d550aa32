/*
 * Drives a branching story loaded from Resources. MoveNext lists the objects the current player
 * may pick next, and Select makes one of them current, plays its effects, ticks the
 * delayed-effects queue and may pass the turn. The Tags and Counters held here are the shared
 * state that decides which objects are valid, and the public tag and counter methods change that
 * state. LoadFile can swap files mid-game, keeping each file's per-object persistent data in
 * memory under its path. Calls alternate: MoveNext, then Select with one returned object, then
 * MoveNext again.
 */
using NorviVo.Engine.Effects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace NorviVo.Engine
{
    public class Story : IStory
    {
        /// <summary>
        /// This overload turns on shuffling of the listed choices; maxPunchlines caps how many
        /// objects MoveNext returns.
        /// </summary>
        public Story(string file, int lang, int maxPunchlines)
        {
            Initialize(file, lang);

            m_randomize = true;
            this.maxPunchlines = maxPunchlines;
        }

        public Story(string file, int lang, int maxPunchlines, bool randomizeAnswers)
        {
            Initialize(file, lang);

            m_randomize = randomizeAnswers;
            this.maxPunchlines = maxPunchlines;
        }

        /// <summary>
        /// The serialization mode must be read before LoadInfo and LoadFile, which switch on it,
        /// and the persistent-data dictionary must exist before LoadFile saves or restores. Tags,
        /// counters and the effects queue are created only after the first LoadFile, so they do not
        /// yet exist while objects run Initialize.
        /// </summary>
        private void Initialize(string file, int lang)
        {
            // Load serialization mode
            m_serializationMode = EngineSettings.instance.fields["Serialization Mode"] as string;

            // Load story infos to know how many players we're going to initialize.
            m_persistentData = new Dictionary<string, object>();
            LoadInfo(file);
            LoadFile(file, lang);

            switchPlayerNextTurn = true;
            m_current = null;
            m_playerID = 0;
            m_tags = new Tags();
            m_counters = new Counters();
            m_queue = new EffectsQueue();
            m_currentLang = lang;
        }
        

        /// <summary>
        /// Set by MoveNext to the story that last listed choices.
        /// </summary>
        public static Story current;

        public Action<IStory, IFictionObject, IFictionObject[]> DebugCallback { get; set; }
        public int maxPunchlines { get; set; }
        public bool switchPlayerNextTurn { get; set; }


        public IFictionObject[] fictionObjects => m_fictionObjects;
        public int players => m_playersNumber;
        public Tags tags => m_tags;
        public Counters counters => m_counters;
        public byte currentPlayer => m_playerID;
        public int currentLang => m_currentLang;
        public bool justLoadedNewFile => m_justLoadedNewFile;


        IFictionObject m_current;
        string m_currentFile;

        bool m_randomize;

        /// <summary>
        /// Objects carrying this tag are the roots offered when no object is current.
        /// </summary>
        readonly int m_startHash = Animator.StringToHash("Start");


        #region Story Elements
        IFictionObject[] m_fictionObjects;


        #region Players & tags
        short m_playersNumber;
        byte m_playerID;
        Tags m_tags;
        #endregion

        // Check for values stored in the story.
        Counters m_counters;

        // Wait a number of turns to play the desired action.
        EffectsQueue m_queue;

        // Lang
        int m_currentLang;

        // In order to keep most of the StoryManager intact when reloading a story,
        // we put a bool to say wether we just reloaded a file or not.
        bool m_justLoadedNewFile;

        // Serialization Mode
        string m_serializationMode;
        #endregion


        #region Initializers : Load story
        /// <summary>
        /// Keeps the text after the last slash: "Act1/Intro" gives "Intro", and a path with no
        /// slash is returned whole.
        /// </summary>
        string GetFileName(string file)
        {
            string[] splittedName = file.Split('/');
            string fileName = splittedName[splittedName.Length - 1];
            return fileName;
        }

        protected void LoadInfo(string file)
        {
            string fileName = GetFileName(file);
            // For file "Act1/Intro", this loads "NorviVo/Files/Act1/Intro/Intro_infos".
            TextAsset infoAsset = Resources.Load("NorviVo/Files/" + file + "/" + fileName + "_infos") as TextAsset;
            if (infoAsset == null)
            {
                throw new Exception(string.Format("File is missing : NorviVo/Files/{0}/{1}_infos.bytes", 
                    file, fileName));
            }

            // Load
            Infos info = null;
            // Only the two modes shown fill info; any other mode leaves it null, and reading
            // players below throws.
            switch (m_serializationMode)
            {
                case "NETBinary":
                {
                    Helper.Utilities.DataManager.LoadBinaryData(infoAsset.bytes, out info);
                }
                break;

                case "Protobuf":
                {
                    // Registers contract subtypes with protobuf-net before the first protobuf
                    // read. LoadFile's protobuf read relies on this having run, since Initialize
                    // calls LoadInfo before LoadFile.
                    ProtobufManager.Init();
                    using (MemoryStream memoryStream = new MemoryStream(infoAsset.bytes, false))
                    {
                        info = ProtoBuf.Serializer.Deserialize<Infos>(memoryStream);
                    }
                }
                break;
            }
            m_playersNumber = info.players;
        }

        /// <summary>
        /// Saves the outgoing file's persistent data, then deserializes and initializes the new
        /// objects and resets the current object. It then restores any data saved earlier for this
        /// file, so returning to a visited file keeps state such as the used flags.
        /// </summary>
        public void LoadFile(string file, int lang)
        {
            // Saving fiction data if needed.
            SaveFictionData();

            // Load all data in objects container.
            string fileName = GetFileName(file);
            // The language index is appended to the name: file "Act1/Intro" with lang 2 loads
            // ".../Act1/Intro/Intro_2".
            TextAsset objectsAsset = Resources.Load("NorviVo/Files/" + file + "/" + fileName + "_" + lang) as TextAsset;
            if (objectsAsset == null)
            {
                throw new Exception(string.Format("File is missing : NorviVo/Files/{0}/{1}.bytes",
                    file, fileName));
            }

            // Load
            ObjectsContainer container = null;
            switch (m_serializationMode)
            {
                case "NETBinary":
                {
                    Helper.Utilities.DataManager.LoadBinaryData(objectsAsset.bytes, out container);
                }
                break;

                case "Protobuf":
                {
                    using (MemoryStream memoryStream = new MemoryStream(objectsAsset.bytes, false))
                    {
                        container = new ObjectsContainer(ProtoBuf.Serializer.Deserialize<FictionObjectsContainer>(memoryStream).objs);
                    }
                }
                break;
            }
            // The runtime array must convert to IFictionObject[], which a FictionObject[] from the
            // protobuf path does through array covariance. Array positions are the ids that
            // children arrays refer to.
            m_fictionObjects = (IFictionObject[])container.objects;
            for (int i = 0; i < m_fictionObjects.Length; i++)
            {
                m_fictionObjects[i].Initialize(this, lang);
            }

            // Resetting fiction's story
            m_current = null;
            m_justLoadedNewFile = true;
            m_currentLang = lang;
            // Slashes become dashes to form the persistent-data key: "Act1/Intro" becomes
            // "Act1-Intro".
            m_currentFile = file.Replace('/', '-');

            // Loading fiction data if needed.
            LoadFictionData();
        }
        #endregion

        #region Persistent data management
        Dictionary<string, object> m_persistentData;

        /// <summary>
        /// Snapshots each object's persistent data by array index under the current key, replacing
        /// any older snapshot. On the first load there is no key yet, so nothing is saved.
        /// </summary>
        void SaveFictionData()
        {
            if (string.IsNullOrEmpty(m_currentFile))
                return;

            // Save story data in memory
            var container = new ObjectsContainer();
            container.objects = new object[m_fictionObjects.Length];
            for (int i = 0; i < m_fictionObjects.Length; i++)
            {
                container.objects[i] = m_fictionObjects[i].GetPersistentData();
            }

            // Store or override it
            if (m_persistentData.ContainsKey(m_currentFile))
            {
                m_persistentData[m_currentFile] = container;
            }
            else
            {
                m_persistentData.Add(m_currentFile, container);
            }
        }

        /// <summary>
        /// Data is restored by index, so it matches only if the file yields its objects in the same
        /// order each time it loads.
        /// </summary>
        void LoadFictionData()
        {
            if (string.IsNullOrEmpty(m_currentFile))
                return;

            if (!m_persistentData.ContainsKey(m_currentFile))
            {
                return;// It's a new file, so just return.
            }

            // Give the fiction objects persistent data
            var container = m_persistentData[m_currentFile] as ObjectsContainer;
            for (int i = 0; i < m_fictionObjects.Length; i++)
            {
                m_fictionObjects[i].SetPersistentData(container.objects[i]);
            }
        }
        #endregion


        #region Story Functioning !
        /// <summary>
        /// Selects the given object to become the new 'current' story instance
        /// </summary>
        public void Select(IFictionObject obj)
        {
            // Don't do anything if the selected object is already selected.
            if (obj == m_current)
            {
                return;
            }

            // Select it
            obj.Select();

            // Have to switch player somewhere ?
            m_current = obj;
            // The delay queue ticks only on player-input selections, and before this object's
            // effects play. Delays therefore count player turns, and an effect queued during this
            // call is first ticked on the next such selection: queued with delay 2, it plays on
            // the second player-input selection after this one.
            if (m_current != null && m_current.isPlayerInput)
            {
                m_queue.Update();
            }

            // Play effects
            if (obj.effects != null)
            {
                for (int i = 0; i < obj.effects.Length; i++)
                {
                    obj.effects[i].Play();
                }
            }

            // Switch to next player
            SwitchPlayers();
        }

        void SwitchPlayers()
        {
            // The turn passes only for a player-input object in a story with more than one player.
            // switchPlayerNextTurn is reset to true afterwards, so setting it false before this
            // call skips exactly one switch.
            if (m_current != null && m_current.isPlayerInput && m_playersNumber > 1 && switchPlayerNextTurn)
            {
                NextPlayer();
            }
            switchPlayerNextTurn = true;
        }

        void NextPlayer()
        {
            // Wraps round: with 3 players, player 2 is followed by player 0.
            m_playerID++;
            if (m_playerID >= m_playersNumber)
            {
                m_playerID = 0;
            }
        }

        /// <summary>
        /// Sends back all the possible actions.
        /// </summary>
        public IFictionObject[] MoveNext()
        {
            // Marks this story as the static current one and clears the just-loaded flag, which
            // stays true only between LoadFile and the next MoveNext.
            current = this;
            m_justLoadedNewFile = false;

            // Contenu
            List<IFictionObject> objs;

            // Racines
            if (m_current == null)
            {
                // With nothing selected, the candidates are all valid objects tagged Start;
                // otherwise they are the current object's children, looked up as indices into the
                // loaded array.
                objs = GetObjectsWithTag(m_startHash).ToList();
            }
            else // Noeuds ou Phrases
            {
                objs = new List<IFictionObject>();
                if (m_current.children != null)
                {
                    for (int i = 0; i < m_current.children.Length; i++)
                    {
                        objs.Add(m_fictionObjects[m_current.children[i]]);
                    }
                }
            }

            // On enlève les noeuds déjà utilisés
            // On enlève les noeuds mal taggés
            for (int i = objs.Count - 1; i >= 0; i--)
            {
                // Drops objects already used by an onlyOnce selection and those whose tags or
                // counters fail for the current player. This check runs before ManageMasks may
                // move the turn to another player.
                if (objs[i].used || !IsValid(objs[i]))
                {
                    objs.RemoveAt(i);
                }
            }

            // Manage the masks
            ManageMasks(objs);

            // Tri par ordre de priorité
            SortByPriority(ref objs);

            // If objects are over max
            if (objs.Count > maxPunchlines)
            {
                // Truncation follows the priority sort, so the highest-priority objects are kept;
                // shuffling afterwards only reorders those kept.
                objs.RemoveRange(maxPunchlines, objs.Count - maxPunchlines);
            }

            // Randomize answers
            if (m_randomize)
            {
                Randomize(ref objs);
            }

            return objs.ToArray();
        }

        IFictionObject[] GetObjectsWithTag(int tag)
        {
            var objs = new List<IFictionObject>();

            for (int i = 0; i < m_fictionObjects.Length; i++)
            {
                if (m_fictionObjects[i].IsTaged(tag) && IsValid(m_fictionObjects[i]))
                {
                    objs.Add(m_fictionObjects[i]);
                }
            }

            return objs.ToArray();
        }

        bool IsValid(IFictionObject obj)
        {
            return TagsAreOk(obj) && CountersAreOk(obj);
        }

        bool TagsAreOk(IFictionObject obj)
        {
            return m_tags.ContainsAllTags(obj.hashedTags, m_playerID);
        }

        /// <summary>
        /// Every listed condition must hold, and a counter that was never added fails its condition
        /// outright. Example: condition '≥' 5 passes while the counter is 5 or more.
        /// </summary>
        bool CountersAreOk(IFictionObject obj)
        {
            if (obj.counters == null)
                return true;

            for (int i = 0; i < obj.counters.Length; i++)
            {
                int value;
                if (m_counters.GetCountervalue(obj.counters[i].hash, out value))
                {
                    if (!obj.counters[i].CompareTo(value))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Objects that are not player input count as affecting every player, so a single one of
        /// them stops the search.
        /// </summary>
        void ManageMasks(List<IFictionObject> objs, int tries = 0)
        {
            /* Si aucun des choix n'affecte le joueur courant
             * On passe au suivant et on recalcule les valeurs */
            bool affectsNoOne = true;
            for (int i = 0; i < objs.Count; i++)
            {
                if (objs[i].isPlayerInput)
                {
                    if (objs[i].mask.AffectPlayer(m_playerID))
                    {
                        affectsNoOne = false;
                    }
                }
                else
                {
                    affectsNoOne = false;
                }

                if (!affectsNoOne)
                    break;
            }
            // Retries with the next player, once around all of them; when none matches, the turn is
            // back with the same player and every player-input object is removed below.
            if (affectsNoOne && objs.Count > 0 && tries < m_playersNumber)
            {
                NextPlayer();
                ManageMasks(objs, tries + 1);
                return;
            }

            /* Enlève des choix disponibles tous les choix qui n'affecte pas le joueur mis en argument */
            for (int i = objs.Count - 1; i >= 0; i--)
            {
                // Removal uses the player chosen above, which may differ from the one whose tags
                // were checked in MoveNext.
                if (objs[i].isPlayerInput && !objs[i].mask.AffectPlayer(m_playerID))
                {
                    objs.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// The global UnityEngine.Random state is saved and restored, so the shuffle leaves the
        /// engine-wide random sequence where it was. Range(0, i) excludes i, so each position swaps
        /// with an earlier one; with two objects the order is always reversed.
        /// </summary>
        void Randomize(ref List<IFictionObject> objs)
        {
            if (objs.Count < 2)
                return;

            var randState = UnityEngine.Random.state;

            for (int i = objs.Count - 1; i >= 0; i--)
            {
                int rdmIndex = UnityEngine.Random.Range(0, i);
                IFictionObject swapValue = objs[i];
                objs[i] = objs[rdmIndex];
                objs[rdmIndex] = swapValue;
            }

            UnityEngine.Random.state = randState;
        }

        /// <summary>
        /// Swaps any later object with higher priority into position i, giving descending priority,
        /// but objects of equal priority may not keep their original order. Example: priorities 1,
        /// 3, 2 become 3, 1, 2 after the first pass and 3, 2, 1 after the second.
        /// </summary>
        void SortByPriority(ref List<IFictionObject> objs)
        {
            if (objs.Count < 2)
                return;

            for (int i = 0; i < objs.Count; i++)
            {
                for (int j = i; j < objs.Count; j++)
                {
                    if (objs[j].HasPriorityOver(objs[i]))
                    {
                        IFictionObject swapValue = objs[i];
                        objs[i] = objs[j];
                        objs[j] = swapValue;
                    }
                }
            }
        }

        /// <summary>
        /// The tag and counter methods below forward to the shared Tags and Counters that IsValid
        /// reads, so their changes affect the next MoveNext.
        /// </summary>
        public void AddTags(int[] tags, PlayersMask mask)
        {
            m_tags.AddTags(tags, mask);
        }

        public void RemoveTags(int[] tags, PlayersMask mask)
        {
            m_tags.RemoveTags(tags, mask);
        }

        public void BanishTags(int[] tags, PlayersMask mask)
        {
            m_tags.BanTags(tags, mask);
        }

        public void AddCounter(int hash, int value, bool valueIsCounter, char behavior = 'n', int min = 0, int max = 0)
        {
            m_counters.AddCounter(hash, value, valueIsCounter, behavior, min, max);
        }

        public void UpdateCounter(int hash, int value, bool valueIsCounter, char operatorToUse)
        {
            m_counters.UpdateCounter(hash, value, valueIsCounter, operatorToUse);
        }

        /// <summary>
        /// Returns -1 when the counter does not exist, which cannot be told apart from a counter
        /// holding -1.
        /// </summary>
        public int GetCounterValue(int hash)
        {
            int value;
            m_counters.GetCountervalue(hash, out value);
            return value;
        }

        public void RemoveCounter(int hash)
        {
            m_counters.RemoveCounter(hash);
        }

        public void AddEffectToQueue(Effect effect)
        {
            m_queue.AddEffect(effect);
        }

        /// <summary>
        /// Linear search by reference, returning -1 when the object is not in the loaded array.
        /// </summary>
        int IndexOf(IFictionObject obj)
        {
            for (int i = 0; i < m_fictionObjects.Length; i++)
            {
                if (obj == m_fictionObjects[i])
                {
                    return i;
                }
            }

            return -1;
        }
        #endregion
    }
}
