/*
 * Checks that text is an integer within given bounds and collects localized error messages. The
 * overload without bounds accepts any text.
 */
using MVVMSupport;
using ResourcesLib.Properties;
using System.Collections.Generic;

namespace ChannelTcpIP.Validation
{
    public class ValidationServiceIntField : IService
    {
        public bool ValidationText(string text, out ICollection<string> validationErrors)
        {
            // Always returns true with an empty error list.
            validationErrors = new List<string>();
            return (validationErrors.Count == 0);
        }

        public bool ValidationText(string text, out ICollection<string> validationErrors, int minValue, int maxValue)
        {
            validationErrors = new List<string>();

            int counter = 0;
            // If parsing fails, non-numeric text is reported as outside both
            // bounds.
            bool parsed = int.TryParse(text, out counter);

            // Null or empty text gets only the not-empty message, with no range messages.
            if (string.IsNullOrEmpty(text))
            {
                validationErrors.Add(Resources.Lang_ValidateNotEmpty ?? "");
            }
            else
            {
                // For example, "0" checked against 1..65535 gets only the minimum message, and
                // "70000" gets only the maximum message.
                if (!parsed || counter < minValue)
                {
                    validationErrors.Add($"{Resources.Lang_ValidateMinimum}{minValue}");
                }
                if (!parsed || counter > maxValue)
                {
                    validationErrors.Add($"{Resources.Lang_ValidateMaximum}{maxValue}");
                }
            }

            return (validationErrors.Count == 0);
        }
    }
}
