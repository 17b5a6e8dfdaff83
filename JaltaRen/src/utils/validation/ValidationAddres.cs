/*
 * Checks a server address and collects localized messages in validationErrors, returning true only
 * when none were added. Empty text and disallowed characters each add one message. Otherwise a
 * missing dot and a leading or trailing dot are reported separately, so "example." gets one
 * message and "." gets two.
 */
using ResourcesLib.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace JaltaRen.utils.validation
{
    public class ValidationAddres : IService
    {
        public bool ValidationText(string text, out ICollection<string> validationErrors)
        {
            validationErrors = new List<string>();

            // The range A-z also spans the six characters between Z and a, such as the underscore
            // and square brackets, so those pass.
            var checkTextReg = new Regex("[^A-z0-9\\-\\.\\\\\\/\\:]+");

            if (string.IsNullOrEmpty(text))
            {
                validationErrors.Add(Resources.Lang_ValidateNotEmpty ?? "");
            }
            else if (checkTextReg.IsMatch(text))
            {
                validationErrors.Add(Resources.Lang_ValidateAddressRightSymbol ?? "");
            }
            else
            {
                if (!text.Contains('.'))
                {
                    validationErrors.Add(Resources.Lang_ValideteIpOrDnsPoint ?? "");
                }

                if (text[0] == '.')
                {
                    validationErrors.Add(Resources.Lang_ValidateWrongParam ?? "");
                }

                if (text[text.Length - 1] == '.')
                {
                    validationErrors.Add(Resources.Lang_ValidateWrongParam ?? "");
                }
            }

            return validationErrors.Count == 0;
        }
    }
}
