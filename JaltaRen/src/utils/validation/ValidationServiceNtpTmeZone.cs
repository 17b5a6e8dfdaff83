/*
 * Accepts text made only of digits and minus signs, except empty, "-" or "--". The numeric range
 * is not checked, so "5-3" passes.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace JaltaRen.utils.validation
{
    public class ValidationServiceNtpTmeZone : IService
    {
        public bool ValidationText(string text, out ICollection<string> validationErrors)
        {
            validationErrors = new List<string>();
            var _v = new Regex(@"[^0-9\-]+");
            if (text == "-" || string.IsNullOrEmpty(text) || text == "--" || _v.IsMatch(text))
            {
                validationErrors.Add(Properties.Resources.Lang_ValidateNumbers ?? "");
            }

            return validationErrors.Count == 0;
        }

    }
}
