/*
 * Rejects text containing any character other than 0-9; empty text passes, and null text makes
 * Regex.IsMatch throw ArgumentNullException.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace JaltaRen.utils.validation
{
    public class ValidationServiceOnlyNum : IService
    {
        public bool ValidationText(string text, out ICollection<string> validationErrors)
        {
            validationErrors = new List<string>();

            var regex = new Regex(@"[^0-9]");

            if (regex.IsMatch(text))
            {
                validationErrors.Add(Properties.Resources.Lang_ValidationOnlyNum ?? "");

            }

            return validationErrors.Count == 0;
        }
    }
}
