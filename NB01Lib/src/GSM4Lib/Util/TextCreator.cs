/*
 * Builds the hex-text messages sent to the module and parses its replies back into the model's
 * parameters. An outgoing text is a run of two-digit hex pairs: "01", the encoded password, "02",
 * then each parameter as its header, its values and "17", and finally "03". Three public builders
 * choose the parameters to send, either every one flagged Send or the groups switched on in the
 * frame view model, and hand them to a packer that splits them over several messages by length.
 * LastSend parameters with header 0x44 or 0x22, bands parameters (0x45) and the new password
 * (0x2A) are held back and appended to the final message. Incoming text is joined, turned into
 * bytes and dispatched by header byte.
 */
using CommunicationModule.ViewModel.UserMode;
using ModulLib;
using NB01Lib;
using ResourcesLib.Properties;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Parameter = ModulLib.Parametr;
using System.Collections.ObjectModel;
using System.Globalization;

namespace GSM4Lib.Util
{
    /// <summary>
    /// Every member is static and every field is a constant, so the class keeps no state from one
    /// call to the next.
    /// </summary>
    public class TextCreator
    {

        #region Fields

        #region Const

        /// <summary>
        /// Hex text that opens each outgoing message; its byte form 0x01 is STH, which
        /// SetTextFromSms expects as the first byte of a reply.
        /// </summary>
        private const string BEGINNING_SMS = "01";
        /// <summary>
        /// Closes the password block. SetTextFromSms drops everything up to the first 0x02 byte
        /// (ETH), and HexStringToBytes searches for this text to strip the header from each further
        /// reply.
        /// </summary>
        private const string END_PASSWORD = "02";
        /// <summary>
        /// Closes every parameter and every command; as the byte 0x17 (EOP) it is also where
        /// SetTextFromSms resumes after an unknown header.
        /// </summary>
        private const string END_PARAMETER = "17";
        /// <summary>
        /// Written after a password shorter than eight characters, before any padding.
        /// </summary>
        private const string END_STRING = "00";
        private const string BOOL_TRUE = "01";
        /// <summary>
        /// Pad pair that fills a short password out to sixteen hex digits.
        /// </summary>
        private const string BOOL_FALSE = "FF";
        /// <summary>
        /// Closes each message. The packers cut these two final characters off a finished message
        /// before adding held-back text, then write them again.
        /// </summary>
        private const string END_SMS = "03";

        #region Заголовки параметров

        private const string GPRS_APN_HEADER = "23";
        private const string GPRS_USERNAME_HEADER = "24";
        private const string GPRS_PASSWORD_HEADER = "25";
        private const string TIME_REINITIALIZE_CONNECT_HEADER = "28";
        private const string IP_OR_DNS_HEADER = "26";
        private const string TCP_PORT_HEADER = "27";
        private const string CONNECTION_CHANNEL_HEADER = "22";
        /// <summary>
        /// Compared against the header rendered as two hex digits, which picks the same parameters
        /// as Header == 0x2A.
        /// </summary>
        private const string NEW_PASSWORD_HEADER = "2A";
        private const string NTP_HEADER = "2B";
        private const string NB_IoT_NETWORK_HEADER = "45";
        private const string NB_IoT_MODUL_WORK_SETTING_HEADER = "44";

        #endregion

        #region Шапки Запросов
        /// <summary>
        /// Opens every single-command text; one of the command codes below and a four-digit value
        /// follow it.
        /// </summary>
        private const string COMMAND_HEADER = "2F";

        private const string COMMAND_HEADER_READ_SETTING = "05";
        private const string COMMAND_HEADER_OPEN_LOG = "07";
        private const string COMMAND_HEADER_CLOSE_LOG = "08";
        private const string COMMAND_HEADER_REQUEST_STATUS = "01";
        private const string COMMAND_HEADER_REQUEST_STATUS_MODULE = "0B";
        private const string COMMAND_HEADER_IMEI = "09";
        private const string COMMAND_HEADER_IP = "0A";
        private const string COMMAND_HEADER_IPv6 = "0C";
        private const string COMMAND_HEADER_ICCID = "06";
        #endregion

        #region Другое
        /// <summary>
        /// Value sent with most command texts; the read-setting texts also use "00FF" and "FF00" in
        /// its place.
        /// </summary>
        private const string COMMAND_EMPTY_VALUE = "FFFF";

        #endregion

        #endregion

        #region ASCII

        /// <summary>
        /// Byte forms of the text markers above, used when SetTextFromSms scans a reply that has
        /// been turned into bytes.
        /// </summary>
        private const byte STH = 0x01;
        private const byte ETH = 0x02;
        private const byte ETX = 0x03;
        private const byte EOP = 0x17;

        #endregion

        #endregion

        #region Methods

        #region public
        public static void SetTextFromSms(NB01 MainClass, string message)
        {
            // Replies are matched against the live collection, so values land directly in the
            // model's parameter objects.
            ObservableCollection<Parametr> parameters = MainClass.model.Parameters;

            // HexStringToBytes first joins a reply made of several messages into one frame and
            // then turns it into bytes.
            List<byte> mass = HexStringToBytes(message);

            // The reply must start with the 0x01 byte and have its first 0x02 at index 2 or later,
            // leaving at least one byte between them; a missing 0x02 gives -1 from IndexOf and is
            // rejected as well.
            if (mass[0] != STH || mass.IndexOf(ETH) < 2)
            {
                throw new Exception(Resources.Lang_ErrorAnswerFormat);
            }

            int index = mass.IndexOf(ETH);
            // Removes the opening byte, the password bytes and the 0x02 itself, so the list starts
            // at the first parameter header.
            mass.RemoveRange(0, index + 1);

            // Cuts from the last 0x03 to the end; using the last occurrence rather than the first
            // means a 0x03 inside a value does not end the frame early.
            int indexEnd = mass.LastIndexOf(ETX);
            mass.RemoveRange(indexEnd, mass.Count - indexEnd);

            // The list is shortened only by removing a header byte and calling SetValue, or by
            // skipping an unknown block, so the loop ends only if SetValue takes the bytes it
            // reads off the front of the list it gets by ref.
            while (mass.Count > 0)
            {
                // Matching uses the first byte only; if two parameters share a header, the first
                // one in the collection receives the value.
                var parameter = parameters.FirstOrDefault(p => p.Header == mass[0]);

                if (parameter != null)
                {
                    mass.RemoveAt(0);
                    parameter.SetValue(ref mass);
                }
                else
                {
                    // An unknown header is only logged to the console; its block is skipped up to
                    // and including the next 0x17 byte, and with no 0x17 left the whole reply is
                    // rejected.
                    Console.WriteLine($"Не нашелся параметр: {mass[0]:X2}");

                    index = mass.IndexOf(EOP);
                    if (index < 0)
                    {
                        throw new Exception(Resources.Lang_ErrorAnswerFormat);
                    }

                    mass.RemoveRange(0, index + 1);
                }
            }
        }

        /// <summary>
        /// Returns the texts for direct sending. Without a frame every parameter whose Send flag is
        /// set goes, in model order; with a frame only the groups it switches on go, in the fixed
        /// order below.
        /// </summary>
        public static List<string> CreateTextForDirect(string password, NB01 MainClass, NB01FrameVM gsFrame = null)
        {
            List<string> SmsList = new List<string>();
            List<Parameter> parametersToSend = new List<Parameter>();

            if (gsFrame == null)
            {
                foreach (var parameter in MainClass.model.Parameters)
                {
                    if (parameter.Send)
                    {
                        parametersToSend.Add(parameter);
                    }
                }
            }
            else
            {
                // The GPRS group tries 0x23, 0x24, 0x25 and 0x40 in that order; a header absent
                // from the model is simply left out.
                if (gsFrame.GprsSettingSend)
                {
                    var parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x23);
                    if (parameter != null)
                    {
                        parametersToSend.Add(parameter);
                    }
                    parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x24);
                    if (parameter != null)
                    {
                        parametersToSend.Add(parameter);
                    }
                    parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x25);
                    if (parameter != null)
                    {
                        parametersToSend.Add(parameter);
                    }
                    parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x40);
                    if (parameter != null)
                    {
                        parametersToSend.Add(parameter);
                    }
                }

                // The new-password parameter is collected here but held back by the packer and
                // written after all ordinary parameters.
                if (gsFrame.NewPasswordSend)
                {
                    var parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x2A);
                    if (parameter != null)
                    {
                        parametersToSend.Add(parameter);
                    }
                }

                if (gsFrame.NtpSettingSend)
                {
                    var parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x2B);
                    if (parameter != null)
                    {
                        parametersToSend.Add(parameter);
                    }
                }

                // The channel group always tries 0x44, then adds address (0x26), port (0x27) and
                // period (0x28) only where the frame's VisibleField entry for that field, cast to
                // byte, is 0.
                if (gsFrame.ConnectionChannelSend)
                {
                    Parameter parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x44);
                    if (parameter != null)
                    {
                        parametersToSend.Add(parameter);
                    }
                    if ((byte)gsFrame.VisibleField["IpOrDnsCommServer"] == 0)
                    {
                        parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x26);
                        if (parameter != null)
                        {
                            parametersToSend.Add(parameter);
                        }
                    }
                    if ((byte)gsFrame.VisibleField["TcpPortCommServer"] == 0)
                    {
                        parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x27);
                        if (parameter != null)
                        {
                            parametersToSend.Add(parameter);
                        }
                    }
                    if ((byte)gsFrame.VisibleField["PeriodTimeControlConnectionServer"] == 0)
                    {
                        parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x28);
                        if (parameter != null)
                        {
                            parametersToSend.Add(parameter);
                        }
                    }
                }
            }
            // The packer fills SmsList in place; with no parameters it still yields one message
            // holding just the header, the password and "03".
            CreateTextForDirect(parametersToSend, ref SmsList, password);
            return SmsList;
        }

        /// <summary>
        /// Picks parameters exactly as CreateTextForDirect does, NTP group included, but returns a
        /// dictionary that maps message numbers from 1 to each body and a comma-separated label of
        /// the titles it carries.
        /// </summary>
        public static Dictionary<int, (string body, string labels)> CreateSmsForPDU(string password, NB01 MainClass, NB01FrameVM gsFrame = null)
        {
            Dictionary<int, (string body, string labels)> SmsList = new Dictionary<int, (string body, string labels)>();
            List<Parameter> parametersToSend = new List<Parameter>();

            if (gsFrame == null)
            {
                foreach (var parameter in MainClass.model.Parameters)
                {
                    if (parameter.Send)
                    {
                        parametersToSend.Add(parameter);
                    }
                }
            }
            else
            {
                // Same GPRS group as in CreateTextForDirect: 0x23, 0x24, 0x25 and 0x40, each added
                // only when present in the model.
                if (gsFrame.GprsSettingSend)
                {
                    var parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x23);
                    if (parameter != null)
                    {
                        parametersToSend.Add(parameter);
                    }
                    parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x24);
                    if (parameter != null)
                    {
                        parametersToSend.Add(parameter);
                    }
                    parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x25);
                    if (parameter != null)
                    {
                        parametersToSend.Add(parameter);
                    }
                    parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x40);
                    if (parameter != null)
                    {
                        parametersToSend.Add(parameter);
                    }
                }

                if (gsFrame.NewPasswordSend)
                {
                    var parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x2A);
                    if (parameter != null)
                    {
                        parametersToSend.Add(parameter);
                    }
                }

                if (gsFrame.NtpSettingSend)
                {
                    var parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x2B);
                    if (parameter != null)
                    {
                        parametersToSend.Add(parameter);
                    }
                }

                // Same channel rule: 0x44, then 0x26, 0x27 and 0x28 only where their VisibleField
                // entry is 0.
                if (gsFrame.ConnectionChannelSend)
                {
                    Parameter parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x44);
                    if (parameter != null)
                    {
                        parametersToSend.Add(parameter);
                    }
                    if ((byte)gsFrame.VisibleField["IpOrDnsCommServer"] == 0)
                    {
                        parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x26);
                        if (parameter != null)
                        {
                            parametersToSend.Add(parameter);
                        }
                    }
                    if ((byte)gsFrame.VisibleField["TcpPortCommServer"] == 0)
                    {
                        parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x27);
                        if (parameter != null)
                        {
                            parametersToSend.Add(parameter);
                        }
                    }
                    if ((byte)gsFrame.VisibleField["PeriodTimeControlConnectionServer"] == 0)
                    {
                        parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x28);
                        if (parameter != null)
                        {
                            parametersToSend.Add(parameter);
                        }
                    }
                }
            }
            // The numbered packer places held-back texts in the highest-numbered message.
            CreateTextForSmsModem(parametersToSend, ref SmsList, password);
            return SmsList;
        }

        /// <summary>
        /// Метод наполняет SmsList параметрами. Сами параметры берутся из parametersToSend
        /// </summary>
        /// <param name="parametersToSend">Лист параметров, значение которых помечены для отправки</param>
        /// <param name="SmsList">Входящий лист sms, наполняется методом</param>
        /// <param name="Password">Пароль модуля</param>
        private static void CreateTextForDirect(List<Parameter> parametersToSend, ref List<string> SmsList, string Password)
        {
            // Message layout: "01", password, "02", then parameters each as header, values and
            // "17", then "03". LastSend parameters with header 0x44 or 0x22 are held back and
            // placed last in the last message, LastSend 0x45 (bands) just before them. 0x2A is
            // held back and placed before those. Other LastSend parameters are not sent.
            StringBuilder sb = new StringBuilder();
            // sbTemp keeps the last state of sb that was still within the limit, so a message can
            // be closed without the parameter that overran it.
            StringBuilder sbTemp = new StringBuilder();
            // Held-back texts are gathered across all messages so they are written only once, at
            // the very end.
            StringBuilder ChannelIpDns = new StringBuilder();
            StringBuilder NewPassword = new StringBuilder();

            CreateSmsBegining(ref sb, Password);

            for (int i = 0; i < parametersToSend.Count; i++)
            {
                // sb is empty only right after a message was closed below, so each new message
                // gets its header before the retried parameter is added.
                if (sb.Length == 0)
                {
                    CreateSmsBegining(ref sb, Password);
                }

                // A 0x44 or 0x22 parameter without LastSend takes this branch and is sent in its
                // place in the list like any other.
                if (!parametersToSend[i].LastSend && parametersToSend[i].Header != 0x2A)
                {
                    sb.Append(parametersToSend[i].Header.ToString("X2"));

                    foreach (var item in parametersToSend[i].GsmValues)
                    {
                        sb.Append(item.GetSmsText());
                    }
                    sb.Append(END_PARAMETER);
                }
                else
                {
                    // Held-back channel texts accumulate; if several such parameters are selected,
                    // all of them are written at the end, in list order.
                    if (parametersToSend[i].LastSend && (parametersToSend[i].Header == 0x44 || parametersToSend[i].Header == 0x22))
                    {
                        ChannelIpDns.Append(parametersToSend[i].Header.ToString("X2"));

                        foreach (var item in (parametersToSend[i]).GsmValues)
                        {
                            ChannelIpDns.Append(item.GetSmsText());
                        }

                        ChannelIpDns.Append(END_PARAMETER);
                    }

                    // The new password is held back whether or not its LastSend flag is set.
                    if (parametersToSend[i].Header == 0x2A)
                    {
                        NewPassword.Append(parametersToSend[i].Header.ToString("X2"));

                        foreach (var item in (parametersToSend[i]).GsmValues)
                        {
                            NewPassword.Append(item.GetSmsText());
                        }

                        NewPassword.Append(END_PARAMETER);
                    }
                }

                // The check runs after the append, header included. With a 20-character header, a
                // 270-character message that receives a 12-character parameter reaches 282, so the
                // saved 270 characters are closed as 272 with "03" and the parameter is retried in
                // a fresh message because i is stepped back.
                if (sb.Length > 278) //Смс сообщение 160 символов, следовательно 160/8=20, в UTF-16 записано и станет в 2 раза больше (40).
                {
                    sbTemp.Append(END_SMS);
                    SmsList.Add(sbTemp.ToString());
                    sb.Clear();
                    sbTemp.Clear();
                    i--;
                    continue;
                }
                else
                {
                    // A held-back parameter leaves sb unchanged, so in that case this only
                    // refreshes the copy.
                    sbTemp.Clear();
                    sbTemp.Append(sb.ToString());
                }
            }

            // The new password goes after the last ordinary parameter without a length check of
            // its own.
            if (NewPassword.Length > 0)
            {
                sb.Append(NewPassword.ToString());
            }

            // Bands text goes in front of the channel text, so in the final message the bands come
            // right before the mode.
            ChannelIpDns.Insert(0, GetBandsText(parametersToSend));

            // Splits when the tail does not fit: an sb of 260 characters and a 24-character tail
            // give 260 + 24 + 1 = 285 > 280, so sb, still carrying any new password, is closed as
            // it is and the tail gets a message of its own behind a fresh header.
            if (sb.Length + ChannelIpDns.Length + 1 > 280)
            {
                sb.Append(END_SMS);
                SmsList.Add(sb.ToString());
                sb.Clear();
                CreateSmsBegining(ref sb, Password);
                sb.Append(ChannelIpDns.ToString());
                sb.Append(END_SMS);
                SmsList.Add(sb.ToString());
                return;
            }

            // Otherwise the tail and the closing "03" complete the same last message.
            sb.Append(ChannelIpDns.ToString());
            sb.Append(END_SMS);
            SmsList.Add(sb.ToString());
        }

        /// <summary>
        /// Начало СМС для передачи новых параметров
        /// </summary>
        /// <param name="sb">Создаваемая смс</param>
        /// <param name="Password">Пароль модема</param>
        private static void CreateSmsBegining(ref StringBuilder sb, string Password)
        {
            // Output is "01", the password hex and "02"; with a password of sixteen hex digits
            // this header is 20 characters long.
            sb.Append(BEGINNING_SMS);
            AddToStringBuilderModulPass(ref sb, Password);
            sb.Append(END_PASSWORD);
        }

        /// <summary>
        /// Метод преобразует пароль модуля в hex формат, и добавляет его в StringBuilder
        /// </summary>
        /// <param name="sb">StringBuilder, хранящий sms сообщение</param>
        /// <param name="Password">Пароль модуля</param>
        private static void AddToStringBuilderModulPass(ref StringBuilder sb, string Password)
        {
            string result = string.Empty;

            // A password under eight characters is written as one hex pair per character, then
            // "00", then "FF" pairs up to sixteen digits: "1234" gives "31323334" + "00" +
            // "FFFFFF". A seven-character password reaches sixteen digits with its terminator
            // alone and gets no padding.
            if (Password.Length < 8)
            {
                foreach (char item in Password)
                {
                    result += Convert.ToByte(item).ToString("X2");
                }

                result += END_STRING;
                if (result.Length < 16)
                {
                    while (result.Length < 16)
                    {
                        result += BOOL_FALSE;
                    }
                }

                sb.Append(result);
            }
            else
            {
                // Eight or more characters are written with no terminator or padding, so a longer
                // password makes a longer header. Convert.ToByte throws OverflowException for any
                // character above U+00FF.
                foreach (char item in Password)
                {
                    sb.Append(Convert.ToByte(item).ToString("X2"));
                }
            }
        }


        /// <summary>
        /// Produces "01", password, "02", "2F", "05", "FFFF", "17", "03"; with a sixteen-digit
        /// password that is 20 + 2 + 2 + 4 + 2 + 2 = 32 characters.
        /// </summary>
        public static string GainTextForReadSettingAll(string password)
        {
            StringBuilder sb = new StringBuilder();
            CreateSmsBegining(ref sb, password);
            sb.Append(COMMAND_HEADER);
            sb.Append(COMMAND_HEADER_READ_SETTING);
            sb.Append(COMMAND_EMPTY_VALUE);
            sb.Append(END_PARAMETER);
            sb.Append(END_SMS);
            return sb.ToString();
        }

        /// <summary>
        /// Same read-setting command as GainTextForReadSettingAll, with the value "00FF" in place
        /// of "FFFF".
        /// </summary>
        public static string GainTextForReadSetting(string password)
        {
            StringBuilder sb = new StringBuilder();
            CreateSmsBegining(ref sb, password);
            sb.Append(COMMAND_HEADER);
            sb.Append(COMMAND_HEADER_READ_SETTING);
            sb.Append("00FF");
            sb.Append(END_PARAMETER);
            sb.Append(END_SMS);
            return sb.ToString();
        }

        /// <summary>
        /// Same read-setting command again, with the value "FF00".
        /// </summary>
        public static string GainTextForReadSetting2(string password)
        {
            StringBuilder sb = new StringBuilder();
            CreateSmsBegining(ref sb, password);
            sb.Append(COMMAND_HEADER);
            sb.Append(COMMAND_HEADER_READ_SETTING);
            sb.Append("FF00");

            sb.Append(END_PARAMETER);
            sb.Append(END_SMS);
            return sb.ToString();
        }

        /// <summary>
        /// Command code "01" with the empty value, framed the same way as the other commands.
        /// </summary>
        public static string GainTextForRequestStatus(string password)
        {
            StringBuilder sb = new StringBuilder();
            CreateSmsBegining(ref sb, password);
            sb.Append(COMMAND_HEADER);
            sb.Append(COMMAND_HEADER_REQUEST_STATUS);
            sb.Append(COMMAND_EMPTY_VALUE);
            sb.Append(END_PARAMETER);
            sb.Append(END_SMS);
            return sb.ToString();
        }

        /// <summary>
        /// Command code "0B" with the empty value.
        /// </summary>
        public static string GainTextForRequestStatusModule(string password)
        {
            StringBuilder sb = new StringBuilder();
            CreateSmsBegining(ref sb, password);
            sb.Append(COMMAND_HEADER);
            sb.Append(COMMAND_HEADER_REQUEST_STATUS_MODULE);
            sb.Append(COMMAND_EMPTY_VALUE);
            sb.Append(END_PARAMETER);
            sb.Append(END_SMS);
            return sb.ToString();
        }

        /// <summary>
        /// Command code "09" with the empty value.
        /// </summary>
        public static string GainTextForImei(string password)
        {
            StringBuilder sb = new StringBuilder();
            CreateSmsBegining(ref sb, password);
            sb.Append(COMMAND_HEADER);
            sb.Append(COMMAND_HEADER_IMEI);
            sb.Append(COMMAND_EMPTY_VALUE);
            sb.Append(END_PARAMETER);
            sb.Append(END_SMS);
            return sb.ToString();
        }

        /// <summary>
        /// Command code "0A" with the empty value.
        /// </summary>
        public static string GainTextForIp(string password)
        {
            StringBuilder sb = new StringBuilder();
            CreateSmsBegining(ref sb, password);
            sb.Append(COMMAND_HEADER);
            sb.Append(COMMAND_HEADER_IP);
            sb.Append(COMMAND_EMPTY_VALUE);
            sb.Append(END_PARAMETER);
            sb.Append(END_SMS);
            return sb.ToString();
        }

        /// <summary>
        /// Command code "0C" with the empty value.
        /// </summary>
        public static string GainTextForIpv6(string password)
        {
            StringBuilder sb = new StringBuilder();
            CreateSmsBegining(ref sb, password);
            sb.Append(COMMAND_HEADER);
            sb.Append(COMMAND_HEADER_IPv6);
            sb.Append(COMMAND_EMPTY_VALUE);
            sb.Append(END_PARAMETER);
            sb.Append(END_SMS);
            return sb.ToString();
        }

        /// <summary>
        /// Command code "06" with the empty value.
        /// </summary>
        public static string GainTextForICCID(string password)
        {
            StringBuilder sb = new StringBuilder();
            CreateSmsBegining(ref sb, password);
            sb.Append(COMMAND_HEADER);
            sb.Append(COMMAND_HEADER_ICCID);
            sb.Append(COMMAND_EMPTY_VALUE);
            sb.Append(END_PARAMETER);
            sb.Append(END_SMS);
            return sb.ToString();
        }

        /// <summary>
        /// Сначала создаются Sms, затем нужные параметры вставляются в начало смс, если влезут.
        /// А если нет, то создаются новые смс
        /// </summary>
        /// <param name="parametrToSend"></param>
        /// <param name="SmsList"></param>
        /// <param name="password"></param>
        private static void CreateTextForSmsModem(List<Parameter> parametrToSend, ref Dictionary<int, (string body, string labels)> SmsList, string password)
        {
            // Builds numbered messages in three passes. Each ordinary parameter becomes a (body,
            // label) entry, the entries are packed into messages, and then the mode (the bands
            // just before it) and new password texts are placed in the last message.
            string ModuleModeWorkText = string.Empty;
            string newPasswordParamText = string.Empty;

            List<(string bodySMS, string labSMS)> paramSmsText = new List<(string bodySMS, string labSMS)>();
            // Held-back mode and new-password texts come back through the ref strings; if several
            // parameters of a kind are selected, only the last one is kept.
            CreateParamToStringForSms(parametrToSend, paramSmsText, ref ModuleModeWorkText, ref newPasswordParamText);

            //List всех SMS, но специальные параметры(особые, это ModuleModeWorkText и NewPasswordText) в них не добавлены
            List<(int num, string bodySMS, string labSMS)> smsWithotSP = new List<(int num, string bodySMS, string labSMS)>();

            //В этом List тупо складываются все сообщения с параметрами
            CreateSMSWithoutSpecialParameter(smsWithotSP, password, paramSmsText);

            //Пытаемся добавить в смс со всей информацией(labelSMS) специальные параметры
            PushSpecialParameteesInSMS(SmsList, smsWithotSP, password, GetBandsText(parametrToSend) + ModuleModeWorkText, newPasswordParamText);
        }

        /// <summary>
        /// LastSend 0x45 (bands) as hex text, sent just before the mode as CreateTextForSms does.
        /// </summary>
        private static string GetBandsText(List<Parameter> parametersToSend)
        {
            // Concatenates every LastSend 0x45 parameter as header, values and "17"; with none it
            // returns an empty string and leaves the mode text unchanged.
            return string.Concat(parametersToSend.Where(x => x.LastSend && x.Header == 0x45)
                .Select(x => x.Header.ToString("X2") + string.Concat(x.GsmValues.Select(v => v.GetSmsText())) + END_PARAMETER));
        }

        /// <summary>
        /// Метод перебирает параметры для модема и наполняет List
        /// </summary>
        /// <param name="parametersToSend">Параметры для отправки</param>
        /// <param name="SmsList">Наполняемый лист</param>
        /// <param name="lastSendParam">Параметр, который должен быть последним в смс</param>
        private static void CreateParamToStringForSms(List<Parameter> parametersToSend,
                                                      List<(string bodySMS, string labSMS)> SmsList,
                                                      ref string lastSendParam,
                                                      ref string newPasswordParamText)
        {
            bool isNewPasswordParam = false;

            foreach (Parameter parameter in parametersToSend)
            {
                StringBuilder text = new StringBuilder();
                StringBuilder textParams = new StringBuilder();

                // The header rendered as two hex digits is compared with "2A".
                isNewPasswordParam = parameter.Header.ToString("X2") == NEW_PASSWORD_HEADER;

                // Each ordinary parameter becomes its own (body, label) pair so the packer can
                // move whole parameters between messages without splitting one.
                if (!parameter.LastSend && !isNewPasswordParam)
                {
                    text.Append(parameter.Header.ToString("X2"));

                    foreach (var item in parameter.GsmValues)
                    {
                        text.Append(item.GetSmsText());
                    }

                    text.Append(END_PARAMETER);
                    // The label is the parameter title stored under the current culture's name
                    // (such as "en-US"), followed by ", ", so a message's labels read as a list of
                    // titles.
                    parameter.Title.TryGetValue(CultureInfo.CurrentCulture.Name, out string title);
                    textParams.Append(title + ", ");
                    SmsList.Add((text.ToString(), textParams.ToString()));
                }
                else
                {
                    // Other LastSend parameters, the bands 0x45 among them, add nothing here; the
                    // bands are taken by GetBandsText instead.
                    if (parameter.LastSend && (parameter.Header == 0x44 || parameter.Header == 0x22))
                    {
                        text.Append(parameter.Header.ToString("X2"));

                        foreach (var item in (parameter).GsmValues)
                        {
                            text.Append(item.GetSmsText());
                        }

                        text.Append(END_PARAMETER);

                        // A later 0x44 or 0x22 replaces an earlier one, so only one mode text
                        // reaches the messages.
                        lastSendParam = text.ToString();
                    }
                    else if (isNewPasswordParam)
                    {
                        text.Append(parameter.Header.ToString("X2"));

                        foreach (var item in (parameter).GsmValues)
                        {
                            text.Append(item.GetSmsText());
                        }

                        text.Append(END_PARAMETER);

                        // Likewise only the last 0x2A parameter in the list survives as the
                        // new-password text.
                        newPasswordParamText = text.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Метод записывает без спец параметров все параметры в разные смс, которые записывает в List
        /// </summary>
        /// <param name="SmsList">Лист в который записываются смс</param>
        /// <param name="Password">Пароль модуля</param>
        /// <param name="paramSmsText">Лист со всеми параметрами</param>
        private static void CreateSMSWithoutSpecialParameter(List<(int num, string bodySMS, string labSMS)> SmsList, string Password, List<(string bodySMS, string labSMS)> paramSmsText)
        {
            // sb holds parameter bodies without the header; the header is inserted in front only
            // when a message is closed.
            StringBuilder sb = new StringBuilder();
            StringBuilder sbTemp = new StringBuilder();
            StringBuilder sbTempParams = new StringBuilder();
            // sbLastParams is the label text that matches sbTemp, so each closed message gets the
            // titles of the parameters it actually carries.
            StringBuilder sbLastParams = new StringBuilder();

            string passwordModule = string.Empty;

            // Messages are numbered from 1 in the order they are closed, so the numbers are always
            // distinct.
            int count = 1;

            for (int i = 0; i < paramSmsText.Count; i++)
            {
                sb.Append(paramSmsText[i].bodySMS.ToString());
                sbTempParams.Append(paramSmsText[i].labSMS.ToString());

                // The limit counts bodies only; 258 plus a 20-character header equals the 278 used
                // by the direct packer. Bodies of 250 and then 12 characters give 262 > 258, so
                // the 250-character body is framed as 20 + 250 + 2 = 272 characters and numbered,
                // and the 12-character parameter is retried.
                if (sb.Length > 258) //Смс сообщение 160 символов, следовательно 160/8=20, в UTF-16 записано и станет в 2 раза больше (40).
                {
                    sbTemp.Insert(0, END_PASSWORD);
                    passwordModule = GetModulPasswordInByte(Password);
                    sbTemp.Insert(0, passwordModule);
                    sbTemp.Insert(0, BEGINNING_SMS);
                    sbTemp.Append(END_SMS);
                    SmsList.Add((count, sbTemp.ToString(), sbLastParams.ToString()));
                    // Fresh builders replace sb and the label builder; sbTemp and sbLastParams are
                    // overwritten on the next pass that stays under the limit.
                    sb = new StringBuilder();
                    sbTempParams = new StringBuilder();
                    i--;//задается переменная для того, чтобы в новой смс данные записались после данных , не вошедших в стрингбилдер
                    count++;
                    continue;
                }
                else
                {
                    if (sbTemp.Length != 0)
                    {
                        sbTemp.Clear();
                    }

                    sbTemp.Append(sb.ToString());

                    sbLastParams.Clear();
                    sbLastParams.Append(sbTempParams.ToString());
                }
            }

            // The remainder is framed and added last. With no ordinary parameters this still
            // yields message 1 holding only header, password and "03", so the later steps always
            // find at least one message to extend.
            sb.Insert(0, END_PASSWORD);
            passwordModule = GetModulPasswordInByte(Password);
            sb.Insert(0, passwordModule);
            sb.Insert(0, BEGINNING_SMS);
            sb.Append(END_SMS);
            SmsList.Add((count, sb.ToString(), sbTempParams.ToString()));
        }

        /// <summary>
        /// Записывает в sms параметры, котоыре должны быть в единственном экземпляре
        /// </summary>
        /// <param name="SmsList">Лист, с требуемым количеством смс</param>
        /// <param name="smsWithotSP">Лист, с смс без спец параметров</param>
        /// <param name="Password">Пароль модуля</param>
        /// <param name="ModuleModeWorkText">Параметр режим работы модуля в hex</param>
        private static void PushSpecialParameteesInSMS(Dictionary<int, (string body, string labels)> SmsList, List<(int num, string bodySMS, string labSMS)> smsWithotSP, string Password, string ModuleModeWorkText, string newPasswordParamText)
        {
            //Если есть ModuleModeWorkText, но нет newPasswordParamText
            if (!string.IsNullOrEmpty(ModuleModeWorkText) && string.IsNullOrEmpty(newPasswordParamText))
            {
                PushInSMSOnlyModuleModeWork(SmsList, smsWithotSP, Password, ModuleModeWorkText);
                return;
            }

            //Если нет ModuleModeWorkText, но есть newPasswordParamText
            if (string.IsNullOrEmpty(ModuleModeWorkText) && !string.IsNullOrEmpty(newPasswordParamText))
            {
                PushInSMSOnlyNewPassword(SmsList, smsWithotSP, Password, newPasswordParamText);
                return;
            }
            //Если есть и ModuleModeWorkText и newPasswordParamText
            if (!string.IsNullOrEmpty(ModuleModeWorkText) && !string.IsNullOrEmpty(newPasswordParamText))
            {
                PushInSMSModuleModeWorkAndNewPassword(SmsList, smsWithotSP, Password, ModuleModeWorkText, newPasswordParamText);
                return;
            }

            // With neither special text, the messages keep the numbers given by the packer.
            FillSmsCollection(SmsList, smsWithotSP);
        }

        private static void FillSmsCollection(Dictionary<int, (string body, string labels)> SmsList, List<(int num, string bodySMS, string labSMS)> smsWithotSP)
        {
            foreach (var item in smsWithotSP)
            {
                // Dictionary.Add throws on a repeated key; the packer's numbers are distinct, so
                // each message gets its own entry.
                SmsList.Add(item.num, (item.bodySMS, item.labSMS));
            }
        }

        /// <summary>
        /// Записывает в sms параметры, котоыре должны быть в единственном экземпляре. Обрабатывает случай,
        /// когда есть только ModuleModeWorkText
        /// </summary>
        /// <param name="SmsList">Лист, с требуемым количеством смс</param>
        /// <param name="smsWithotSP">Лист, с смс без спец параметров</param>
        /// <param name="Password">Пароль модуля</param>
        /// <param name="lastSendParam">Параметр режим работы модуля в hex</param>
        private static void PushInSMSOnlyModuleModeWork(Dictionary<int, (string body, string labels)> SmsList, List<(int num, string bodySMS, string labSMS)> smsWithotSP, string Password,
                                                        string lastSendParam)
        {
            // endSMS becomes the final message; indexOfSPSms marks the packed message it replaces.
            var endSMS = (string.Empty, string.Empty);
            int indexOfSPSms = -1;

            bool isContain = false; //Есть ли смс в которой Нет пароля нового и нет спец параметров, в этом случае надо начинать новую смс с этими спец параметрами

            #region Обработка случая только параметр модуля режим работы
            for (int i = 0; i < smsWithotSP.Count; i++)
            {
                // The first message of at most 268 characters takes the text: its "03" is cut, the
                // mode text and a new "03" are appended, so a 250-character message with a
                // 14-character mode text becomes 262 characters.
                if (smsWithotSP[i].bodySMS.Length <= 268)
                {
                    var endSMSTemp = string.Empty;
                    var labelSMSTemp = string.Empty;
                    endSMSTemp = smsWithotSP[i].bodySMS.Remove(smsWithotSP[i].bodySMS.Length - 2);
                    endSMSTemp = endSMSTemp + lastSendParam;
                    isContain = false;
                    endSMSTemp = endSMSTemp + END_SMS;
                    // The label gains the mode title after the titles the message already had.
                    labelSMSTemp = smsWithotSP[i].labSMS + Resources.Param_NbIotModuleModeWork + ", ";
                    endSMS = (endSMSTemp, labelSMSTemp);
                    indexOfSPSms = i;
                    break;
                }
                else
                if (SmsList.Count != 0)
                {
                    // This branch builds a standalone message only when the result dictionary
                    // already holds entries and i equals its count minus one.
                    if (i == SmsList.Count - 1)
                    {
                        var sb = new StringBuilder();
                        CreateSmsBegining(ref sb, Password);
                        sb.Append(lastSendParam);
                        sb.Append(END_SMS);
                        endSMS = (sb.ToString(), Resources.LangPasswordNew + ", " + Resources.Param_NbIotModuleModeWork + ", ");
                    }
                }
                else
                {
                    // A message too long for the text leads to a separate message holding only the
                    // header and the mode text. isContain then keeps every existing message in the
                    // list unless a later message has room.
                    isContain = true;
                    var sb = new StringBuilder();
                    CreateSmsBegining(ref sb, Password);
                    sb.Append(lastSendParam);
                    sb.Append(END_SMS);
                    endSMS = (sb.ToString(), Resources.LangPasswordNew + ", " + Resources.Param_NbIotModuleModeWork + ", ");
                    indexOfSPSms = 0;
                }
            }

            // A fitting message is taken out here because it is added again, extended, as the last
            // entry.
            if (!isContain)
            {
                smsWithotSP.RemoveAt(indexOfSPSms);
            }
            #endregion

            #region Добавление смс в List

            // Numbers are reassigned from 1. With packed messages 1, 2 and 3 where message 2 was
            // extended, the result is 1 = old 1, 2 = old 3, 3 = old 2 carrying the mode text.
            indexOfSPSms = 1;

            foreach (var item in smsWithotSP)
            {
                SmsList.Add(indexOfSPSms, (item.bodySMS, item.labSMS));
                indexOfSPSms++;
            }

            // The extended or standalone message always takes the highest number.
            SmsList.Add(indexOfSPSms, endSMS);
            #endregion
        }

        /// <summary>
        /// Записывает в sms параметры, котоыре должны быть в единственном экземпляре. Обрабатывает случай,
        /// когда есть только newPasswordParamText
        /// </summary>
        /// <param name="SmsList">Лист, с требуемым количеством смс</param>
        /// <param name="smsWithotSP">Лист, с смс без спец параметров</param>
        /// <param name="Password">Пароль модуля</param>
        /// <param name="newPasswordParamText">Новый пароль в hex</param>
        private static void PushInSMSOnlyNewPassword(Dictionary<int, (string body, string labels)> SmsList, List<(int num, string bodySMS, string labSMS)> smsWithotSP, string Password, string newPasswordParamText)
        {
            var endSMS = (string.Empty, string.Empty);
            int indexOfSPSms = -1;

            bool isContain = false; //Есть ли смс в которой Нет пароля нового и нет спец параметров, в этом случае надо начинать новую смс с этими спец параметрами

            #region Обработка случая только новый пароль
            for (int i = 0; i < smsWithotSP.Count; i++)
            {
                // Same placement as the mode-only case, but the limit is 240 characters and the
                // new-password text goes before the closing "03".
                if (smsWithotSP[i].bodySMS.Length <= 240)
                {
                    var endSMSTemp = string.Empty;
                    var labelSMSTemp = string.Empty;
                    endSMSTemp = smsWithotSP[i].bodySMS.Remove(smsWithotSP[i].bodySMS.Length - 2);
                    endSMSTemp = endSMSTemp + newPasswordParamText;
                    isContain = false;
                    endSMSTemp = endSMSTemp + END_SMS;
                    labelSMSTemp = smsWithotSP[i].labSMS + Resources.Param_NbIotModuleModeWork + ", ";
                    endSMS = (endSMSTemp, labelSMSTemp);
                    indexOfSPSms = i;
                    break;
                }
                else
                if (SmsList.Count != 0)
                {
                    if (i == SmsList.Count - 1)
                    {
                        var sb = new StringBuilder();
                        CreateSmsBegining(ref sb, Password);
                        sb.Append(newPasswordParamText);
                        sb.Append(END_SMS);
                        endSMS = (sb.ToString(), Resources.LangPasswordNew + ", " + Resources.Param_NbIotModuleModeWork + ", ");
                    }
                }
                else
                {
                    isContain = true;
                    var sb = new StringBuilder();
                    CreateSmsBegining(ref sb, Password);
                    sb.Append(newPasswordParamText);
                    sb.Append(END_SMS);
                    endSMS = (sb.ToString(), Resources.LangPasswordNew + ", " + Resources.Param_NbIotModuleModeWork + ", ");
                    indexOfSPSms = 0;
                }
            }

            // When a packed message was extended, it is removed here and reappears as the final
            // entry.
            if (!isContain)
            {
                smsWithotSP.RemoveAt(indexOfSPSms);
            }
            #endregion

            #region Добавление смс в List

            // Remaining messages are renumbered from 1, and the extended or standalone message
            // follows them.
            indexOfSPSms = 1;

            foreach (var item in smsWithotSP)
            {
                SmsList.Add(indexOfSPSms, (item.bodySMS, item.labSMS));
                indexOfSPSms++;
            }

            SmsList.Add(indexOfSPSms, endSMS);
            #endregion
        }

        /// <summary>
        /// Записывает в sms параметры, котоыре должны быть в единственном экземпляре. Обрабатывает случай,
        /// когда есть и ModuleModeWorkText и newPasswordParamText
        /// </summary>
        /// <param name="SmsList">Лист, с требуемым количеством смс</param>
        /// <param name="smsWithotSP">Лист, с смс без спец параметров</param>
        /// <param name="Password">Пароль модуля</param>
        /// <param name="lastSendParam">Параметр режим работы модуля в hex</param>
        /// <param name="newPasswordParamText">Новый пароль в hex</param>
        private static void PushInSMSModuleModeWorkAndNewPassword(Dictionary<int, (string body, string labels)> SmsList, List<(int num, string bodySMS, string labSMS)> smsWithotSP, string Password, string lastSendParam,
                                                                  string newPasswordParamText)
        {
            var endSMS = (string.Empty, string.Empty);
            int indexOfSPSms = -1;

            bool isContain = false; //Есть ли смс в которой Нет пароля нового и нет спец параметров, в этом случае надо начинать новую смс с этими спец параметрами

            #region Обработка случая режим работы модуля и новый пароль
            for (int i = 0; i < smsWithotSP.Count; i++)
            {
                // The limit is 212 characters, since this message receives both texts.
                if (smsWithotSP[i].bodySMS.Length <= 212)
                {
                    var endSMSTemp = string.Empty;
                    var labelSMSTemp = string.Empty;
                    endSMSTemp = smsWithotSP[i].bodySMS.Remove(smsWithotSP[i].bodySMS.Length - 2);
                    // Order within the message is the new password first, then the mode text,
                    // which carries any bands at its front.
                    endSMSTemp = endSMSTemp + newPasswordParamText + lastSendParam;
                    isContain = false;
                    endSMSTemp = endSMSTemp + END_SMS;
                    // The label gains both titles, new password first.
                    labelSMSTemp = smsWithotSP[i].labSMS + Resources.LangPasswordNew + ", " + Resources.Param_NbIotModuleModeWork + ", ";
                    endSMS = (endSMSTemp, labelSMSTemp);
                    indexOfSPSms = i;
                    break;
                }
                else
                if (SmsList.Count != 0)
                {
                    if (i == SmsList.Count - 1)
                    {
                        var sb = new StringBuilder();
                        CreateSmsBegining(ref sb, Password);
                        sb.Append(newPasswordParamText);
                        sb.Append(lastSendParam);
                        sb.Append(END_SMS);
                        endSMS = (sb.ToString(), Resources.LangPasswordNew + ", " + Resources.Param_NbIotModuleModeWork + ", ");
                    }
                }
                else
                {
                    isContain = true;
                    var sb = new StringBuilder();
                    CreateSmsBegining(ref sb, Password);
                    sb.Append(newPasswordParamText);
                    sb.Append(lastSendParam);
                    sb.Append(END_SMS);
                    endSMS = (sb.ToString(), Resources.LangPasswordNew + ", " + Resources.Param_NbIotModuleModeWork + ", ");
                    indexOfSPSms = 0;
                }
            }

            // As in the other cases, a fitting message leaves the list here and returns as the
            // last entry.
            if (!isContain)
            {
                smsWithotSP.RemoveAt(indexOfSPSms);
            }
            #endregion

            #region Добавление смс в List

            // Remaining messages are renumbered from 1 and the message with both texts gets the
            // highest number.
            indexOfSPSms = 1;

            foreach (var item in smsWithotSP)
            {
                SmsList.Add(indexOfSPSms, (item.bodySMS, item.labSMS));
                indexOfSPSms++;
            }

            SmsList.Add(indexOfSPSms, endSMS);
            #endregion
        }

        /// <summary>
        /// Метод переводе пароль в формат hex
        /// </summary>
        /// <param name="Password">Пароль модуля</param>
        /// <returns>Hex представление пароля</returns>
        public static string GetModulPasswordInByte(string Password)
        {
            string passwordModule = string.Empty;

            // Same encoding as AddToStringBuilderModulPass, returned as a string for the packers
            // that insert the header in front of a finished body: "abc" gives "616263" + "00" +
            // "FFFFFFFF".
            if (Password.Length < 8)
            {
                foreach (char item in Password)
                {
                    passwordModule += Convert.ToByte(item).ToString("X2");
                }

                passwordModule += END_STRING;

                if (passwordModule.Length < 16)
                {
                    while (passwordModule.Length < 16)
                    {
                        passwordModule += BOOL_FALSE;
                    }
                }

                return passwordModule;
            }
            else
            {
                // Eight or more characters get one hex pair each, with no terminator or padding.
                foreach (char item in Password)
                {
                    passwordModule += Convert.ToByte(item).ToString("X2");
                }

                return passwordModule;
            }
        }

        #endregion

        #region private

        /// <summary>
        /// The method takes a character string and converts it into bytes
        /// </summary>
        /// <param name="hex">Incoming data</param>
        /// <returns>Display character string in byte</returns>
        private static List<byte> HexStringToBytes(string hex)
        {
            // Text after the first NUL character is cut off, the NUL itself kept; without a NUL,
            // or with one at position 0, the whole string is used.
            int indexTermination = hex.IndexOf('\0');

            if (indexTermination > 0)
            {
                hex = hex.Substring(0, indexTermination + 1);
            }

            // The split joins a reply made of several messages. Each piece loses its closing "17"
            // and "03" (and a following "00"), "170300" being tried before "1703" at each
            // position, and empty pieces are dropped.
            string[] splitedStrings = hex.Split(new string[] { "170300", "1703" }, StringSplitOptions.RemoveEmptyEntries);

            // Puts back the "17" that the split took from the last parameter of the first piece.
            splitedStrings[0] += END_PARAMETER;

            if (splitedStrings.Length >= 2)
            {
                for (int i = 1; i < splitedStrings.Length; i++)
                {
                    // Each later piece loses its "01", password and "02", so only parameters
                    // remain: removal runs through the first "02" found, END_STRING serving here
                    // only as the length 2.
                    splitedStrings[i] = splitedStrings[i]
                        .Remove(0, splitedStrings[i].IndexOf(END_PASSWORD) + END_STRING.Length);

                    splitedStrings[i] += END_PARAMETER;
                }

                // The closing "03" is restored once, at the very end, so the joined text reads as
                // a single frame.
                splitedStrings[splitedStrings.Length - 1] += END_SMS;

                // hex is rebuilt only when there are two or more pieces; a single message keeps
                // its original text, and the "17" added to piece 0 is not used.
                hex = string.Empty;

                foreach (string s in splitedStrings)
                {
                    hex += s;
                }
            }

            // Everything from the first 'M' onward is dropped before conversion.
            int index = hex.IndexOf('M');

            if (index != -1)
            {
                hex = hex.Remove(index);
            }

            List<byte> mass = new List<byte>(hex.Length / 2);

            // Pairs are read from the start, a final odd character is ignored, and a pair that is
            // not valid hex makes Convert.ToByte throw FormatException.
            for (int i = 0; i < hex.Length / 2; i++)
            {
                mass.Add(Convert.ToByte(hex.Substring(i * 2, 2), 16));
            }

            return mass;
        }


        /// <summary>
        /// Same selection as CreateTextForDirect, except that there is no NTP group.
        /// </summary>
        public static List<string> CreateTextForSms(string password, NB01 MainClass, NB01FrameVM gsFrame = null)
        {
            // Same selection as CreateTextForDirect without the NTP group; the result is a plain
            // list built by the list-based packer, whose length limits are smaller.
            List<string> SmsList = new List<string>();
            List<Parameter> parametersToSend = new List<Parameter>();

            if (gsFrame == null)
            {
                foreach (var parameter in MainClass.model.Parameters)
                {
                    if (parameter.Send)
                    {
                        parametersToSend.Add(parameter);
                    }
                }
            }
            else
            {
                if (gsFrame.GprsSettingSend)
                {
                    var parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x23);
                    if (parameter != null)
                    {
                        parametersToSend.Add(parameter);
                    }
                    parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x24);
                    if (parameter != null)
                    {
                        parametersToSend.Add(parameter);
                    }
                    parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x25);
                    if (parameter != null)
                    {
                        parametersToSend.Add(parameter);
                    }
                    parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x40);
                    if (parameter != null)
                    {
                        parametersToSend.Add(parameter);
                    }
                }

                if (gsFrame.NewPasswordSend)
                {
                    var parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x2A);
                    if (parameter != null)
                    {
                        parametersToSend.Add(parameter);
                    }
                }

                // Same channel rule: 0x44, then 0x26, 0x27 and 0x28 only where their VisibleField
                // entry is 0.
                if (gsFrame.ConnectionChannelSend)
                {
                    ModulLib.Parametr parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x44);
                    if (parameter != null)
                    {
                        parametersToSend.Add(parameter);
                    }
                    if ((byte)gsFrame.VisibleField["IpOrDnsCommServer"] == 0)
                    {
                        parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x26);
                        if (parameter != null)
                        {
                            parametersToSend.Add(parameter);
                        }
                    }
                    if ((byte)gsFrame.VisibleField["TcpPortCommServer"] == 0)
                    {
                        parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x27);
                        if (parameter != null)
                        {
                            parametersToSend.Add(parameter);
                        }
                    }
                    if ((byte)gsFrame.VisibleField["PeriodTimeControlConnectionServer"] == 0)
                    {
                        parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == 0x28);
                        if (parameter != null)
                        {
                            parametersToSend.Add(parameter);
                        }
                    }
                }
            }
            CreateTextForSmsAsisit(parametersToSend, ref SmsList, password);
            return SmsList;
        }

        /// <summary>
        /// Создание смс для отправки конфигурации модема, порядок некоторых параметров не сдвигается
        /// из-за особенностей работы команды смс в Siemns модеме.
        /// В лист <paramref name="SmsList"/> записывается смс для отправки конфигурации
        /// </summary>
        /// <param name="parametersToSend">Параметры для отправки</param>
        /// <param name="SmsList">Лист смс</param>
        /// <param name="Password">Пароль модуля</param>
        private static void CreateTextForSmsAsisit(List<ModulLib.Parametr> parametersToSend, ref List<string> SmsList, string Password)
        {
            // Each entry is one ordinary parameter's hex text; held-back texts come back through
            // the three ref strings.
            List<string> SMSForParam = new List<string>();

            string ModuleModeWorkText = string.Empty;
            string newPasswordParamText = string.Empty;
            string bandParamText = string.Empty;

            // Unlike the numbered packer, this overload collects the bands text separately rather
            // than merging it with the mode text.
            CreateParamToStringForSms(parametersToSend, SMSForParam, ref ModuleModeWorkText, ref newPasswordParamText, ref bandParamText);

            //Создает смс со всем параметрами, смс содержит по одному параметру
            CreateSMSWithoutSpecialParameter(SmsList, Password, SMSForParam);

            //Вставляет в смс спец параметры, если это возможно
            PushSpecialParameteesInSMS(SmsList, Password, ModuleModeWorkText, newPasswordParamText, bandParamText);
        }

        /// <summary>
        /// Метод перебирает параметры для модема и наполняет List
        /// </summary>
        /// <param name="parametersToSend">Параметры для отправки</param>
        /// <param name="paramSmsText">Наполняемый лист</param>
        /// <param name="lastSendParam">Параметр, который должен быть последним в смс</param>
        private static void CreateParamToStringForSms(List<ModulLib.Parametr> parametersToSend, List<string> paramSmsText, ref string lastSendParam,
                                                      ref string newPasswordParamText, ref string bandsParamText)
        {
            bool isNewPasswordParam = false;

            foreach (ModulLib.Parametr parameter in parametersToSend)
            {
                StringBuilder text = new StringBuilder();

                isNewPasswordParam = parameter.Header.ToString("X2") == NEW_PASSWORD_HEADER;

                if (!parameter.LastSend && !isNewPasswordParam)
                {
                    text.Append(parameter.Header.ToString("X2"));

                    foreach (var item in parameter.GsmValues)
                    {
                        text.Append(item.GetSmsText());
                    }

                    text.Append(END_PARAMETER);
                    paramSmsText.Add(text.ToString());
                }
                else
                {
                    if (parameter.LastSend && (parameter.Header == 0x44 || parameter.Header == 0x22))
                    {
                        text.Append(parameter.Header.ToString("X2"));

                        foreach (var item in (parameter).GsmValues)
                        {
                            text.Append(item.GetSmsText());
                        }

                        text.Append(END_PARAMETER);

                        lastSendParam = text.ToString();
                    }

                    // A bands parameter is kept apart so it can be placed between the new password
                    // and the mode text; a later one replaces an earlier one.
                    if (parameter.LastSend && parameter.Header == 0x45)
                    {
                        text.Append(parameter.Header.ToString("X2"));

                        foreach (var item in (parameter).GsmValues)
                        {
                            text.Append(item.GetSmsText());
                        }

                        text.Append(END_PARAMETER);

                        bandsParamText = text.ToString();
                    }
                    else if (isNewPasswordParam)
                    {
                        text.Append(parameter.Header.ToString("X2"));

                        foreach (var item in (parameter).GsmValues)
                        {
                            text.Append(item.GetSmsText());
                        }

                        text.Append(END_PARAMETER);

                        // Only the last 0x2A parameter in the list survives as the new-password
                        // text.
                        newPasswordParamText = text.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Метод записывает без спец параметров все параметры в разные смс, которые записывает в List
        /// </summary>
        /// <param name="SmsList">Лист в который записываются смс</param>
        /// <param name="Password">Пароль модуля</param>
        /// <param name="paramSmsText">Лист со всеми параметрами</param>
        private static void CreateSMSWithoutSpecialParameter(List<string> SmsList, string Password, List<string> paramSmsText)
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder sbTemp = new StringBuilder();
            string passwordModule = string.Empty;
            // sumCounter counts the parameters added to the current message since it was last
            // closed.
            int sumCounter = 0;

            for (int i = 0; i < paramSmsText.Count; i++)
            {
                sb.Append(paramSmsText[i]);
                sumCounter++;
                // The limit counts bodies only: two 60-character parameters make 120 > 118, so the
                // first is framed as a 20 + 60 + 2 = 82-character message and the second is
                // retried in a new one.
                if (sb.Length > 118) //Смс сообщение 160 символов, следовательно 160/8=20, в UTF-16 записано и станет в 2 раза больше (40).
                {
                    // A parameter that alone exceeds 118 characters is dropped: both builders are
                    // cleared and i is not stepped back, so it appears in no message.
                    if (sumCounter == 1)
                    {
                        sbTemp.Clear();
                        sb.Clear();
                        continue;
                    }
                    sbTemp.Insert(0, END_PASSWORD);
                    passwordModule = GetModulPasswordInByte(Password);
                    sbTemp.Insert(0, passwordModule);
                    sbTemp.Insert(0, BEGINNING_SMS);
                    sbTemp.Append(END_SMS);
                    SmsList.Add(sbTemp.ToString());
                    // sbTemp is kept here and replaced on the next pass that stays under the
                    // limit.
                    sb = new StringBuilder();
                    i--;//задается переменная для того, чтобы в новой смс данные записались после данных , не вошедших в стрингбилдер
                    sumCounter = 0;
                    continue;
                }
                else
                {
                    if (sbTemp.Length != 0)
                    {
                        sbTemp.Clear();
                    }
                    sbTemp.Append(sb.ToString());
                }
            }

            // The remainder is framed and added last, so the list always holds at least one
            // message for the placement step.
            sb.Insert(0, END_PASSWORD);
            passwordModule = GetModulPasswordInByte(Password);
            sb.Insert(0, passwordModule);
            sb.Insert(0, BEGINNING_SMS);
            sb.Append(END_SMS);
            SmsList.Add(sb.ToString());
        }

        /// <summary>
        /// Записывает в sms параметры, котоыре должны быть в единственном экземпляре
        /// </summary>
        /// <param name="SmsList">Лист, с требуемым количеством смс</param>
        /// <param name="Password">Пароль модуля</param>
        /// <param name="ModuleModeWorkText">Параметр режим работы модуля в hex</param>
        /// <param name="newPasswordParamText">Новый пароль в hex</param>
        private static void PushSpecialParameteesInSMS(List<string> SmsList, string Password, string ModuleModeWorkText, string newPasswordParamText, string bandsParamText)
        {
            //Если есть ModuleModeWorkText, но нет newPasswordParamText и нет bandsParamText
            if (!string.IsNullOrEmpty(ModuleModeWorkText) && string.IsNullOrEmpty(newPasswordParamText) && string.IsNullOrEmpty(bandsParamText))
            {
                PushInSMSOnlyModuleModeWork(SmsList, Password, ModuleModeWorkText);
                return;
            }

            //Если нет ModuleModeWorkText, но есть newPasswordParamText и нет bandsParamText
            if (string.IsNullOrEmpty(ModuleModeWorkText) && !string.IsNullOrEmpty(newPasswordParamText) && string.IsNullOrEmpty(bandsParamText))
            {
                PushInSMSOnlyNewPassword(SmsList, Password, newPasswordParamText);
                return;
            }
            //Если есть ModuleModeWorkText, есть newPasswordParamText и нет bandsParamText
            if (!string.IsNullOrEmpty(ModuleModeWorkText) && !string.IsNullOrEmpty(newPasswordParamText) && string.IsNullOrEmpty(bandsParamText))
            {
                PushInSMSModuleModeWorkAndNewPassword(SmsList, Password, ModuleModeWorkText, newPasswordParamText);
                return;
            }
            //Если есть ModuleModeWorkText, нет newPasswordParamText и есть bandsParamText
            if (!string.IsNullOrEmpty(ModuleModeWorkText) && string.IsNullOrEmpty(newPasswordParamText) && !string.IsNullOrEmpty(bandsParamText))
            {
                PushInSMSModuleModeWorkAndBands(SmsList, Password, ModuleModeWorkText, bandsParamText);
                return;
            }
            //Есть newPasswordParamText и bandsParamText, ModuleModeWorkText может отсутствовать
            if (!string.IsNullOrEmpty(newPasswordParamText) && !string.IsNullOrEmpty(bandsParamText))
            {
                // Band text with neither mode text nor new password matches none of these branches and
                // adds nothing to SmsList.
                PushInSMSModuleModeWorkAndBandsAndNewPassword(SmsList, Password, ModuleModeWorkText, newPasswordParamText, bandsParamText);
            }
        }

        #region Вариант с обработкой каждого набора параметров в отдельности
        private static void PushInSMSOnlyModuleModeWork(List<string> SmsList, string Password, string lastSendParam)
        {
            for (int i = 0; i < SmsList.Count; i++)
            {
                // Scans from the first message for one of at most 134 characters; it gets the mode
                // text before a new "03".
                if (SmsList[i].Length <= 134)
                {
                    SmsList[i] = SmsList[i].Remove(SmsList[i].Length - 2);
                    SmsList[i] = SmsList[i] + lastSendParam;
                    SmsList[i] = SmsList[i] + END_SMS;
                    // The extended message is swapped with the last one, so the held-back text
                    // ends up in the final message; for [A, B, C] with A extended the result is
                    // [C, B, A + mode].
                    string temp = SmsList[SmsList.Count - 1];
                    SmsList[SmsList.Count - 1] = SmsList[i];
                    SmsList[i] = temp;
                    break;
                }
                else
                {
                    // Only when no message fits is a standalone one appended, holding the header,
                    // the text and "03".
                    if (i == SmsList.Count - 1)
                    {
                        StringBuilder sb = new StringBuilder();
                        CreateSmsBegining(ref sb, Password);
                        sb.Append(lastSendParam);
                        sb.Append(END_SMS);
                        SmsList.Add(sb.ToString());
                        break;
                    }
                }
            }
        }

        private static void PushInSMSOnlyNewPassword(List<string> SmsList, string Password, string newPasswordParamText)
        {
            for (int i = 0; i < SmsList.Count; i++)
            {
                // The limit is 120 characters; the fitting message gets the new-password text and
                // is swapped to the end.
                if (SmsList[i].Length <= 120)
                {
                    SmsList[i] = SmsList[i].Remove(SmsList[i].Length - 2);
                    SmsList[i] = SmsList[i] + newPasswordParamText;
                    SmsList[i] = SmsList[i] + END_SMS;
                    string temp = SmsList[SmsList.Count - 1];
                    SmsList[SmsList.Count - 1] = SmsList[i];
                    SmsList[i] = temp;
                    break;
                }
                else
                {
                    // No message fits, so the new password goes into a standalone message at the
                    // end.
                    if (i == SmsList.Count - 1)
                    {
                        StringBuilder sb = new StringBuilder();
                        CreateSmsBegining(ref sb, Password);
                        sb.Append(newPasswordParamText);
                        sb.Append(END_SMS);
                        SmsList.Add(sb.ToString());
                        break;
                    }
                }
            }
        }

        private static void PushInSMSModuleModeWorkAndNewPassword(List<string> SmsList, string Password, string lastSendParam, string newPasswordParamText)
        {
            for (int i = 0; i < SmsList.Count; i++)
            {
                // The limit is 106 characters; the new password comes first, then the mode text.
                if (SmsList[i].Length <= 106)
                {
                    SmsList[i] = SmsList[i].Remove(SmsList[i].Length - 2);
                    SmsList[i] = SmsList[i] + newPasswordParamText;
                    SmsList[i] = SmsList[i] + lastSendParam;
                    SmsList[i] = SmsList[i] + END_SMS;
                    string temp = SmsList[SmsList.Count - 1];
                    SmsList[SmsList.Count - 1] = SmsList[i];
                    SmsList[i] = temp;
                    break;
                }
                else
                {
                    // No message fits, so both texts go into one standalone message appended at
                    // the end.
                    if (i == SmsList.Count - 1)
                    {
                        StringBuilder sb = new StringBuilder();
                        CreateSmsBegining(ref sb, Password);
                        sb.Append(newPasswordParamText);
                        sb.Append(lastSendParam);
                        sb.Append(END_SMS);
                        SmsList.Add(sb.ToString());
                        break;
                    }
                }
            }
        }

        private static void PushInSMSModuleModeWorkAndBands(List<string> SmsList, string Password, string lastSendParam, string bandsParamText)
        {
            for (int i = 0; i < SmsList.Count; i++)
            {
                // The limit is 126 characters; the bands come first, directly followed by the mode
                // text.
                if (SmsList[i].Length <= 126)
                {
                    SmsList[i] = SmsList[i].Remove(SmsList[i].Length - 2);
                    SmsList[i] = SmsList[i] + bandsParamText;
                    SmsList[i] = SmsList[i] + lastSendParam;
                    SmsList[i] = SmsList[i] + END_SMS;
                    string temp = SmsList[SmsList.Count - 1];
                    SmsList[SmsList.Count - 1] = SmsList[i];
                    SmsList[i] = temp;
                    break;
                }
                else
                {
                    // No message fits, so bands and mode go together into a standalone message
                    // appended at the end.
                    if (i == SmsList.Count - 1)
                    {
                        StringBuilder sb = new StringBuilder();
                        CreateSmsBegining(ref sb, Password);
                        sb.Append(bandsParamText);
                        sb.Append(lastSendParam);
                        sb.Append(END_SMS);
                        SmsList.Add(sb.ToString());
                        break;
                    }
                }
            }
        }

        private static void PushInSMSModuleModeWorkAndBandsAndNewPassword(List<string> SmsList, string Password, string lastSendParam, string newPasswordText, string bandsParamText)
        {
            for (int i = 0; i < SmsList.Count; i++)
            {
                // The limit is 106 characters; the order is new password, bands, mode. The mode
                // text may be empty here, in which case only the first two are added.
                if (SmsList[i].Length <= 106)
                {
                    SmsList[i] = SmsList[i].Remove(SmsList[i].Length - 2);
                    SmsList[i] = SmsList[i] + newPasswordText;
                    SmsList[i] = SmsList[i] + bandsParamText;
                    SmsList[i] = SmsList[i] + lastSendParam;
                    SmsList[i] = SmsList[i] + END_SMS;
                    string temp = SmsList[SmsList.Count - 1];
                    SmsList[SmsList.Count - 1] = SmsList[i];
                    SmsList[i] = temp;
                    break;
                }
                else
                {
                    // No message fits, so all three texts go, in the same order, into a standalone
                    // message appended at the end.
                    if (i == SmsList.Count - 1)
                    {
                        StringBuilder sb = new StringBuilder();
                        CreateSmsBegining(ref sb, Password);
                        sb.Append(newPasswordText);
                        sb.Append(bandsParamText);
                        sb.Append(lastSendParam);
                        sb.Append(END_SMS);
                        SmsList.Add(sb.ToString());
                        break;
                    }
                }
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
