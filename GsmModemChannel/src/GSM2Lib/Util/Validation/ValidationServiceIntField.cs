/*
 * Validates text typed into integer fields and collects localized error messages. The one-argument
 * overload accepts any text and returns true with an empty list. The range overload reports
 * unparsable text and values outside the given bounds, and returns true only when it added no
 * message.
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

        /// <summary>
        /// Both bounds are inclusive. With minValue 10 and maxValue 600, "10" and "600" pass, "9"
        /// gets the minimum message with 10 appended, and "601" gets the maximum message. Text that
        /// int.TryParse rejects, such as "", "12a" or an out-of-range "99999999999", gets only the
        /// integer error.
        /// </summary>
        public bool ValidationText(string text, out ICollection<string> validationErrors, int minValue, int maxValue)
        {
            validationErrors = new List<string>();
            var intBuf = 0;
            if (int.TryParse(text, out intBuf))
            {
                if (string.IsNullOrEmpty(text))
                {
                    validationErrors.Add(Resources.Lang_ValidateNotEmpty ?? "");
                }
                else
                {
                    if (intBuf < minValue)
                    {
                        validationErrors.Add($"{Resources.Lang_ValidateMinimum}{minValue}");
                    }
                    if (intBuf > maxValue)
                    {
                        validationErrors.Add($"{Resources.Lang_ValidateMaximum}{maxValue}");
                    }
                }
            }
            else
            {
                validationErrors.Add(Resources.Lang_Int_Err ?? "");
            }
            return validationErrors.Count == 0;
        }
    }
}
