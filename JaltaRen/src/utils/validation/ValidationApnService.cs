/*
 * Accepts a non-empty APN made only of ASCII letters, digits, dots and hyphens. Null or empty text
 * adds one localized message, any other character adds another, and the result is true only when
 * none was added.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace JaltaRen.utils.validation
{
    public class ValidationApnService : IService
    {
        public bool ValidationText(string text, out ICollection<string> validationErrors)
        {
            validationErrors = new List<string>();
            if (string.IsNullOrEmpty(text))
            {
                validationErrors.Add(Properties.Resources.Lang_ValidateNotEmpty ?? "");
            }
            else
            {
                var _v = new Regex(@"[^A-Za-z0-9\.\-]");
                if (_v.IsMatch(text))
                {
                    validationErrors.Add(Properties.Resources.Lang_ValidateApn ?? "");
                }
            }
            return validationErrors.Count == 0;
        }
    }
}
