/*
 * Raises onSave when save.bytes exists in the persistent data folder and onNoSave otherwise; it
 * checks the same file that CheckRoomUpdate writes for offline play.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using NorviVo.Engine;
using Helper.UI;

namespace NorviVo.Template.Classic
{
    public class CheckExistingSaveAction : MenuAction
    {
        public UnityEvent onSave, onNoSave;

        public override void Execute()
        {
            base.Execute();

            if (File.Exists(Application.persistentDataPath + "/save.bytes"))
            {
                this.onSave.Invoke();
            }
            else
            {
                this.onNoSave.Invoke();
            }
        }
    }
}
