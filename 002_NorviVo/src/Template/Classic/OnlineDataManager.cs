/*
 * Fetches and pushes game state through AsynchronousNetwork room calls instead of a file. Load
 * fills player, seed, two names and the path from the room's JSON, then calls back; Save sends one
 * index and retries on error. Within this class the path is changed only by Load.
 */
using System;
using NorviVo.Network;
using Helper;
using Helper.Utilities;
using UnityEngine;

namespace NorviVo.Template.Classic
{
	public class OnlineDataManager : IDataManager
	{
        private GameData m_data;

        private int m_try;

		public OnlineDataManager()
		{
			m_data = new GameData();
        }
		public OnlineDataManager(int player, string file)
		{
			m_data = new GameData(UnityEngine.Random.Range(int.MinValue, int.MaxValue), player, file);
        }

		public GameData data
		{ get { return m_data; } }
		
		#region IDataManager implementation
		
		public void Load(Action<GameData> callback)
		{
			AsynchronousNetwork.instance.GetRoomData((error, json) => {
				if (!string.IsNullOrEmpty(error))
				{
					// On error the popup is shown and the callback is never called.
					Popup.instance.Activate(error);
					return;
				}
				
				// Get data
				m_data.player 				= int.Parse(json["player"]);
				m_data.seed 				= int.Parse(json["seed"]);
				// Dictionary.Add throws on an existing key, so these calls expect an
				// additionalFields without Name1 or Name2.
				m_data.additionalFields.Add("Name1", json["name1"]);
				m_data.additionalFields.Add("Name2", json["name2"]);
				
				m_data.path.Clear();
				if (!string.IsNullOrEmpty(json["history"]) && json["history"] != "null")
				{
					// For example "12-5-" splits into 12, 5 and an empty entry, which is skipped,
					// giving a path of [12, 5].
					var ids = json["history"].Split(new char[] {'-'});
					for (int i = 0; i < ids.Length; i++)
					{
						if (string.IsNullOrEmpty(ids[i])) continue;
						m_data.path.Add(int.Parse(ids[i]));
					}
				}

				if (callback != null) callback(m_data);
			});
		}
		public void Save(int index, Action<string> callback)
		{
			AsynchronousNetwork.instance.UpdateRoom(index, (error) => {
				if (!string.IsNullOrEmpty(error))
                {
                    m_try++;
                    // m_try counts failures across retries: failures one to four retry, the fifth
                    // reports the error; it is reset after either outcome.
                    if (m_try < 5) Save(index, callback);
					else
                    {
                        callback(error);
                        m_try = 0;
                    }
                }
				else
                {
                    callback(error);
                    m_try = 0;
                }
            });
		}

        public void CreateCheckpoint(string name)
        {
        }
        public void LoadCheckpoint(string name)
        {
        }

        public int[] GetPath()
		{
			return m_data.path.ToArray();
		}
        public void RemoveLast()
		{
		}

		public void Reset()
		{
		}
		public void DeleteSave()
		{
        }
		public bool IsEmpty()
		{
			return m_data.path.Count == 0;
		}
		
		#endregion
	}
}
