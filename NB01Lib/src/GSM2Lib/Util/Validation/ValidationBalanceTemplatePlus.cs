/*
 * Checks text entered for the "+" balance measure-range template and collects the reasons it
 * fails. The checks run in order, and only the first failing one adds a message: null or empty
 * text, then characters outside the allowed set, then a missing "%f" placeholder. The bool result
 * is true exactly when no message was added.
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
    /// Класс представляет сервис перовиерки введённого в поле нужного параметра Balance properties	Measure range for "+" 
    /// </summary>
    public class ValidationBalanceTemplatePlus : MVVMSupport.IService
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


            // A match is any character other than Cyrillic letters, Unicode digits, the A-z range
            // (which also spans [ \ ] ^ _ and backtick), whitespace, or the listed punctuation,
            // which includes | and the double quote.
            Regex regex_1 = new Regex(@"[^\p{IsCyrillic}\p{N}A-z\s\$\>|<\~\%\.\:\!\'\#\&\*\(\)\?\;\}\{\@\/""]");
            if (string.IsNullOrEmpty(text))
            {
                validationErrors.Add(Resources.Lang_ValidateNotEmpty ?? "");
            }
            else
            {
                if (regex_1.IsMatch(text))
                {
                    StringBuilder stringBuilder_1 = new StringBuilder();
                    foreach (Match match in regex_1.Matches(text))
                    {
                        stringBuilder_1.Append("\"" + match.Value + "\", ");
                    }
                    // At least one match was appended, so this only drops the final ", ". For
                    // "a+b-c" the message ends with "+", "-".
                    stringBuilder_1.Remove(stringBuilder_1.Length - 2, 2);
                    validationErrors.Add($"{Resources.Lang_BalanceTamplateError}: {stringBuilder_1}");
                }
                else
                {                  
                   
                   
                    Regex regex_2 = new Regex(@"(\%f)");
                    // Reached only when every character is allowed. "Bal %f" passes and "Bal %d"
                    // fails.
                    if (!regex_2.IsMatch(text) ) 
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
