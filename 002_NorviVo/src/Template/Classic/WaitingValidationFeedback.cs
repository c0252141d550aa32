/*
 * Feedback shown from the moment something is selected until the story moves on or reaches a dead
 * end. Each override calls the base first and then sets the visibility.
 */
using UnityEngine;

namespace NorviVo.Template.Classic
{
    public class WaitingValidationFeedback : FictionStateObject
    {
        public override void OnSelect(Engine.IFictionObject obj)
        {
            base.OnSelect(obj);
            gameObject.SetActive(true);
        }

        public override void MoveNext(Engine.IFictionObject[] objects, bool isThisPlayerTurn, bool autoSelect)
        {
            base.MoveNext(objects, isThisPlayerTurn, autoSelect);
            gameObject.SetActive(false);
        }

        public override void OnDeadEnd(bool ending)
        {
            base.OnDeadEnd(ending);
            gameObject.SetActive(false);
        }
    }
}
