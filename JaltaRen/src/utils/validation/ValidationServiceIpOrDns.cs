/*
 * Validates a host typed as an IP address or DNS name, returning true when no localized message
 * was added. After the empty and character checks, text containing a colon must parse as an IP
 * address. Other text needs a dot and no leading or trailing dot, and must also parse when it has
 * exactly three dots.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace JaltaRen.utils.validation
{
    public class ValidationServiceIpOrDns : IService
    {
        public bool ValidationText(string text, out ICollection<string> validationErrors)
        {
            validationErrors = new List<string>();

            var checkTextReg = new Regex("[^A-Za-z0-9\\.\\-\\\\\\/\\:]");

            if (string.IsNullOrEmpty(text))
            {
                validationErrors.Add(Properties.Resources.Lang_ValidateNotEmpty ?? "");
            }
            else if (checkTextReg.IsMatch(text))
            {
                validationErrors.Add(Properties.Resources.Lang_ValidateWrongSymbol ?? "");
            }
            else if (text.Contains(":"))
            {
                if (!Parse(text))
                {
                    validationErrors.Add(Properties.Resources.Lang_ValideteWrongIp ?? "");
                }
            }
            else
            {
                if (!text.Contains('.'))
                {
                    validationErrors.Add(Properties.Resources.Lang_ValideteIpOrDnsPoint ?? "");
                }

                // Three dots is treated as IPv4 form, so a four-label name like "a.b.c.d" fails
                // the parse and gets the wrong-IP message.
                if (text.Count(f => f == '.') == 3)
                {
                    var b = Parse(text);
                    if (!b)
                    {
                        validationErrors.Add(Properties.Resources.Lang_ValideteWrongIp ?? "");
                    }
                }

                if (text[0] == '.')
                {
                    validationErrors.Add(Properties.Resources.Lang_ValidateWrongParam ?? "");
                }

                if (text[text.Length - 1] == '.')
                {
                    validationErrors.Add(Properties.Resources.Lang_ValidateWrongParam ?? "");
                }

            }

            return validationErrors.Count == 0;
        }

        /// <summary>
        /// Returns whether IPAddress.Parse accepts the text; only FormatException is caught.
        /// </summary>
        private static bool Parse(string ip)
        {
            try
            {
                System.Net.IPAddress.Parse(ip);
            }
            catch (System.FormatException)
            {
                return false;
            }
            return true;
        }
    }
}
