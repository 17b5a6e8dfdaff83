/*
 * Checks text from an integer input field. The outcome comes back both as a bool, which is true
 * only when no error message was collected, and as an out list of localized messages. The
 * two-argument overload always succeeds with an empty list. The range overload parses the text and
 * adds a message if parsing fails or if the value is outside either bound.
 */
using MVVMSupport;
using ResourcesLib.Properties;
using System.Collections.Generic;

namespace GSM2Lib.Util.Validation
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


            int temp = 0;

            if (int.TryParse(text, out temp))
            {
                if (string.IsNullOrEmpty(text))
                    validationErrors.Add(Resources.Lang_ValidateNotEmpty ?? "");
                else
                {
                    // Each bound is checked on its own. For minValue 1, maxValue 600 and the text
                    // "0", only the minimum message is added: the resource text followed directly
                    // by "1", with no separator.
                    if (temp < minValue)
                        validationErrors.Add(string.Format("{0}{1}", Resources.Lang_ValidateMinimum, minValue));
                    if (temp > maxValue)
                        validationErrors.Add(string.Format("{0}{1}", Resources.Lang_ValidateMaximum, maxValue));
                }
            }
            else
            {
                // Text that does not parse as an int gets only this message, and no range check
                // runs. This covers text that is too large for int and decimal text such as "1.5".
                validationErrors.Add(Resources.Lang_Int_Err ?? "");
            }

            return validationErrors.Count == 0;
        }
    }
}
