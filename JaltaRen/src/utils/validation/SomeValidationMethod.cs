/*
 * Holds bool checks for numeric settings typed as text; each parses with int.TryParse and returns
 * false for non-numeric text or a value outside its limits. Ports must fall in 1..65535 and NTP
 * zones in -11..12. Reconnect and NTP refresh times are checked only against 65535, so 0 or a
 * negative number passes.
 */
namespace JaltaRen.utils.validation
{
    public class SomeValidationMethod
    {
        private const int minPortValue = 1;
        private const int maxPortValue = 65535;
        private const int minTimeReconnect = 60;
        private const int maxTimeReconnect = 65535;
        private const int minTimeNtpRefresh = 60;
        private const int maxTimeNtpRefresh = 65535;
        private const int minNtpTimeZone = -11;
        private const int maxNtpTimeZone = 12;

        public bool CheckCorrectReconnectTime(string str)
        {
            if (!int.TryParse(str, out int tryP))
            {
                return false;
            }

            if (tryP > maxTimeReconnect)
            {
                return false;
            }

            return true;
        }

        public bool CheckCorrectPort(string str)
        {
            int tryP;


            if (!int.TryParse(str, out tryP) || tryP < minPortValue)
            {
                return false;
            }

            if (tryP > maxPortValue)
            {
                return false;
            }

            return true;
        }

        public bool CheckCorrectTimeNtpRefresh(string str)
        {
            int tryP;

            if (!int.TryParse(str, out tryP))
            {
                return false;
            }

            if (tryP > maxTimeNtpRefresh)
            {
                return false;
            }

            return true;
        }

        public bool CheckCorrectNtpZone(string str)
        {
            int tryP;

            // A lone minus sign is accepted before parsing, which would otherwise reject it.
            if (str == "-") return true;

            if (!int.TryParse(str, out tryP) || tryP < minNtpTimeZone)
            {
                return false;
            }

            if (tryP > maxNtpTimeZone)
            {
                return false;
            }

            return true;
        }
    }
}
