/*
 * Treats null, empty, non-numeric and zero text as empty. Any other integer passes, including
 * negatives and values above 65535.
 */
using System.Collections.Generic;

namespace JaltaRen.utils.validation
{
    public class ValidationServicePort : IService
    {
        public bool ValidationText(string text, out ICollection<string> validationErrors)
        {
            validationErrors = new List<string>();

            if (text == null)
            {
                validationErrors.Add(Properties.Resources.Lang_ValidateNotEmpty ?? "");
            }
            else if (text.Length == 0)
            {
                validationErrors.Add(Properties.Resources.Lang_ValidateNotEmpty ?? "");
            }
            // int.TryParse writes 0 to _v when it fails, so null or empty text gets the not-empty
            // message a second time.
            var _v = int.MinValue;
            int.TryParse(text, out _v);
            if (_v == 0)
            {
                validationErrors.Add(Properties.Resources.Lang_ValidateNotEmpty ?? "");

            }

            return validationErrors.Count == 0;
        }
    }
}
