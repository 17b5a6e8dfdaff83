/*
 * Requires a reconnection time of at least 60 seconds' worth of units, given as integer text.
 * Empty, non-numeric or too-large-for-int text, and values under 60, add the same single localized
 * message. The method returns true only if no message was added.
 */
using System.Collections.Generic;

namespace JaltaRen.utils.validation
{
    public class ValidationServiceReconnectionTime : IService
    {
        public bool ValidationText(string text, out ICollection<string> validationErrors)
        {
            validationErrors = new List<string>();

            if (string.IsNullOrEmpty(text))
            {
                validationErrors.Add(Properties.Resources.Lang_ValidateReconnectionTime ?? "");
            }
            else
            {
                if (int.TryParse(text, out int num))
                {
                    if (num < 60)
                    {
                        validationErrors.Add(Properties.Resources.Lang_ValidateReconnectionTime ?? "");
                    }
                }
                else
                {
                    validationErrors.Add(Properties.Resources.Lang_ValidateReconnectionTime ?? "");
                }
            }

            return validationErrors.Count == 0;
        }
    }
}
