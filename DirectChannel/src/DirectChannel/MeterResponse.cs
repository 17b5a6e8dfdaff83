/*
 * Parses a meter's multi-line text reply and builds a readable report from it. The constructor
 * stores the reply and runs Process. Process splits the reply into lines, takes the first line as
 * the system address and copies ERR_, PASS_ and STAT_ codes into fields. The constructor then
 * applies its own pattern checks to IsCorrect. Report later turns the stored codes into text
 * through ErrorDescription and StatusDescription, and ToString returns the stored reply on one
 * line.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;
using ResourcesLib.Properties;

namespace DirectChannel
{
    /// <summary>
    /// Проверка корректности ответа счётчика
    /// </summary>
    public class MeterResponse
    {
        #region Fields

        /// <summary>
        /// Order matters because Split uses the first matching entry, so a CRLF pair counts as one
        /// break, not two; entry 0 is also the line ending used in report text.
        /// </summary>
        private string[] separator = new string[] { "\r\n", "\r", "\n" };
        private string response;
        /// <summary>
        /// Two-character codes filled by Process and read by Report; an empty string means no such
        /// line arrived.
        /// </summary>
        private string errorCode;
        private string statusCode;
        private string newPass;

        #endregion //Fields

        #region Properties

        /// <summary>
        /// Системный адрес прибора
        /// </summary>
        public string SystemAddress { get; set; }

        /// <summary>
        /// Состояние счётчика
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// Новый пароль
        /// </summary>
        public string NewPassword { get; set; }

        /// <summary>
        /// Статус соединения счётчика
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Корректность ответы
        /// </summary>
        public bool IsCorrect { get; set; }

        #endregion //Properties

        #region Constructors

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="response">Ответ счётчика</param>
        public MeterResponse(string response)
        {
            // Stored before Process runs, because Process splits this field.
            this.response = response;
            errorCode = string.Empty;
            statusCode = string.Empty;
            newPass = string.Empty;

            // Process can only clear this flag, so it starts as true.
            IsCorrect = true;
            Process();

            // These checks run after Process, so any match sets IsCorrect back to true whatever
            // Process decided; when ERR_ appears past the first character, the stored text also
            // loses CR and turns LF into spaces.
            if (response.IndexOf("ERR_")>0)
            {
                //error
                IsCorrect = true;
                this.response = response.Replace("\r", "").Replace("\n", " ");
            }

            if(response.Contains("ERR_CCID"))
            {
                IsCorrect = true;
            }

            //"CCEEEEEEEEEEEEEEEE"
            if ((response.Length == 18)||(response.Length == 19)||(response.Length == 20))
            {
                IsCorrect = true;
            }

            if(response.Contains("CCID_") || response.Contains("ICCID_"))
            {
                IsCorrect = true;
            }
        }

        #endregion //Constructors

        #region Methods  

        /// <summary>
        /// Получение описания кода ошибки
        /// </summary>
        /// <param name="code">Код ошибки</param>
        /// <returns>Описание ошибки</returns>
        private string ErrorDescription(string code)
        {
            // No error line was parsed, so Report shows only the status part.
            if (code.Length == 0)
            {
                return code;
            }

            string result;
            switch (code)
            {
                case "01":
                    result = "- " + Resources.ERR_01;
                    break;
                case "02":
                    result = "- " + Resources.ERR_02;
                    break;
                case "03":
                    result = "- " + Resources.ERR_03;
                    break;
                case "04":
                    result = "- " + Resources.ERR_04;
                    break;
                case "05":
                    result = "- " + Resources.ERR_05;
                    break;
                case "06":
                    result = "- " + Resources.ERR_06;
                    break;
                default:
                    result = "- " + Resources.ERR_XX;
                    break;
            }

            // The trailing CRLF makes the status text that Report appends start on a new line.
            result = result + separator[0];

            return result;
        }

        /// <summary>
        /// Обработка принятых данных
        /// </summary>
        private void Process()
        {
            // Empty pieces are kept, so an address line, an OK line and a trailing CRLF give three
            // parts, the last one empty, and pass the check below.
            string[] responceArray = response.Split(separator, StringSplitOptions.None);
            if (responceArray.Length >= 3)
            {
                SystemAddress = responceArray[0];
                // Lines after the address are matched by prefix; a later line of the same kind
                // overwrites an earlier one, and unknown lines are ignored.
                for (int index = 1; index < responceArray.Length; index++)
                {
                    string response = responceArray[index];

                    //Добился в счётчике режима прямой работы с протоколом DLMS/COSEM.
                    if (response.IndexOf("OK") == 0)
                    {
                        continue;
                    }

                    if (response.IndexOf("ERR_") == 0)
                    {
                        // Only the exact form ERR_03 yields a code, here 03; any other length
                        // still marks the reply incorrect but leaves errorCode empty.
                        if (response.Length == 6)
                        {
                            errorCode = response.Substring(4, 2);
                            IsCorrect = false;
                        }
                        else
                        {
                            IsCorrect = false;
                        }

                        continue;
                    }

                    if (response.IndexOf("PASS_") == 0)
                    {
                        NewPassword = response;
                        // At most 13 characters leaves at most 8 after the prefix, so PASS_1234
                        // gives 1234; NewPassword keeps the whole line, prefix included.
                        if (NewPassword.Length <= 13)
                        {
                            newPass = NewPassword.Substring("PASS_".Length);
                        }
                        else
                        {
                            IsCorrect = false;
                        }

                        continue;
                    }

                    if (response.IndexOf("STAT_") == 0)
                    {
                        Status = response;
                        if (Status.Length == 7)
                        {
                            statusCode = Status.Substring("STAT_".Length, 2);
                        }
                        else
                        {
                            IsCorrect = false;
                        }

                        continue;
                    }
                }
            }
            else
            {
                // Fewer than three parts, such as a reply with no line break, is rejected and
                // SystemAddress stays unset.
                IsCorrect = false;
            }
        }

        /// <summary>
        /// Отчёт по результатам обработки
        /// </summary>
        /// <returns>Отчёт по результату</returns>
        public string Report()
        {
            // The error part comes first and the status lines follow; with neither code present
            // the report is empty.
            string result = ErrorDescription(errorCode);
            if (result == string.Empty)
            {
                return StatusDescription(statusCode);
            }

            return result + StatusDescription(statusCode);
        }

        /// <summary>
        /// Получение состояния соединения счётчика
        /// </summary>
        /// <param name="code">Код статуса</param>
        /// <returns>Статус соединения</returns>
        private string StatusDescription(string code)
        {
            string result = string.Empty;
            byte statusByte = 0;

            if (code.Length == 0)
            {
                return code;
            }

            try
            {
                // Two hex digits from Process always fit in a byte, so only non-hex input such as
                // ZZ reaches the catch, which returns a message with the exception text.
                statusByte = byte.Parse(code, System.Globalization.NumberStyles.HexNumber);
            }
            catch (Exception e)
            {
                result += string.Format(Resources.Lng_UnableToDetermineStatus + "\n{0}", e.Message);
                return result;
            }

            //проверяем нулевой бит
            if ((statusByte & 0x01) == 0x01)
            {
                result = result + "- " + Resources.StatusNoConnection;
            }
            else
            {
                result = result + "- " + Resources.StatusConnectionOK;
            }

            // The two bit results are separated by CRLF, with none after the second; for example,
            // code 02 gives the StatusConnectionOK line and then the StatusLastNoConnection line.
            result = result + separator[0];

            //проверяем первый бит
            if ((statusByte & 0x02) == 0x02)
            {
                result = result + "- " + Resources.StatusLastNoConnection;
            }
            else
            {
                result = result + "- " + Resources.StatusLastConnectionOK;
            }

            return result;
        }

        /// <summary>
        /// Переопределение вывода строки
        /// </summary>
        /// <returns>Строка</returns>
        public override string ToString()
        {
            // CRLF is tested first so each pair becomes a single space; only one of the two
            // replacements runs, and a break found only at index 0 fails the test and is left as
            // it is.
            if (response.IndexOf("\r\n") > 0)
            {
                return response.Replace("\r\n", " ");
            }

            if (response.IndexOf("\n") > 0)
            {
                return response.Replace("\n", " ");
            }

            return response;
        }

        #endregion //Methods
    }
}
