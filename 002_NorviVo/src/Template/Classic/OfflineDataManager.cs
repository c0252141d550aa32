/*
 * Keeps a GameData in memory and mirrors it to save.bytes in the persistent data path. Save
 * appends an index, copies Name1 to Name32 from PlayerSettings and writes the file; Load reads it
 * back. Checkpoints are copies of that file under another name, and the in-memory path list drives
 * GetPath, RemoveLast and IsEmpty.
 */
using System;
using System.IO;
using Helper;
using Helper.Utilities;
using UnityEngine;

namespace NorviVo.Template.Classic
{
    public class OfflineDataManager : IDataManager
    {
        private GameData m_data;
        private string m_filePath;

        public OfflineDataManager()
        {
            m_data = new GameData();
            m_filePath = Application.persistentDataPath + "/save.bytes";
        }
        public OfflineDataManager(int player, string file)
        {
            // Unity's int overload of Range excludes the upper bound, so the seed is never
            // int.MaxValue.
            m_data = new GameData(UnityEngine.Random.Range(int.MinValue, int.MaxValue), player, file);
            m_filePath = Application.persistentDataPath + "/save.bytes";
        }

        public GameData data
        {
            get { return m_data; }
        }

        #region IDataManager implementation

        public void Load(Action<GameData> callback)
        {
            if (PlayerSettings.instance.Contains("Player"))
                m_data.player = (int)PlayerSettings.instance.Get("Player");

            // When the file exists, the loaded object replaces m_data, so the player value then
            // comes from the file.
            if (File.Exists(m_filePath))
                DataManager.LoadBinaryData(m_filePath, out m_data);
            callback(m_data);
        }
        public void Save(int index, Action<string> callback)
        {
            m_data.path.Add(index);

            // Custom data
            for (int i = 0; i < 32; i++)
            {
                string name = "Name" + (i + 1);
                // Names already present are kept, so a value stored by an earlier Save is not
                // updated.
                if (PlayerSettings.instance.Contains(name) && !data.additionalFields.ContainsKey(name))
                    data.additionalFields.Add(name, PlayerSettings.instance.Get(name));
            }

            try
            {
                // Only IOException is caught; the callback gets its message on failure, or null on
                // success.
                DataManager.SaveBinaryData(m_filePath, m_data);
            }
            catch (IOException e)
            {
                Debug.LogErrorFormat("Catch exception : {0}", e.Message);
                callback(e.Message);
                return;
            }
            callback(null);
        }

        public void CreateCheckpoint(string name)
        {
            if (File.Exists(m_filePath))
                File.Copy(m_filePath, Application.persistentDataPath + "/" + name + ".bytes", true);
        }
        public void LoadCheckpoint(string name)
        {
            var checkpoint = Application.persistentDataPath + "/" + name + ".bytes";
            // Only the file is replaced; m_data stays as it was until Load runs again.
            if (File.Exists(checkpoint))
                File.Copy(checkpoint, m_filePath, true);
        }

        public int[] GetPath()
        {
            return m_data.path.ToArray();
        }
        public void RemoveLast()
        {
            if (m_data.path.Count > 0)
                m_data.path.RemoveAt(m_data.path.Count - 1);
        }

        public void Reset()
        {
            m_data.path.Clear();
        }
        public void DeleteSave()
        {
            // Clears only the path in memory; seed, player and extra fields remain.
            Reset();
            if (File.Exists(m_filePath))
                File.Delete(m_filePath);
        }
        public bool IsEmpty()
        {
            return m_data.path.Count == 0;
        }

        #endregion
    }
}
