using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using CommunicationModule.ViewModel.UserMode;
using ModulLib;
using ResourcesLib.Properties;

namespace GSM2Lib.Util
{
    /// <summary>
    /// Тексты для модуля GSM II, как GSM4Lib.Util.TextCreator (012) и SmsCreator программы: каждый байт -
    /// две заглавные hex-цифры; сообщение - "01", пароль, "02", параметры (заголовок, значения, "17"), "03".
    /// Режим работы модуля - параметр 0x22: он уходит последним, новый пароль (0x2A) - перед ним.
    /// </summary>
    public class TextCreator
    {
        private const string BEGINNING_SMS = "01";
        private const string END_PASSWORD = "02";
        private const string END_PARAMETER = "17";
        private const string END_STRING = "00";
        private const string BOOL_FALSE = "FF";
        private const string END_SMS = "03";

        protected const byte CONNECTION_CHANNEL_HEADER = 0x22;
        protected const byte NEW_PASSWORD_HEADER = 0x2A;

        private const string COMMAND_HEADER = "2F";
        private const string COMMAND_HEADER_READ_SETTING = "05";
        private const string COMMAND_HEADER_REQUEST_STATUS = "01";
        private const string COMMAND_HEADER_REQUEST_STATUS_MODULE = "0B";
        private const string COMMAND_HEADER_IMEI = "09";
        private const string COMMAND_HEADER_IP = "0A";
        private const string COMMAND_HEADER_ICCID = "06";
        private const string COMMAND_EMPTY_VALUE = "FFFF";

        private const byte STH = 0x01;
        private const byte ETH = 0x02;
        private const byte ETX = 0x03;
        private const byte EOP = 0x17;

        /// <summary>
        /// Длина сообщения в символах: 280 (140 байт) для прямого канала, TCP и PDU модема, 140 для текста SMS.
        /// </summary>
        protected const int MAX_LENGTH = 280;
        protected const int MAX_LENGTH_TEXT = 140;

        #region Запросы

        public static string GainTextForReadSettingAll(string password)
        {
            return CreateCommand(password, COMMAND_HEADER_READ_SETTING);
        }

        public static string GainTextForRequestStatus(string password)
        {
            return CreateCommand(password, COMMAND_HEADER_REQUEST_STATUS);
        }

        public static string GainTextForRequestStatusModule(string password)
        {
            return CreateCommand(password, COMMAND_HEADER_REQUEST_STATUS_MODULE);
        }

        public static string GainTextForImei(string password)
        {
            return CreateCommand(password, COMMAND_HEADER_IMEI);
        }

        public static string GainTextForIp(string password)
        {
            return CreateCommand(password, COMMAND_HEADER_IP);
        }

        public static string GainTextForICCID(string password)
        {
            return CreateCommand(password, COMMAND_HEADER_ICCID);
        }

        /// <summary>
        /// Запрос - один псевдопараметр: "2F", байт команды, аргумент (обычно "FFFF"), "17".
        /// </summary>
        protected static string CreateCommand(string password, string command, string argument = COMMAND_EMPTY_VALUE)
        {
            return BEGINNING_SMS + GetModulPasswordInByte(password) + END_PASSWORD + COMMAND_HEADER + command + argument + END_PARAMETER + END_SMS;
        }

        #endregion

        #region Настройки

        /// <summary>
        /// Для прямого канала и TCP: сообщения по 280 символов.
        /// </summary>
        public static List<string> CreateTextForDirect(string password, GSM2 MainClass, GSM2FrameVM gsFrame = null)
        {
            return CreateMessages(GetParametersToSend(MainClass, GetFrameHeaders(gsFrame)), password, MAX_LENGTH).Select(x => x.body).ToList();
        }

        /// <summary>
        /// Для SMS-модема и SIM: сообщения по 280 символов с номерами от 1 и перечнем параметров каждого.
        /// </summary>
        public static Dictionary<int, (string, string)> CreateSmsForPDU(string password, GSM2 MainClass, GSM2FrameVM gsFrame = null)
        {
            return CreateNumberedMessages(GetParametersToSend(MainClass, GetFrameHeaders(gsFrame)), password);
        }

        /// <summary>
        /// Для канала "только текст": сообщения по 140 символов.
        /// </summary>
        public static List<string> CreateTextForSms(string password, GSM2 MainClass, GSM2FrameVM gsFrame = null)
        {
            return CreateMessages(GetParametersToSend(MainClass, GetFrameHeaders(gsFrame)), password, MAX_LENGTH_TEXT).Select(x => x.body).ToList();
        }

        /// <summary>
        /// Без окна пользовательского режима (экспертный режим, frameHeaders = null) уходят параметры с Send
        /// по порядку модели, иначе - параметры заголовков окна по их порядку (заголовков, которых нет в
        /// модели, нет).
        /// </summary>
        protected static List<Parametr> GetParametersToSend(GSM2 MainClass, List<byte> frameHeaders)
        {
            if (frameHeaders == null)
            {
                return MainClass.model.Parameters.Where(x => x.Send).ToList();
            }
            return frameHeaders.Select(h => MainClass.model.Parameters.FirstOrDefault(x => x.Header == h)).Where(x => x != null).ToList();
        }

        /// <summary>
        /// Сообщения по 280 символов с номерами от 1 и перечнем параметров каждого (SMS-модем и SIM).
        /// </summary>
        protected static Dictionary<int, (string, string)> CreateNumberedMessages(List<Parametr> parametersToSend, string password)
        {
            Dictionary<int, (string, string)> SmsList = new Dictionary<int, (string, string)>();
            foreach (var sms in CreateMessages(parametersToSend, password, MAX_LENGTH))
            {
                SmsList.Add(SmsList.Count + 1, sms);
            }
            return SmsList;
        }

        /// <summary>
        /// Группы пользовательского режима: GPRS (0x23, 0x24, 0x25, 0x40), новый пароль (0x2A), NTP (0x2B),
        /// канал связи (0x22 и видимые поля сервера 0x26, 0x27, 0x28); без окна - null.
        /// </summary>
        private static List<byte> GetFrameHeaders(GSM2FrameVM gsFrame)
        {
            if (gsFrame == null)
            {
                return null;
            }
            List<byte> headers = new List<byte>();
            if (gsFrame.GprsSettingSend)
            {
                headers.AddRange(new byte[] { 0x23, 0x24, 0x25, 0x40 });
            }
            if (gsFrame.NewPasswordSend)
            {
                headers.Add(NEW_PASSWORD_HEADER);
            }
            if (gsFrame.NtpSettingSend)
            {
                headers.Add(0x2B);
            }
            if (gsFrame.ConnectionChannelSend)
            {
                headers.Add(CONNECTION_CHANNEL_HEADER);
                if (gsFrame.VisibleField["IpOrDnsCommServer"] == System.Windows.Visibility.Visible) headers.Add(0x26);
                if (gsFrame.VisibleField["TcpPortCommServer"] == System.Windows.Visibility.Visible) headers.Add(0x27);
                if (gsFrame.VisibleField["PeriodTimeControlConnectionServer"] == System.Windows.Visibility.Visible) headers.Add(0x28);
            }
            return headers;
        }

        /// <summary>
        /// Обычные параметры заполняют сообщения по порядку; не вместившийся начинает новое. Новый пароль
        /// и режим работы (LastSend 0x22) дописываются в последнее сообщение, если влезают, иначе идут
        /// отдельным. Прочие LastSend-параметры не уходят. Без параметров - одно сообщение "01..02" "03".
        /// </summary>
        protected static List<(string body, string labels)> CreateMessages(List<Parametr> parametersToSend, string password, int maxLength)
        {
            string header = BEGINNING_SMS + GetModulPasswordInByte(password) + END_PASSWORD;
            List<(string body, string labels)> SmsList = new List<(string body, string labels)>();
            StringBuilder body = new StringBuilder();
            StringBuilder labels = new StringBuilder();
            string newPassword = string.Empty, newPasswordLabel = string.Empty;
            string modeWork = string.Empty, modeWorkLabel = string.Empty;

            foreach (Parametr parameter in parametersToSend)
            {
                string text = parameter.Header.ToString("X2") + string.Concat(parameter.GsmValues.Select(x => x.GetSmsText())) + END_PARAMETER;
                parameter.Title.TryGetValue(CultureInfo.CurrentCulture.Name, out string title);
                if (parameter.Header == NEW_PASSWORD_HEADER)
                {
                    newPassword = text;
                    newPasswordLabel = title + ", ";
                }
                else if (parameter.LastSend)
                {
                    if (parameter.Header == CONNECTION_CHANNEL_HEADER)
                    {
                        modeWork = text;
                        modeWorkLabel = title + ", ";
                    }
                }
                else
                {
                    if (body.Length > 0 && header.Length + body.Length + text.Length + END_SMS.Length > maxLength)
                    {
                        SmsList.Add((header + body + END_SMS, labels.ToString()));
                        body.Clear();
                        labels.Clear();
                    }
                    body.Append(text);
                    labels.Append(title + ", ");
                }
            }

            string last = newPassword + modeWork;
            if (body.Length > 0 && header.Length + body.Length + last.Length + END_SMS.Length > maxLength)
            {
                SmsList.Add((header + body + END_SMS, labels.ToString()));
                body.Clear();
                labels.Clear();
            }
            body.Append(last);
            labels.Append(newPasswordLabel + modeWorkLabel);
            SmsList.Add((header + body + END_SMS, labels.ToString()));
            return SmsList;
        }

        /// <summary>
        /// Пароль модуля в hex: короче 8 символов - с "00" и добивкой "FF" до 16 цифр, иначе как есть.
        /// </summary>
        public static string GetModulPasswordInByte(string Password)
        {
            string passwordModule = string.Empty;
            foreach (char item in Password)
            {
                passwordModule += Convert.ToByte(item).ToString("X2");
            }
            if (Password.Length < 8)
            {
                passwordModule += END_STRING;
                while (passwordModule.Length < 16)
                {
                    passwordModule += BOOL_FALSE;
                }
            }
            return passwordModule;
        }

        #endregion

        #region Разбор ответа с настройками

        /// <summary>
        /// Разносит значения из ответа модуля с настройками по параметрам модели (по заголовку); запись
        /// неизвестного заголовка пропускается до её "17".
        /// </summary>
        public static void SetTextFromSms(GSM2 MainClass, string message)
        {
            ObservableCollection<Parametr> parameters = MainClass.model.Parameters;
            List<byte> mass = HexStringToBytes(message);
            if (mass[0] != STH || mass.IndexOf(ETH) < 2)
            {
                throw new Exception(Resources.Lang_ErrorAnswerFormat);
            }
            mass.RemoveRange(0, mass.IndexOf(ETH) + 1);
            int indexEnd = mass.LastIndexOf(ETX);
            mass.RemoveRange(indexEnd, mass.Count - indexEnd);
            while (mass.Count > 0)
            {
                Parametr parameter = parameters.FirstOrDefault(p => p.Header == mass[0]);
                if (parameter != null)
                {
                    mass.RemoveAt(0);
                    parameter.SetValue(ref mass);
                }
                else
                {
                    int index = mass.IndexOf(EOP);
                    if (index < 0)
                    {
                        throw new Exception(Resources.Lang_ErrorAnswerFormat);
                    }
                    mass.RemoveRange(0, index + 1);
                }
            }
        }

        /// <summary>
        /// Hex-текст в байты. Ответ из нескольких сообщений (каждое кончается "1703") склеивается в одно:
        /// у следующих снимается "01", пароль и "02". Текст с первого 'M' отбрасывается.
        /// </summary>
        private static List<byte> HexStringToBytes(string hex)
        {
            int indexTermination = hex.IndexOf('\0');
            if (indexTermination > 0)
            {
                hex = hex.Substring(0, indexTermination + 1);
            }
            string[] splitedStrings = hex.Split(new string[] { "170300", "1703" }, StringSplitOptions.RemoveEmptyEntries);
            if (splitedStrings.Length >= 2)
            {
                splitedStrings[0] += END_PARAMETER;
                for (int i = 1; i < splitedStrings.Length; i++)
                {
                    splitedStrings[i] = splitedStrings[i].Remove(0, splitedStrings[i].IndexOf(END_PASSWORD) + END_PASSWORD.Length) + END_PARAMETER;
                }
                splitedStrings[splitedStrings.Length - 1] += END_SMS;
                hex = string.Concat(splitedStrings);
            }
            int index = hex.IndexOf('M');
            if (index != -1)
            {
                hex = hex.Remove(index);
            }
            List<byte> mass = new List<byte>(hex.Length / 2);
            for (int i = 0; i < hex.Length / 2; i++)
            {
                mass.Add(Convert.ToByte(hex.Substring(i * 2, 2), 16));
            }
            return mass;
        }

        #endregion
    }
}
