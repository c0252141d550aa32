/*
 * Adds a match check to input validation. The text must first pass the base rules and then equal
 * the referenced field's text exactly, letter case included. On a mismatch the error event fires
 * only when errorMessage is true.
 */
using UnityEngine.UI;
using Helper.UI;

namespace NorviVo.Template.Classic
{
    public class ConfirmPasswordValidation : InputValidation
    {
        public InputField field;

        protected override bool IsValid(string text, bool errorMessage)
        {
            bool valid = base.IsValid(text, errorMessage);

            if (!valid)
            {
                return false;
            }

            if (this.field.text != text)
            {
                if (errorMessage)
                {
                    this.onShowErrorMessage.Invoke();
                }

                return false;
            }

            return true;
        }
    }
}
