/*
 * Builds the hex text of configuration and command SMS messages. Every message starts with 01, the
 * password field and 02, carries parameters that each end with 17, and closes with 03. The public
 * GainTextFor methods each produce one command message through CreateSmsBegining. For parameter
 * lists, CreateTextForSmsAsisit sorts the parameters and packs the ordinary ones into as many
 * messages as the length limit needs. It then places the mode-work, band and new-password
 * parameters into a message that ends up last in the list. CreateTextForDirect instead writes
 * everything into one message. Small helpers turn strings, bytes, bools and 16-bit numbers into
 * hex digits.
 */
using ModulLib;
using PhoneNumbers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace JaltaRen.utils.SmsSupporter
{
    public class SmsCreator
    {
        #region defines
        private const string MODULE_TYPE_GSM_1 = "GSM I";
        private const string MODULE_TYPE_GSM_2 = "GSM II";
        private const string MODULE_TYPE_GSM_4 = "GSM IV";
        private const string MODULE_TYPE_NB_IOT = "Nb_IoT";
        private const string MODULE_TYPE_NB_IOT_2G = "Nb_IoT_2G";
        private const string MODULE_TYPE_NB_IOT_2G_8611 = "Nb_IoT_2G_8611";

        /// <summary>
        /// Message framing markers, all written as two hex digits: 01 opens a message, 02 closes
        /// the password field, 17 closes each parameter, 00 ends a string value and 03 ends the
        /// message.
        /// </summary>
        private const string BEGINNING_SMS = "01";
        private const string END_PASSWORD = "02";
        private const string END_PARAMETER = "17";
        private const string END_STRING = "00";
        private const string BOOL_TRUE = "01";
        /// <summary>
        /// Besides meaning false in a bool value, FF is the filler that pads a short password field
        /// to 16 hex digits.
        /// </summary>
        private const string BOOL_FALSE = "FF";
        private const string END_SMS = "03";
        private const string GPRS_APN_HEADER = "23";
        private const string GPRS_USERNAME_HEADER = "24";
        private const string GPRS_PASSWORD_HEADER = "25";
        private const string TIME_REINITIALIZE_CONNECT_HEADER = "28";
        private const string IP_OR_DNS_HEADER = "26";
        private const string TCP_PORT_HEADER = "27";
        private const string CONNECTION_CHANNEL_HEADER = "22";
        private const string NTP_HEADER = "2B";
        private const string NEW_PASSWORD_HEADER = "2A";
        private const string NB_IoT_NETWORK_HEADER = "45";
        private const string NB_IoT_MODUL_WORK_SETTING_HEADER = "44";

        /// <summary>
        /// A command travels as a 2F parameter whose value is a one-byte command code followed by
        /// four hex digits of argument.
        /// </summary>
        private const string COMMAND_HEADER = "2F";
        private const string COMMAND_HEADER_READ_SETTING = "05";
        private const string COMMAND_HEADER_OPEN_LOG = "07";
        private const string COMMAND_HEADER_CLOSE_LOG = "08";
        private const string COMMAND_HEADER_REQUEST_STATUS = "01";
        private const string COMMAND_HEADER_REQUEST_STATUS_MODULE = "0B";
        private const string COMMAND_HEADER_IMEI = "09";
        private const string COMMAND_HEADER_IP = "0A";
        private const string COMMAND_HEADER_ICCID = "06";
        /// <summary>
        /// Argument sent by commands that take no value.
        /// </summary>
        private const string COMMAND_EMPTY_VALUE = "FFFF";

        /// <summary>
        /// Byte forms of the 01, 02, 03 and 17 markers above.
        /// </summary>
        private const byte STH = 0x01;
        private const byte ETH = 0x02;
        private const byte ETX = 0x03;
        private const byte EOP = 0x17;
        #endregion defines

        #region public functions

        /// <summary>
        /// Sends the open-log command with the fixed argument 0E10 in place of the FFFF
        /// placeholder; every other command in this region sends FFFF.
        /// </summary>
        public string GainTextForReadLogOpen(string password)
        {
            StringBuilder sb = new StringBuilder();
            CreateSmsBegining(ref sb, password);
            sb.Append(COMMAND_HEADER);
            sb.Append(COMMAND_HEADER_OPEN_LOG);
            sb.Append("0E10");
            sb.Append(END_PARAMETER);
            sb.Append(END_SMS);

            return sb.ToString();
        }

        /// <summary>
        /// Same framing as the open-log command, but with code 08 and the empty argument.
        /// </summary>
        public string GainTextForReadLogClose(string password)
        {
            StringBuilder sb = new StringBuilder();
            CreateSmsBegining(ref sb, password);
            sb.Append(COMMAND_HEADER);
            sb.Append(COMMAND_HEADER_CLOSE_LOG);
            sb.Append(COMMAND_EMPTY_VALUE);
            sb.Append(END_PARAMETER);
            sb.Append(END_SMS);
            return sb.ToString();
        }

        /// <summary>
        /// Read-settings command, code 05, empty argument.
        /// </summary>
        public string GainTextForReadSetting(string password)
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
        /// Example with password "1234": 01, then 3132333400FFFFFF, then 02, then 2F01FFFF17 and
        /// 03, giving 013132333400FFFFFF022F01FFFF1703. The other no-argument commands differ only
        /// in the code after 2F.
        /// </summary>
        public string GainTextForRequestStatus(string password)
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

        public string GainTextForRequestStatusModule(string password)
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

        public string GainTextForImei(string password)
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

        public string GainTextForIp(string password)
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

        public string GainTextForICCID(string password)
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
        #endregion public functions

        #region private function

        /// <summary>
        /// Turns a hex message text back into bytes. It cuts at the first NUL, then merges several
        /// concatenated messages into one by dropping the header of each later message. It then
        /// cuts at the first 'M' and parses what is left two digits at a time.
        /// </summary>
        private List<byte> HexStringToBytes(string hex)
        {
            // cutting end
            int eop = hex.IndexOf('\0');
            // The cut keeps characters up to and including the first NUL, and is skipped when the
            // NUL is the very first character or absent.
            if (eop > 0)
            {

                hex = hex.Substring(0, eop+1);
            }

            // 23 - EOP  
            string[] splitMess = hex.Split(new string[] { "170300", "1703" }, StringSplitOptions.RemoveEmptyEntries);
            // For example 01AA0223011703 followed by 01AA0224021703 splits into 01AA022301 and
            // 01AA022402. The second loses its 01AA02 prefix, and joining with one closing 1703
            // gives 01AA02230124021703.
            if (splitMess.Length >= 2)
            {
                for (int i = 1; i < splitMess.Length; i++)
                {
                    // Removes everything through the piece's first 02, which is its header when
                    // the password digits hold no 02. With no 02 present IndexOf gives -1 and only
                    // the first character is removed.
                    splitMess[i] = splitMess[i].Remove(0, splitMess[i].IndexOf("02") + 2);
                }

                // The terminator consumed by the split is restored once, at the very end.
                splitMess[splitMess.Length - 1] += "1703";
                hex = string.Empty;
                foreach (var item in splitMess)
                {
                    hex += item;
                }
            }

            // cutting symbols 'M'
            int cutting = hex.IndexOf('M');

            // Everything from the first 'M' onward is discarded.
            if (cutting != -1)
            {
                hex = hex.Remove(cutting);
            }

            // An odd trailing digit is ignored by the integer halving; any non-hex pair makes
            // Convert.ToByte throw FormatException.
            List<byte> bytes = new List<byte>(hex.Length / 2);
            for (int i = 0; i < hex.Length / 2; i++)
            {
                bytes.Add(Convert.ToByte(hex.Substring(i * 2, 2), 16));
            }
            return bytes;
        }

        #region methods for creating parameter text

        /// <summary>
        /// String parameter layout: header, each character as two hex digits, 00, 17; APN "ab"
        /// gives 2361620017. The user, password and IP-or-DNS builders below follow the same layout
        /// with their own headers.
        /// </summary>
        private string CreateTextForGprsApn(string value)
        {
            string resultText = string.Empty;
            StringBuilder sb = new StringBuilder();

            sb.Append(GPRS_APN_HEADER);

            sb.Append(ParamValueFromStringToText(value));
            sb.Append(END_PARAMETER);

            return sb.ToString();
        }

        private string CreateTextForGprsUser(string value)
        {
            string resultText = string.Empty;
            StringBuilder sb = new StringBuilder();

            sb.Append(GPRS_USERNAME_HEADER);

            sb.Append(ParamValueFromStringToText(value));
            sb.Append(END_PARAMETER);

            return sb.ToString();
        }

        private string CreateTextForGprsPassword(string value)
        {
            string resultText = string.Empty;
            StringBuilder sb = new StringBuilder();

            sb.Append(GPRS_PASSWORD_HEADER);

            sb.Append(ParamValueFromStringToText(value));
            sb.Append(END_PARAMETER);

            return sb.ToString();
        }

        /// <summary>
        /// Two-byte value as four hex digits: 600 gives 28025817.
        /// </summary>
        private string CreateTextForTimeReinitializeConnect(int value)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(TIME_REINITIALIZE_CONNECT_HEADER);
            sb.Append(ParamValueFromUInt16ToText(value));
            sb.Append(END_PARAMETER);

            return sb.ToString();
        }

        private string CreateTextForIpOrDns(string value)
        {
            string resultText = string.Empty;
            StringBuilder sb = new StringBuilder();

            sb.Append(IP_OR_DNS_HEADER);

            sb.Append(ParamValueFromStringToText(value));
            sb.Append(END_PARAMETER);

            return sb.ToString();
        }

        /// <summary>
        /// Port 502 gives 2701F617; values above 65535 or below zero make the conversion throw.
        /// </summary>
        private string CreateTextForTcpPort(int value)
        {
            string resultText = string.Empty;
            StringBuilder sb = new StringBuilder();

            sb.Append(TCP_PORT_HEADER);

            sb.Append(ParamValueFromUInt16ToText(value));
            sb.Append(END_PARAMETER);

            return sb.ToString();
        }

        /// <summary>
        /// One-byte form: channel 5 gives 220517.
        /// </summary>
        private string CreateTextForConnectionChannel(byte valueChannel)
        {
            string resultText = string.Empty;
            StringBuilder sb = new StringBuilder();

            sb.Append(CONNECTION_CHANNEL_HEADER);

            sb.Append(ParamValueFromUInt8ToText(valueChannel));
            sb.Append(END_PARAMETER);

            return sb.ToString();
        }

        /// <summary>
        /// Frequency comes before channel, and format X adds no leading zero, so frequency 1 and
        /// channel 5 give 221517, while a channel of 26 is written as 1A.
        /// </summary>
        private string CreateTextForConnectionChannel(byte valueChannel, byte valueFrequ)
        {
            string resultText = string.Empty;
            StringBuilder sb = new StringBuilder();

            sb.Append(CONNECTION_CHANNEL_HEADER);
            sb.Append(Convert.ToByte(valueFrequ).ToString("X"));
            sb.Append(Convert.ToByte(valueChannel).ToString("X"));
            sb.Append(END_PARAMETER);

            return sb.ToString();
        }


        /// <summary>
        /// Same layout as a string parameter: "pw" gives 2A70770017.
        /// </summary>
        private string CreateTextForNewPassword(string password)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(NEW_PASSWORD_HEADER);
            foreach (char ch in password)
            {
                sb.Append(Convert.ToByte(ch).ToString("X2"));
            }
            sb.Append(END_STRING);
            sb.Append(END_PARAMETER);

            return sb.ToString();
        }

        /// <summary>
        /// Value order is enabled flag, refresh period, time zone, address. Enabled, 60, -3 and "a"
        /// give 2B01003CFD610017. The time zone must fit a signed byte.
        /// </summary>
        private string CreateTextForNtp(bool enabled, int refresh, int timeZone, string addres)
        {
            string resultText = string.Empty;
            StringBuilder sb = new StringBuilder();

            sb.Append(NTP_HEADER);
            sb.Append(ParamValueFromUInt8ToText((bool)enabled));
            sb.Append(ParamValueFromUInt16ToText(refresh));
            sb.Append(ParamValueFromSignedIntToText(timeZone));
            sb.Append(ParamValueFromStringToText(addres));
            sb.Append(END_PARAMETER);

            return sb.ToString();
        }

        /// <summary>
        /// Packs choice into the low bits and frequency range from bit 2 up, then adds priority as
        /// a second byte. Choice 1, range 2, priority 3 give 1 | 8 = 9, so 45090317.
        /// </summary>
        private string CreateTextForNbIotNetWork(byte selectedChoiceNet, byte selectedFrequencyRange, byte selectedNetPriority)
        {
            int byteValue = 0;

            byteValue |= (byte)(selectedChoiceNet);

            // A choice above 3 shares bits with the range, and a combined value above 255 makes
            // ParamValueFromUInt8ToText throw.
            byteValue |= selectedFrequencyRange << 2;

            StringBuilder sb = new StringBuilder();

            sb.Append(NB_IoT_NETWORK_HEADER);

            sb.Append(ParamValueFromUInt8ToText(byteValue));

            sb.Append(ParamValueFromUInt8ToText(selectedNetPriority));

            sb.Append(END_PARAMETER);

            return sb.ToString();
        }

        /// <summary>
        /// Each flag sets one bit, from the first argument in bit 0 to the last in bit 7. With only
        /// the second and fifth flags set the value is 0x12, so the text is 441217.
        /// </summary>
        private string CreateTextForNbIoTModulWorkSetting(bool checkedClientDalnovo, bool checkedClientMqtt, bool checkedClientUpdateVpo, bool checkedServerMode, bool checkedUdpMode, bool checkedClientHttpUpdateVpo, bool checkedClientClearMode, bool checkedNiddMode)
        {
            int byteValue = 0;
            if (checkedClientDalnovo)
            {
                byteValue |= 0x01;
            }

            if (checkedClientMqtt)
            {
                byteValue |= 0x02;
            }

            if (checkedClientUpdateVpo)
            {
                byteValue |= 0x04;
            }

            if (checkedServerMode)
            {
                byteValue |= 0x08;
            }

            if (checkedUdpMode)
            {
                byteValue |= 0x10;
            }

            if (checkedClientHttpUpdateVpo)
            {
                byteValue |= 0x20;
            }

            if (checkedClientClearMode)
            {
                byteValue |= 0x40;
            }

            if (checkedNiddMode)
            {
                byteValue |= 0x80;
            }

            StringBuilder sb = new StringBuilder();

            sb.Append(NB_IoT_MODUL_WORK_SETTING_HEADER);

            sb.Append(ParamValueFromUInt8ToText(byteValue));

            sb.Append(END_PARAMETER);

            return sb.ToString();
        }

        #endregion methods for creating parameter text

        /// <summary>
        /// Runs three stages in order: encode and sort the parameters, pack the ordinary ones into
        /// messages appended to SmsList, then place the special ones. Entries already in SmsList
        /// stay in front and are also candidates for holding the special parameters.
        /// </summary>
        private void CreateTextForSmsAsisit(List<Parametr> parametersToSend, ref List<string> SmsList, string Password)
        {
            List<string> paramSmsText = new List<string>();

            string lastSendParam = string.Empty;
            string newPasswordParamText = string.Empty;
            string bandParamText = string.Empty;

            CreateParamToStringForSms(parametersToSend, paramSmsText, ref lastSendParam, ref newPasswordParamText, ref bandParamText);

            CreateSMSWithoutSpecialParameter(SmsList, Password, paramSmsText);

            PushSpecialParameteesInSMS(SmsList, Password, lastSendParam, newPasswordParamText, bandParamText);
        }

        /// <summary>
        /// Chooses the placement method by which of the three special texts are non-empty.
        /// </summary>
        private void PushSpecialParameteesInSMS(List<string> SmsList, string Password, string ModuleModeWorkText, string newPasswordParamText, string bandsParamText)
        {
            // Only these five combinations are handled; bands alone add nothing to the list.
            if (!string.IsNullOrEmpty(ModuleModeWorkText) && string.IsNullOrEmpty(newPasswordParamText) && string.IsNullOrEmpty(bandsParamText))
            {
                PushInSMSOnlyModuleModeWork(SmsList, Password, ModuleModeWorkText);
            }

            else if (string.IsNullOrEmpty(ModuleModeWorkText) && !string.IsNullOrEmpty(newPasswordParamText) && string.IsNullOrEmpty(bandsParamText))
            {
                PushInSMSOnlyNewPassword(SmsList, Password, newPasswordParamText);
            }

            else if (!string.IsNullOrEmpty(ModuleModeWorkText) && !string.IsNullOrEmpty(newPasswordParamText) && string.IsNullOrEmpty(bandsParamText))
            {
                PushInSMSModuleModeWorkAndNewPassword(SmsList, Password, ModuleModeWorkText, newPasswordParamText);
            }

            else if (!string.IsNullOrEmpty(ModuleModeWorkText) && string.IsNullOrEmpty(newPasswordParamText) && !string.IsNullOrEmpty(bandsParamText))
            {
                PushInSMSModuleModeWorkAndBands(SmsList, Password, ModuleModeWorkText, bandsParamText);
            }

            else if (!string.IsNullOrEmpty(newPasswordParamText) && !string.IsNullOrEmpty(bandsParamText))
            {
                // The mode-work text is not checked here, so a new password plus bands without it
                // also land here, and the empty mode text adds nothing.
                PushInSMSModuleModeWorkAndBandsAndNewPassword(SmsList, Password, ModuleModeWorkText, newPasswordParamText, bandsParamText);
            }
        }

        /// <summary>
        /// Puts the new password, bands and mode-work texts, in that order, into the first message
        /// whose length plus the password text is at most 126. When no message qualifies it builds
        /// a new one; either way the chosen message ends up last in the list.
        /// </summary>
        private void PushInSMSModuleModeWorkAndBandsAndNewPassword(List<string> SmsList, string Password, string lastSendParam, string newPasswordText, string bandsParamText)
        {
            for (int i = 0; i < SmsList.Count; i++)
            {
                if (SmsList[i].Length + newPasswordText.Length <= 126)
                {
                    // Drops the trailing 03 so the added parameters go before a fresh terminator.
                    SmsList[i] = SmsList[i].Remove(SmsList[i].Length - 2);
                    SmsList[i] += newPasswordText;
                    SmsList[i] += bandsParamText;
                    SmsList[i] += lastSendParam;
                    SmsList[i] += END_SMS;
                    // Swapping with the last entry moves the completed message to the end of the
                    // list, so the special parameters are sent last. The former last message takes
                    // slot i; when i is already last nothing moves.
                    string tempToLestPosition = SmsList[SmsList.Count - 1];
                    SmsList[SmsList.Count - 1] = SmsList[i];
                    SmsList[i] = tempToLestPosition;
                    break;
                }
                else if (i == SmsList.Count - 1)
                {
                    // Reached only when the last message is also too long: a new message with its
                    // own header carries the special texts.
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

        /// <summary>
        /// Same placement for bands then mode-work, but the limit of 126 is checked against the
        /// message length alone, whatever the band text length.
        /// </summary>
        private void PushInSMSModuleModeWorkAndBands(List<string> SmsList, string Password, string lastSendParam, string bandsParamText)
        {
            for (int i = 0; i < SmsList.Count; i++)
            {
                if (SmsList[i].Length <= 126)
                {
                    SmsList[i] = SmsList[i].Remove(SmsList[i].Length - 2);
                    SmsList[i] += bandsParamText;
                    SmsList[i] += lastSendParam;
                    SmsList[i] += END_SMS;
                    string tempToLestPosition = SmsList[SmsList.Count - 1];
                    SmsList[SmsList.Count - 1] = SmsList[i];
                    SmsList[i] = tempToLestPosition;
                    break;
                }
                else if (i == SmsList.Count - 1)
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

        /// <summary>
        /// Same placement for new password then mode-work, with a fixed limit of 106 characters on
        /// the message before appending.
        /// </summary>
        private void PushInSMSModuleModeWorkAndNewPassword(List<string> SmsList, string Password, string lastSendParam, string newPasswordParamText)
        {
            for (int i = 0; i < SmsList.Count; i++)
            {
                if (SmsList[i].Length <= 106)
                {
                    SmsList[i] = SmsList[i].Remove(SmsList[i].Length - 2);
                    SmsList[i] += newPasswordParamText;
                    SmsList[i] += lastSendParam;
                    SmsList[i] += END_SMS;
                    string tempToLestPosition = SmsList[SmsList.Count - 1];
                    SmsList[SmsList.Count - 1] = SmsList[i];
                    SmsList[i] = tempToLestPosition;
                    break;
                }
                else if (i == SmsList.Count - 1)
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

        /// <summary>
        /// Same placement for the new password alone, limit 120 characters.
        /// </summary>
        private void PushInSMSOnlyNewPassword(List<string> SmsList, string Password, string newPasswordParamText)
        {
            for (int i = 0; i < SmsList.Count; i++)
            {
                if (SmsList[i].Length <= 120)
                {
                    SmsList[i] = SmsList[i].Remove(SmsList[i].Length - 2);
                    SmsList[i] += newPasswordParamText;
                    SmsList[i] += END_SMS;
                    string tempToLestPosition = SmsList[SmsList.Count - 1];
                    SmsList[SmsList.Count - 1] = SmsList[i];
                    SmsList[i] = tempToLestPosition;
                    break;
                }
                else if (i == SmsList.Count - 1)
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

        /// <summary>
        /// Same placement for the mode-work text alone, limit 134 characters.
        /// </summary>
        private void PushInSMSOnlyModuleModeWork(List<string> SmsList, string Password, string lastSendParam)
        {
            for (int i = 0; i < SmsList.Count; i++)
            {
                if (SmsList[i].Length <= 134)
                {
                    SmsList[i] = SmsList[i].Remove(SmsList[i].Length - 2);
                    SmsList[i] += lastSendParam;
                    SmsList[i] += END_SMS;
                    string tempToLestPosition = SmsList[SmsList.Count - 1];
                    SmsList[SmsList.Count - 1] = SmsList[i];
                    SmsList[i] = tempToLestPosition;
                    break;
                }
                else if (i == SmsList.Count - 1)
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

        /// <summary>
        /// Packs ordinary parameter texts, in order, into messages whose parameter part is at most
        /// 118 characters, each wrapped with header and 03. With a 16-digit password field that
        /// keeps a message within 2 + 16 + 2 + 118 + 2 = 140 characters. A single parameter longer
        /// than 118 still gets a message of its own, and an empty list yields one message holding
        /// only the header and 03.
        /// </summary>
        private void CreateSMSWithoutSpecialParameter(List<string> SmsList, string Password, List<string> paramSmsText)
        {
            StringBuilder stringBuilder = new StringBuilder();
            StringBuilder buffer = new StringBuilder();
            string resultModulPass = string.Empty;

            for (int i = 0; i < paramSmsText.Count; i++)
            {
                stringBuilder.Append(paramSmsText[i]);

                // buffer holds the text before the current parameter, so when adding that
                // parameter crosses 118 the earlier ones are flushed. With lengths 50, 50 and 30
                // the third makes 130, so 50 + 50 go out and 30 starts the next message.
                if (stringBuilder.Length > 118 && buffer.Length > 0)
                {
                    buffer.Insert(0, SmsCreator.END_PASSWORD);
                    resultModulPass = GetModulPasswordInByte(Password);
                    buffer.Insert(0, resultModulPass);
                    buffer.Insert(0, BEGINNING_SMS);
                    buffer.Append(END_SMS);
                    SmsList.Add(buffer.ToString());
                    stringBuilder = new StringBuilder();
                    // Step back so the parameter that overflowed is appended again to the now
                    // empty builder.
                    i--;
                }

                // After a flush this leaves buffer empty, so the retried parameter cannot flush an
                // empty message even if it alone exceeds 118.
                buffer.Clear();
                buffer.Append(stringBuilder.ToString());
            }
            // The remaining text becomes the final message; it is empty only when the list was
            // empty.
            stringBuilder.Insert(0, SmsCreator.END_PASSWORD);
            resultModulPass = GetModulPasswordInByte(Password);
            stringBuilder.Insert(0, resultModulPass);
            stringBuilder.Insert(0, SmsCreator.BEGINNING_SMS);
            stringBuilder.Append(SmsCreator.END_SMS);
            SmsList.Add(stringBuilder.ToString());
        }

        /// <summary>
        /// Encodes each parameter as its header, its values' SMS text and 17, then sorts the
        /// results. Ordinary parameters go to paramSmsText in input order, a LastSend 0x44 or 0x22
        /// to lastSendParam, a LastSend 0x45 to bandParamText and any 2A header to
        /// newPasswordParamText. A LastSend parameter with any other header is dropped.
        /// </summary>
        private void CreateParamToStringForSms(List<Parametr> parametersToSend, List<string> paramSmsText, ref string lastSendParam, ref string newPasswordParamText, ref string bandParamText)
        {
            bool valueIsnewPassword = false;

            foreach (var item in parametersToSend)
            {
                StringBuilder sb = new StringBuilder();

                // The header is compared as two hex digits with 2A.
                valueIsnewPassword = (item.Header.ToString("X2") == SmsCreator.NEW_PASSWORD_HEADER) ? true : false; 

                if (!item.LastSend && !valueIsnewPassword)
                {
                    sb.Append(item.Header.ToString("X2"));

                    foreach (var gsmItem in item.GsmValues)
                    {
                        sb.Append(gsmItem.GetSmsText());
                    }

                    sb.Append(SmsCreator.END_PARAMETER);
                    paramSmsText.Add(sb.ToString());
                }
                else
                {
                    // Assignment, not append: with several matching parameters only the last one
                    // is kept, and the same holds for bands and new password.
                    if (item.LastSend && (item.Header == 0x44 || item.Header == 0x22))
                    {
                        sb.Append(item.Header.ToString("X2"));

                        foreach (var gsmItem in item.GsmValues)
                        {
                            sb.Append(gsmItem.GetSmsText());
                        }

                        sb.Append(SmsCreator.END_PARAMETER);
                        lastSendParam = sb.ToString();
                    }
                    else if (item.LastSend && item.Header == 0x45)
                    {
                        sb.Append(item.Header.ToString("X2"));

                        foreach (var gsmItem in item.GsmValues)
                        {
                            sb.Append(gsmItem.GetSmsText());
                        }

                        sb.Append(SmsCreator.END_PARAMETER);
                        bandParamText = sb.ToString();
                    }
                    else if (valueIsnewPassword)
                    {
                        sb.Append(item.Header.ToString("X2"));

                        foreach (var gsmItem in item.GsmValues)
                        {
                            sb.Append(gsmItem.GetSmsText());
                        }

                        sb.Append(SmsCreator.END_PARAMETER);
                        newPasswordParamText = sb.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Writes all parameters into one message with no length limit. Ordinary ones come in
        /// order, then the LastSend 0x45 text, then the LastSend 0x44 or 0x22 text with its 03.
        /// LastSend parameters with other headers are dropped.
        /// </summary>
        private void CreateTextForDirect(List<Parametr> parametersToSend, ref List<string> SmsList, string Password)
        {
            StringBuilder stringBuilder = new StringBuilder();
            StringBuilder lastModuleModeWorkParam = new StringBuilder();
            StringBuilder lastSendPassByte = new StringBuilder();

            CreateSmsBegining(ref stringBuilder, Password);

            foreach (var item in parametersToSend)
            {

                // Unlike the split path, a new-password 2A parameter that is not LastSend stays
                // among the ordinary parameters.
                if (!item.LastSend)
                {
                    stringBuilder.Append(item.Header.ToString("X2"));

                    foreach (var gsmItem in item.GsmValues)
                    {
                        stringBuilder.Append(gsmItem.GetSmsText());
                    }

                    stringBuilder.Append(SmsCreator.END_PARAMETER);
                }
                else
                {
                    // Appends, so several matching parameters are all kept, unlike the overwrite
                    // in CreateParamToStringForSms.
                    if (item.LastSend && (item.Header == 0x44 || item.Header == 0x22))
                    {
                        lastModuleModeWorkParam.Append(item.Header.ToString("X2"));

                        foreach (var gsmItem in item.GsmValues)
                        {
                            lastModuleModeWorkParam.Append(gsmItem.GetSmsText());
                        }

                        lastModuleModeWorkParam.Append(SmsCreator.END_PARAMETER);
                        lastModuleModeWorkParam.Append(SmsCreator.END_SMS);
                    }
                    else if (item.LastSend && item.Header == 0x45)
                    {
                        lastSendPassByte.Append(item.Header.ToString("X2"));

                        foreach (var gsmItem in item.GsmValues)
                        {
                            lastSendPassByte.Append(gsmItem.GetSmsText());
                        }

                        lastSendPassByte.Append(SmsCreator.END_PARAMETER);
                    }
                }
            }

            // Band text goes before the mode-work text.
            if (lastSendPassByte.Length > 0)
            {
                stringBuilder.Append(lastSendPassByte.ToString());
            }
            stringBuilder.Append(lastModuleModeWorkParam.ToString());
            SmsList.Add(stringBuilder.ToString());

        }

        #region Static functions for security purposes with password
        /// <summary>
        /// A password of fewer than 8 characters is written as ASCII hex, then 00, then FF pairs up
        /// to 16 hex digits. One of 8 or more characters is written as hex with no 00 and no
        /// padding, so the field grows beyond 16 digits. A null password throws on Length, and a
        /// character above 255 makes Convert.ToByte throw OverflowException.
        /// </summary>
        public void AddToStringBuilderModulPass(ref StringBuilder sb, string Password)
        {
            var byteStringPass = String.Empty;

            // "abc" gives 616263 + 00 = 8 digits, then four FF pairs: 61626300FFFFFFFF. A
            // 7-character password fills exactly 16 digits with its 00 and needs no FF.
            if (Password.Length < 8)
            {
                foreach (char ch in Password)
                {
                    byteStringPass += Convert.ToByte(ch).ToString("X2");
                }

                byteStringPass += SmsCreator.END_STRING;

                // The text always has even length, so adding two digits at a time stops exactly at
                // 16.
                if (byteStringPass.Length < 16)
                {
                    while (byteStringPass.Length < 16)
                        byteStringPass += SmsCreator.BOOL_FALSE;
                }

                sb.Append(byteStringPass);
            }
            else
            {
                foreach (char ch in Password)
                {
                    sb.Append(Convert.ToByte(ch).ToString("X2"));
                }
            }
        }

        /// <summary>
        /// Returns the same password field as AddToStringBuilderModulPass instead of appending it;
        /// CreateSMSWithoutSpecialParameter uses it to build headers.
        /// </summary>
        public string GetModulPasswordInByte(string Password)
        {
            var byteStringPass = String.Empty;
            if (Password.Length < 8)
            {
                foreach (char ch in Password)
                {
                    byteStringPass += Convert.ToByte(ch).ToString("X2");
                }

                byteStringPass += SmsCreator.END_STRING;

                if (byteStringPass.Length < 16)
                {
                    while (byteStringPass.Length < 16)
                        byteStringPass += SmsCreator.BOOL_FALSE;
                }
            }
            else
            {
                foreach (char ch in Password)
                {
                    byteStringPass += Convert.ToByte(ch).ToString("X2");
                }
            }
            return byteStringPass;
        }

        #endregion

        /// <summary>
        /// Shared header of every message: 01, password field, 02.
        /// </summary>
        private void CreateSmsBegining(ref StringBuilder sb, string Password)
        {
            sb.Append(SmsCreator.BEGINNING_SMS);
            AddToStringBuilderModulPass(ref sb, Password);
            sb.Append(SmsCreator.END_PASSWORD);
        }

        /// <summary>
        /// Each character becomes its code as two hex digits, followed by 00. A character above 255
        /// makes Convert.ToByte throw OverflowException, and a null value throws.
        /// </summary>
        private string ParamValueFromStringToText(string value)
        {
            string resultText = string.Empty;
            StringBuilder sb = new StringBuilder();

            foreach (char ch in value.ToString())
            {
                sb.Append(Convert.ToByte(ch).ToString("X2"));
            }

            sb.Append(SmsCreator.END_STRING);

            return sb.ToString();
        }

        /// <summary>
        /// Values outside 0 to 255 make Convert.ToByte throw OverflowException.
        /// </summary>
        private string ParamValueFromUInt8ToText(int value)
        {
            return Convert.ToByte(value).ToString("X2");
        }

        /// <summary>
        /// Bool as a one-byte value: 01 for true, FF for false.
        /// </summary>
        private string ParamValueFromUInt8ToText(bool value)
        {
            if (value)
            {
                return SmsCreator.BOOL_TRUE;
            }
            else
            {
                return SmsCreator.BOOL_FALSE;
            }
        }

        /// <summary>
        /// Always four digits with leading zeros; values outside 0 to 65535 throw
        /// OverflowException.
        /// </summary>
        private string ParamValueFromUInt16ToText(int value)
        {
            return Convert.ToUInt16(value).ToString("X4");
        }

        /// <summary>
        /// Negative values come out as two's complement, so -3 gives FD; values outside -128 to 127
        /// throw OverflowException.
        /// </summary>
        private string ParamValueFromSignedIntToText(int value)
        {
            return Convert.ToSByte(value).ToString("X2");
        }
        #endregion private functions
    }
}
