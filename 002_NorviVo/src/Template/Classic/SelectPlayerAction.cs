/*
 * Writes the configured player number into the GameLoaderData entry stored under "Loader Data",
 * the same entry that CheckRoomUpdate reads its story file from.
 */
using UnityEngine;
using NorviVo.Engine;
using NorviVo.Adjustable;
using Helper.UI;

namespace NorviVo.Template.Classic
{
    public class SelectPlayerAction : MenuAction
    {
        [SerializeField]
        private int m_player;

        public override void Execute()
        {
            base.Execute();

            GameLoaderData data = (GameLoaderData)EngineSettings.instance.fields["Loader Data"];
            data.player = this.m_player;
        }
    }
}
