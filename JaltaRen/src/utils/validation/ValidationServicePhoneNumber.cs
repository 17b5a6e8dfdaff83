/*
 * Checks a phone number against a pattern: an optional plus, a first digit 1-9, then 1 to 14 more
 * digits, so 2 to 15 digits in all; "+7" passes and "0123" fails. Null or empty text counts as
 * valid. The out-list overload returns its message, which begins with the offending text.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PhoneNumbers;

namespace JaltaRen.utils.validation
{
    public class ValidationServicePhoneNumber : IService
    {
        public bool ValidationText(string text, out ICollection<string> validationErrors)

        {
            validationErrors = new List<string>();
            var _v2 = new Regex(@"^\+?[1-9]\d{1,14}$");

            if (!string.IsNullOrEmpty(text))
            {
                try
                {


                    if (!_v2.IsMatch(text))
                    {
                        validationErrors.Add(text + " " + Properties.Resources.Lang_ValidatePhoneNumber);
                    }


                }
                catch (NumberParseException)
                {
                    validationErrors.Add(text + " " + Properties.Resources.Lang_ValidatePhoneNumber);
                }
            }

            return validationErrors.Count == 0;
        }

        /// <summary>
        /// Runs the same test as the overload above but returns only the bool; the messages it
        /// builds are discarded.
        /// </summary>
        public bool ValidationText(string text)
        {
            var stringValidationErrors = new List<string>();
            var _v2 = new Regex(@"^\+?[1-9]\d{1,14}$");

            if (!string.IsNullOrEmpty(text))
            {
                try
                {


                    if (!_v2.IsMatch(text))
                    {
                        stringValidationErrors.Add(text + " " + Properties.Resources.Lang_ValidatePhoneNumber);
                    }


                }
                catch (NumberParseException)
                {
                    stringValidationErrors.Add(text + " " + Properties.Resources.Lang_ValidatePhoneNumber);
                }
            }

            return stringValidationErrors.Count == 0;
        }
    }
}
