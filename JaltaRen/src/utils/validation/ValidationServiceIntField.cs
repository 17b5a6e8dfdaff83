/*
 * Checks that text is a whole number between caller-given bounds. The two-argument overload adds
 * nothing and always returns true. The bounded one reports empty text, or a minimum and/or maximum
 * message with the bound appended.
 */
using System.Collections.Generic;

namespace JaltaRen.utils.validation
{
    public class ValidationServiceIntField : IService
    {

        public bool ValidationText(string text, out ICollection<string> validationErrors)
        {

            validationErrors = new List<string>();

            return validationErrors.Count == 0;
        }

        public bool ValidationText(string text, out ICollection<string> validationErrors, int minValue, int maxValue)
        {

            validationErrors = new List<string>();

            int _max = 0;
            // Non-numeric text is reported as outside both bounds.
            bool parsed = int.TryParse(text, out _max);

            if (string.IsNullOrEmpty(text))
            {
                validationErrors.Add(Properties.Resources.Lang_ValidateNotEmpty ?? "");
            }
            else
            {
                // With bounds 1..10, "0" adds only the minimum message and "11" only the maximum;
                // "99999999999" overflows int and adds both.
                if (!parsed || _max < minValue)
                {
                    validationErrors.Add($"{Properties.Resources.Lang_ValidateMinimum}{minValue}");
                }
                if (!parsed || _max > maxValue)
                {
                    validationErrors.Add($"{Properties.Resources.Lang_ValidateMaximum}{maxValue}");
                }
            }

            return validationErrors.Count == 0;
        }
    }
}
