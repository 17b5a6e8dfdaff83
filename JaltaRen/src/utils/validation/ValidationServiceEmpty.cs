/*
 * Rejects only null or zero-length text, adding the not-empty message; whitespace such as a single
 * space passes. Returns true when no message was added.
 */
using System.Collections.Generic;

namespace JaltaRen.utils.validation
{
    public class ValidationServiceEmpty : IService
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

            return validationErrors.Count == 0;
        }
    }
}
