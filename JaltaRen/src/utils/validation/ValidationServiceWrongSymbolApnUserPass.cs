/*
 * Applies the same character check as ValidationServiceWrongSymbol with the underscore also
 * allowed, and reports its own message. Null or empty text skips the check and returns true.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace JaltaRen.utils.validation
{
    public class ValidationServiceWrongSymbolApnUserPass : IService
    {

        public bool ValidationText(string text, out ICollection<string> validationErrors)
        {
            validationErrors = new List<string>();
            var checkTextReg = new Regex("[^A-Za-z0-9\\.\\-\\/_]");
            if (!string.IsNullOrEmpty(text))
            {
                if (checkTextReg.IsMatch(text))
                {
                    validationErrors.Add(Properties.Resources.Lang_ValidateWrongSymbolApnUserPass ?? "");
                }
            }
            return validationErrors.Count == 0;
        }
    }
}
