using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using NorviVo.Adjustable;
using NorviVo.Engine;
using Helper.Utilities;

namespace NorviVo.Template.Classic
{
    /// <summary>
    /// Loads the saved game (offline or from the online room), makes the story and hands both to
    /// the game system; keeps the checkpoints.
    /// </summary>
    [RequireComponent(typeof(GameSystem))]
    public class GameLoader : MonoBehaviour, IAdjustableObject, IRecoveryBehavior
    {
        private GameLoaderData m_settings;
        private IDataManager m_data;
        private string m_checkpoint;
        private bool m_recovery;

        public void Initialize(AdjustableObjectData data)
        {
            try { m_settings = (GameLoaderData)data; }
            catch (InvalidCastException exception) { Debug.LogError(exception.Message); return; }

            StartCoroutine(Load());
        }

        private IEnumerator Load()
        {
            // Waits a frame, so that every object of the template has run its Start.
            yield return null;

            bool online = PlayerSettings.instance.Contains("Online") && (bool)PlayerSettings.instance.Get("Online");
            if (online)
                m_data = new OnlineDataManager(m_settings.player, m_settings.file);
            else
                m_data = new OfflineDataManager(m_settings.player, m_settings.file);

            if (m_settings.removeSaveAtStart)
                m_data.DeleteSave();

            m_data.Load(data =>
            {
                UnityEngine.Random.InitState(data.seed);
                foreach (KeyValuePair<string, object> field in data.additionalFields)
                {
                    if (field.Key.StartsWith("Name"))
                        PlayerSettings.instance.Add(field.Key, field.Value);
                }

                Story story = new Story(data.file, Language.instance.index, m_settings.startMaxPunchlines);
                GetComponent<GameSystem>().Play(story, m_data, online);
            });
        }

        public void OnStartRecovery()
        {
            m_recovery = true;
        }

        public void OnEndRecovery()
        {
            m_recovery = false;
        }

        /// <summary>
        /// Copies the save under the name and makes it the last checkpoint. A replayed checkpoint
        /// is not copied again, since the save then already holds the later choices.
        /// </summary>
        public void CreateCheckpoint(string name)
        {
            if (!m_recovery)
                m_data.CreateCheckpoint(name);
            m_checkpoint = name;
        }

        public void SetCheckpoint(string name)
        {
            m_checkpoint = name;
        }

        /// <summary>
        /// Puts the last checkpoint back as the save and loads the scene again, which replays it.
        /// </summary>
        public void LoadLastCheckpoint()
        {
            m_data.LoadCheckpoint(m_checkpoint);
            ApplicationManager.instance.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
