/*
 * Requires an NTP refresh time of at least 5, given as integer text. Empty, non-numeric or
 * too-large-for-int text, and values below 5, all add the same single message, and the result is
 * true only without it.
 */
using System.Collections.Generic;

namespace JaltaRen.utils.validation
{
    public class ValidationServiceNtpRefresh : IService
    {
        public bool ValidationText(string text, out ICollection<string> validationErrors)
        {

            validationErrors = new List<string>();

            if (string.IsNullOrEmpty(text))
            {
                validationErrors.Add(Properties.Resources.NtpRefresTimeMin ?? "");
            }
            else
            {
                if (int.TryParse(text, out int num))
                {
                    if (num < 5)
                    {
                        validationErrors.Add(Properties.Resources.NtpRefresTimeMin ?? "");
                    }
                }
                else
                {
                    validationErrors.Add(Properties.Resources.NtpRefresTimeMin ?? "");
                }
            }

            return validationErrors.Count == 0;
        }
    }
}
