/*
 * Requires a non-empty password of characters in the range A-z or digits. Null or empty text adds
 * the count message, and other characters add the symbol message. The A-z range also admits the
 * six characters between Z and a, such as the underscore.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace JaltaRen.utils.validation
{
    public class ValidationServicePassword : IService
    {
        public bool ValidationText(string text, out ICollection<string> validationErrors)
        {

            validationErrors = new List<string>();

            if (!string.IsNullOrEmpty(text))
            {

                if (text.Length < 1)
                {
                    validationErrors.Add(Properties.Resources.Lang_ValidatePasswordCount ?? "");

                }
                var checkTextReg = new Regex("[^A-z0-9]+");
                if (checkTextReg.IsMatch(text))
                {
                    validationErrors.Add(Properties.Resources.Lang_ValidatePass ?? "");
                }

            }
            else
            {
                validationErrors.Add(Properties.Resources.Lang_ValidatePasswordCount ?? "");
            }

            return validationErrors.Count == 0;

        }
    }
}
