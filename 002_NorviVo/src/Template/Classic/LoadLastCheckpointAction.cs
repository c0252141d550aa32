/*
 * Asks the first GameLoader found in the scene to load its last checkpoint; when there is no
 * loader, nothing happens.
 */
using UnityEngine;
using UnityEngine.Events;
using NorviVo.Engine;
using Helper.UI;

namespace NorviVo.Template.Classic
{
    public class LoadLastCheckpointAction : MenuAction
    {
        public override void Execute()
        {
            base.Execute();

            GameLoader loader = FindObjectOfType<GameLoader>();

            if (loader != null)
            {
                loader.LoadLastCheckpoint();
            }
        }
    }
}
