/*
 * Keeps an online game in step with the partner by polling the room during the partner's turn.
 * OnSelect records the game index of this player's latest input, and MoveNext starts the Check
 * coroutine when the partner is to play. Callback then either replays the history entries after
 * that index or, when the room is closed, offers to continue offline. The offline path may first
 * confirm erasing an existing local save. It then builds a GameData from the room data, writes it
 * to save.bytes, deletes the room, sets Online to false and reloads the current scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using NorviVo.Engine;
using NorviVo.Adjustable;
using NorviVo.Template.Classic;
using Helper.Utilities;

namespace NorviVo.Network
{
    public class CheckRoomUpdate : FictionStateObject
    {
        /// <summary>
        /// Seconds between polls. The wait comes before each request, so the first check happens
        /// this long after the turn passes.
        /// </summary>
        [SerializeField]
        private float m_delta = 5.0F;

        private GameSystem         m_game;
        /// <summary>
        /// The value -1 means no player input has been recorded yet. History is split on '-', so no
        /// parsed entry can equal -1, and in that case the whole history is replayed.
        /// </summary>
        private int                m_lastPunchlineID = -1;
        private bool               m_updated;
        private Template.Classic.AsyncOperation m_called;
        /// <summary>
        /// Once a closed room sets this flag, nothing here clears it, so any later Check run exits
        /// without polling.
        /// </summary>
        private bool               m_stopped;

        private void Start()
        {
            this.m_called = new Template.Classic.AsyncOperation();
            this.m_game = FindObjectOfType<GameSystem>();
        }

        public override void OnSelect(IFictionObject obj)
        {
            base.OnSelect(obj);

            if (this.online && obj.isPlayerInput)
            {
                this.m_lastPunchlineID = this.m_game.IndexOf(obj);
            }
        }

        public override void MoveNext(IFictionObject[] objects, bool isThisPlayerTurn, bool autoSelect)
        {
            base.MoveNext(objects, isThisPlayerTurn, autoSelect);

            // Polling starts only for the partner's live turn: online, not auto-selected, and not
            // this player's turn.
            if (this.online && !autoSelect && !isThisPlayerTurn)
            {
                this.StartCoroutine("Check");
            }
        }

        private IEnumerator Check()
        {
            this.m_updated = false;

            while (!this.m_updated && !this.m_stopped)
            {
                yield return new WaitForSeconds(this.m_delta);

                // Start pairs with MarkAsCompleted at the top of Callback, so the yield below
                // resumes after every reply, whether it carries an error or not.
                this.m_called.Start();
                AsynchronousNetwork.instance.CheckRoomUpdate(this.Callback);

                yield return this.m_called;
            }
        }

        private void Callback(string error, Dictionary<string, string> json)
        {
            this.m_called.MarkAsCompleted();

            if (!string.IsNullOrEmpty(error))
            {
                // An error ends only this round, and the loop polls again after the delay.
                return;
            }

            // bool.Parse accepts only "True" or "False" in any letter case and throws on anything
            // else; a missing key also throws.
            if (bool.Parse(json["closed"]))
            {
                this.m_stopped = true;
                Popup.instance.Activate(
                    Helper.UI.HardCodedMessages.GetMessage("PartnerQuit"),
                    Popup.Type.OK_CANCEL, this.OfflineCheck);

                return;
            }

            if (bool.Parse(json["updated"]))
            {
                this.m_updated = true;

                string[] parts = json["history"].Split('-');
                List<int> history = new List<int>();

                int start = 0;
                // Scanning from the end finds the last occurrence of the recorded index, and the
                // entries after it are the partner's new moves. For example, history "3-7-12-15"
                // with recorded index 7 gives start 2 and replays 12 and 15. If 7 does not appear,
                // start stays 0 and everything is replayed.
                for (int i = parts.Length - 1; i >= 0; i--)
                {
                    // Empty segments from leading, trailing or doubled dashes are skipped.
                    if (string.IsNullOrEmpty(parts[i]))
                    {
                        continue;
                    }

                    if (int.Parse(parts[i]) == this.m_lastPunchlineID)
                    {
                        start = i + 1;
                        break;
                    }
                }

                for (int i = start; i < parts.Length; i++)
                {
                    if (string.IsNullOrEmpty(parts[i]))
                    {
                        continue;
                    }

                    history.Add(int.Parse(parts[i]));
                }

                // When the recorded index is the final entry, nothing is loaded, yet polling still
                // stops because m_updated is already true.
                if (history.Count > 0)
                {
                    this.m_game.Load(history.ToArray());
                    this.m_game.MoveNext(this.m_game.last);
                }
            }
        }

        private void OfflineCheck(bool result)
        {
            if (!result)
            {
                return;
            }

            // An existing local save must be confirmed for erasure first. With no save, the
            // offline copy is written at once.
            if (File.Exists(Application.persistentDataPath + "/save.bytes"))
            {
                this.StartCoroutine(this.WaitForPopupReset());
            }
            else
            {
                this.CreateOfflineSave();
            }
        }

        private IEnumerator WaitForPopupReset()
        {
            // The erase confirmation opens half a second after the partner-quit popup calls back.
            yield return new WaitForSeconds(0.5F);

            Popup.instance.Activate(Helper.UI.HardCodedMessages.GetMessage("EraseGame"), Popup.Type.OK_CANCEL,
                res =>
                {
                    if (!res) return;

                    this.CreateOfflineSave();
                });
        }

        private void CreateOfflineSave()
        {
            AsynchronousNetwork.instance.GetRoomData((err, json) =>
            {
                if (!string.IsNullOrEmpty(err))
                {
                    Popup.instance.Activate(err);
                    return;
                }

                // The story file comes from the shared Loader Data settings, not from the room.
                string file = ((GameLoaderData)EngineSettings.instance.fields["Loader Data"]).file;
                GameData data = new GameData(int.Parse(json["seed"]), int.Parse(json["player"]), file);
                // The "NameN" keys have the same form that NameResolver looks up.
                data.additionalFields.Add("Name1", json["name1"]);
                data.additionalFields.Add("Name2", json["name2"]);

                // The literal text "null" for history maps to an empty path.
                string[] parts = json["history"] != "null" ? json["history"].Split('-') : new string[0];

                for (int i = 0; i < parts.Length; i++)
                {
                    if (string.IsNullOrEmpty(parts[i]))
                    {
                        continue;
                    }

                    data.path.Add(int.Parse(parts[i]));
                }

                // The save is written before the room is deleted and the scene is reloaded.
                // Everything it needs is already in json.
                Helper.Utilities.DataManager.SaveBinaryData(Application.persistentDataPath + "/save.bytes", data);
                AsynchronousNetwork.instance.DeleteRoom(AsynchronousNetwork.instance.roomID, null);

                PlayerSettings.instance.Add("Online", false);

                ApplicationManager.instance.LoadScene(
                    UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            });
        }
    }
}
