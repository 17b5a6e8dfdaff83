/*
 * Validates balance template text with the same character set and "%f" rule as
 * ValidationBalanceTemplatePlus. Unlike that class, null or empty text skips both checks and
 * returns true. Errors are gathered in a new list, and the result is true when the list stays
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MVVMSupport;
using ResourcesLib.Properties;

namespace GSM2Lib.Util.Validation
{
    /// <summary>
    /// Класс представляет сервис перовиерки введённого в поле нужного параметра 
    /// </summary>
    public class ValidationBalanceTempleteMinus : MVVMSupport.IService
    {
        /// <summary>
        /// реализация метода проверки вводимого в текстовое поле значения 
        /// </summary>
        /// <param name="text"></param>
        /// <param name="validationErrors"></param>
        /// <returns></returns>
        public bool ValidationText(string text, out System.Collections.Generic.ICollection<string> validationErrors)
        {
            validationErrors = new List<string>();


            // Any character outside Cyrillic letters, Unicode digits, the A-z range, whitespace
            // and the listed punctuation is a match and is reported.
            Regex regex_1 = new Regex(@"[^\p{IsCyrillic}\p{N}A-z\s\$\>|<\~\%\.\:\!\'\#\&\*\(\)\?\;\}\{\@\/""]");

            // Empty input is allowed here, so a blank field passes validation.
            if (!string.IsNullOrEmpty(text))
            {
                if (regex_1.IsMatch(text))
                {
                    StringBuilder stringBuilder_1 = new StringBuilder();
                    foreach (Match match in regex_1.Matches(text))
                    {
                        stringBuilder_1.Append("\"" + match.Value + "\", ");
                    }
                    // Every match appended a quoted value followed by ", ", so this drops only the
                    // final comma and space.
                    stringBuilder_1.Remove(stringBuilder_1.Length - 2, 2);
                    validationErrors.Add($"{Resources.Lang_BalanceTamplateError}: {stringBuilder_1}");
                }
                else
                {
                    Regex regex_2 = new Regex(@"(\%f)");
                    // Checked only after the character test passes, so one text never gets both
                    // messages.
                    if (!regex_2.IsMatch(text))
                    {
                        validationErrors.Add(Resources.Lang_BalanceTamplateError_Regex ?? "");
                    }
                }

            }

            return validationErrors.Count == 0;
        }

        /// <summary>
        /// реализация перегрузки метода.
        /// </summary>
        public bool ValidationText(string text, out ICollection<string> validationErrors, int minValue, int maxValue)
        {
            throw new NotImplementedException();
        }
    }
}
