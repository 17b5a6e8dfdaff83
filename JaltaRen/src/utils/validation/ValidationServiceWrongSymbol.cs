/*
 * Allows only ASCII letters, digits, dot, hyphen and slash; any other character adds one message.
 * Null or empty text skips the check and passes.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace JaltaRen.utils.validation
{
    public class ValidationServiceWrongSymbol : IService
    {

        public bool ValidationText(string text, out ICollection<string> validationErrors)
        {

            validationErrors = new List<string>();

            var checkTextReg = new Regex("[^A-Za-z0-9\\.\\-\\/]");

            if (!string.IsNullOrEmpty(text))
            {
                if (checkTextReg.IsMatch(text))
                {
                    validationErrors.Add(Properties.Resources.Lang_ValidateWrongSymbol ?? "");
                }
            }

            return validationErrors.Count == 0;
        }
    }
}
