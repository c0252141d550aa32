using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NorviVo.Engine;
using NorviVo.Adjustable;
using NorviVo.Template.Classic;
using Helper.Utilities;

namespace NorviVo.Network
{
    /// <summary>
    /// Starts an online game in the room found, accepted or answered: the room becomes the game's,
    /// Online is set and the game scene loads, where the loader picks the online data.
    /// </summary>
    public class StartOnlineGame : MonoBehaviour
    {
        #region Fields

        public string            sceneName   = null;
        public InputField        officerName = null;
        public FindRandomPartner finder      = null;
        public CheckInvitation   checker     = null;

        #endregion

        private void Awake()
        {
            // Back on the menu, the next game is offline until an online start.
            PlayerSettings.instance.Add("Online", false);
        }

        #region Actions

        /// <summary>
        /// Looks for a partner on the side chosen in the menu.
        /// </summary>
        public void FindPartner()
        {
            GameLoaderData data = (GameLoaderData)EngineSettings.instance.fields["Loader Data"];

            finder.Launch(Play, officerName.text, data.player);
        }

        /// <summary>
        /// Waits for the answer to the invitation sent; the checker's response is the room id.
        /// </summary>
        public void WaitForAnswer(object invitation)
        {
            checker.Launch(null, ((Dictionary<string, string>)invitation)["id"]);
        }

        public void Play(object room)
        {
            // A string is the room id; AcceptInvitation's reply is the room, which the client has kept.
            if (room is string)
            {
                AsynchronousNetwork.instance.roomID = (string)room;
            }

            PlayerSettings.instance.Add("Online", true);

            ApplicationManager.instance.LoadScene(sceneName);
        }

        #endregion
    }
}
