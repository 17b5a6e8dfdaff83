/*
 * Checks a host string as an IP address or a dotted DNS name and collects localized error
 * messages. A disallowed character stops the check at once. Otherwise, text containing a colon
 * must parse as an IP address. Text without a colon must contain a dot, must parse as an address
 * if it has exactly three dots, and must not start or end with a dot. The messages from these
 * checks add up.
 */
using MVVMSupport;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using ResourcesLib.Properties;

namespace ChannelTcpIP.Validation
{
    public class ValidationServiceIpOrDns : IService
    {
        public bool ValidationText(string text, out ICollection<string> validationErrors)
        {
            validationErrors = new List<string>();
            // Matches any character other than letters, digits, dot, hyphen, backslash, slash and
            // colon.
            var check = new Regex("[^A-Za-z0-9\\.\\-\\\\\\/\\:]");

            if (string.IsNullOrEmpty(text))
            {
                validationErrors.Add(Resources.Lang_ValidateNotEmpty ?? "");
            }
            else
            {
                if (check.IsMatch(text))
                {
                    validationErrors.Add(Resources.Lang_ValidateWrongSymbol ?? "");
                    // Returns before the other checks, so only the wrong-symbol message is
                    // reported.
                    return false;
                }

                // Text with a colon, such as the IPv6 address "::1", must parse as an IP address.
                if (text.Contains(':'))
                {
                    if (!Parse(text))
                    {
                        validationErrors.Add(Resources.Lang_ValideteWrongIp ?? "");
                    }
                }
                else
                {
                    if (!text.Contains('.'))
                    {
                        validationErrors.Add(Resources.Lang_ValideteIpOrDnsPoint ?? "");
                    }

                    if (text.Count(f => f == '.') == 3 && !Parse(text))
                    {
                        validationErrors.Add(Resources.Lang_ValideteWrongIp ?? "");
                    }

                    // The text has at least one character here, so the first and last indexes
                    // exist. ".a." gets the wrong-parameter message twice.
                    if (text[0] == '.')
                    {
                        validationErrors.Add(Resources.Lang_ValidateWrongParam ?? "");
                    }

                    if (text[text.Length - 1] == '.')
                    {
                        validationErrors.Add(Resources.Lang_ValidateWrongParam ?? "");
                    }
                }
            }

            return (validationErrors.Count == 0);
        }

        /// <summary>
        /// Returns false only when IPAddress.Parse throws a FormatException.
        /// </summary>
        private static bool Parse(string ip)
        {
            try
            {
                IPAddress.Parse(ip);
            }
            catch (System.FormatException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Ignores the bounds and runs the same check as the overload without bounds.
        /// </summary>
        public bool ValidationText(string text, out ICollection<string> validationErrors, int minValue, int maxValue)
        {
            return ValidationText(text, out validationErrors);
        }
    }
}
