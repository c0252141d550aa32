using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using NorviVo.Engine;

namespace NorviVo.Template.Classic
{
    /// <summary>
    /// Turn loop: asks the story for the next objects, tells every FictionStateObject, selects the
    /// automatic lines and the bot's answers, and saves the player-input choices.
    /// </summary>
    public class GameSystem : MonoBehaviour
    {
        private Story m_story;
        private IDataManager m_data;
        private bool m_online;
        private bool m_replay;
        private IFictionObject m_last;
        private List<FictionStateObject> m_objects;

        /// <summary>
        /// Gets or sets whether the next dead end is an ending.
        /// </summary>
        public bool ending { get; set; }

        /// <summary>
        /// Gets the last selected object.
        /// </summary>
        public IFictionObject last
        {
            get { return m_last; }
        }

        private int player
        {
            get { return m_data.data.player; }
        }

        /// <summary>
        /// Starts the game: the saved path is replayed as a recovery, then the story goes on.
        /// </summary>
        public void Play(Story story, IDataManager data, bool online)
        {
            m_story = story;
            m_data = data;
            m_online = online;
            m_objects = FindAll<FictionStateObject>();
            for (int i = 0; i < m_objects.Count; i++)
            {
                m_objects[i].online = online;
                m_objects[i].player = player;
            }

            if (!data.IsEmpty())
            {
                List<IRecoveryBehavior> recovery = FindAll<IRecoveryBehavior>();
                recovery.ForEach(behavior => behavior.OnStartRecovery());
                Load(data.GetPath());
                recovery.ForEach(behavior => behavior.OnEndRecovery());
            }

            Continue();
        }

        /// <summary>
        /// Index of the object in the story file, as the saves store it.
        /// </summary>
        public int IndexOf(IFictionObject obj)
        {
            return Array.IndexOf(m_story.fictionObjects, obj);
        }

        /// <summary>
        /// Replays the given player-input choices; the automatic lines around them are derived
        /// again. Nothing is saved.
        /// </summary>
        public void Load(int[] path)
        {
            m_replay = true;
            Continue();
            for (int i = 0; i < path.Length; i++)
            {
                IFictionObject obj = m_story.fictionObjects[path[i]];
                Notify(new IFictionObject[] { obj }, m_story.currentPlayer == player, true);
                Select(obj);
                Continue();
            }
            m_replay = false;
        }

        /// <summary>
        /// Selects the chosen object, unless it is already the last one, then goes on.
        /// </summary>
        public void MoveNext(IFictionObject obj)
        {
            if (obj != m_last)
            {
                Notify(new IFictionObject[] { obj }, m_story.currentPlayer == player, true);
                Select(obj);
            }

            Continue();
        }

        private void Continue()
        {
            IFictionObject next;
            while ((next = Step()) != null)
            {
                Select(next);
            }
        }

        /// <summary>
        /// Tells the objects of the next step; returns the object to select now, or null when the
        /// loop waits (choice, partner, dead end, or the end of a replayed step).
        /// </summary>
        private IFictionObject Step()
        {
            IFictionObject[] objs = m_story.MoveNext();
            bool thisPlayerTurn = m_story.currentPlayer == player;
            bool input = IsPlayerInput(objs);

            // An empty step counts as input, so a replay stops there too.
            if (m_replay && input)
            {
                return null;
            }

            if (objs.Length == 0)
            {
                m_objects.ForEach(state => state.OnDeadEnd(ending));
                return null;
            }

            if (!input)
            {
                Notify(objs, thisPlayerTurn, true);
                return objs[0];
            }

            // Online, the other player's choice comes back through CheckRoomUpdate.
            if (thisPlayerTurn || m_online)
            {
                Notify(objs, thisPlayerTurn, false);
                return null;
            }

            IFictionObject bot = objs[0];
            for (int i = 1; i < objs.Length; i++)
            {
                if (((CustomPunchline)objs[i]).botPriority > ((CustomPunchline)bot).botPriority)
                {
                    bot = objs[i];
                }
            }

            Notify(new IFictionObject[] { bot }, false, true);
            return bot;
        }

        private void Select(IFictionObject obj)
        {
            // Online, only this device's own choices go to the room.
            bool save = !m_replay && obj.isPlayerInput && (!m_online || m_story.currentPlayer == player);

            m_story.Select(obj);
            m_last = obj;
            m_objects.ForEach(state => state.OnSelect(obj));

            if (save)
            {
                m_data.Save(IndexOf(obj), OnSaved);
            }
        }

        private void OnSaved(string error)
        {
            if (error != null)
            {
                Debug.LogError("Save failed : " + error);
            }
        }

        private void Notify(IFictionObject[] objs, bool isThisPlayerTurn, bool autoSelect)
        {
            m_objects.ForEach(state => state.MoveNext(objs, isThisPlayerTurn, autoSelect));
        }

        private static bool IsPlayerInput(IFictionObject[] objs)
        {
            for (int i = 0; i < objs.Length; i++)
            {
                if (!objs[i].isPlayerInput)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Every component of type T in the scene, inactive ones included.
        /// </summary>
        private static List<T> FindAll<T>()
        {
            List<T> found = new List<T>();
            GameObject[] roots = SceneManager.GetActiveScene().GetRootGameObjects();
            for (int i = 0; i < roots.Length; i++)
            {
                found.AddRange(roots[i].GetComponentsInChildren<T>(true));
            }

            return found;
        }
    }
}
