using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using CommunicationModule.ViewModel.UserMode;
using ModulLib;

namespace GSM4Lib.Util
{
    /// <summary>
    /// Texts for the GSM IV module. The requests, the reading of a settings reply and the password
    /// field are GSM II's (GSM2Lib.Util.TextCreator, inherited); GSM IV adds the two-part read of
    /// the settings and builds the settings texts from its own user frame (GSM4FrameVM). Message
    /// layout as for GSM II: "01", password, "02", parameters (header, values, "17"), "03"; the mode
    /// (0x22, with the band in its upper bits) goes last and the new password (0x2A) just before it.
    /// </summary>
    public class TextCreator : GSM2Lib.Util.TextCreator
    {
        private const string BEGINNING_SMS = "01";
        private const string END_PASSWORD = "02";
        private const string END_PARAMETER = "17";
        private const string END_SMS = "03";
        private const string COMMAND_HEADER = "2F";
        private const string COMMAND_HEADER_READ_SETTING = "05";

        private const byte CONNECTION_CHANNEL_HEADER = 0x22;
        private const byte NEW_PASSWORD_HEADER = 0x2A;

        /// <summary>
        /// Message length in characters: 280 (140 bytes) for the direct channel, TCP and the modem
        /// PDU, 140 for a text SMS.
        /// </summary>
        private const int MAX_LENGTH = 280;
        private const int MAX_LENGTH_TEXT = 140;

        /// <summary>
        /// First half of the settings (read command "05" with argument "00FF").
        /// </summary>
        public static string GainTextForReadSetting(string password)
        {
            return CreateReadSetting(password, "00FF");
        }

        /// <summary>
        /// Second half of the settings (argument "FF00").
        /// </summary>
        public static string GainTextForReadSetting2(string password)
        {
            return CreateReadSetting(password, "FF00");
        }

        private static string CreateReadSetting(string password, string argument)
        {
            return BEGINNING_SMS + GetModulPasswordInByte(password) + END_PASSWORD + COMMAND_HEADER + COMMAND_HEADER_READ_SETTING + argument + END_PARAMETER + END_SMS;
        }

        /// <summary>
        /// For the direct channel and TCP: messages of up to 280 characters.
        /// </summary>
        public static List<string> CreateTextForDirect(string password, GSM4 MainClass, GSM4FrameVM gsFrame = null)
        {
            return CreateMessages(GetParametersToSend(MainClass, gsFrame), password, MAX_LENGTH).Select(x => x.body).ToList();
        }

        /// <summary>
        /// For the SMS modem and the SIM: messages of up to 280 characters, numbered from 1, each
        /// with the list of the parameters it carries.
        /// </summary>
        public static Dictionary<int, (string, string)> CreateSmsForPDU(string password, GSM4 MainClass, GSM4FrameVM gsFrame = null)
        {
            Dictionary<int, (string, string)> SmsList = new Dictionary<int, (string, string)>();
            foreach (var sms in CreateMessages(GetParametersToSend(MainClass, gsFrame), password, MAX_LENGTH))
            {
                SmsList.Add(SmsList.Count + 1, sms);
            }
            return SmsList;
        }

        /// <summary>
        /// For the "text only" channel: messages of up to 140 characters.
        /// </summary>
        public static List<string> CreateTextForSms(string password, GSM4 MainClass, GSM4FrameVM gsFrame = null)
        {
            return CreateMessages(GetParametersToSend(MainClass, gsFrame), password, MAX_LENGTH_TEXT).Select(x => x.body).ToList();
        }

        /// <summary>
        /// Without the user frame (expert mode) every parameter with Send goes, in model order.
        /// </summary>
        private static List<Parametr> GetParametersToSend(GSM4 MainClass, GSM4FrameVM gsFrame)
        {
            if (gsFrame == null)
            {
                return MainClass.model.Parameters.Where(x => x.Send).ToList();
            }
            return GetFrameParameters(MainClass, gsFrame);
        }

        /// <summary>
        /// The groups of the GSM IV user frame: GPRS (0x23, 0x24, 0x25, 0x40), new password (0x2A),
        /// connection channel (0x22 and the server fields 0x26, 0x27, 0x28 its mode shows).
        /// Headers missing from the model are skipped.
        /// </summary>
        private static List<Parametr> GetFrameParameters(GSM4 MainClass, GSM4FrameVM gsFrame)
        {
            List<byte> headers = new List<byte>();
            if (gsFrame.GprsSettingSend)
            {
                headers.AddRange(new byte[] { 0x23, 0x24, 0x25, 0x40 });
            }
            if (gsFrame.NewPasswordSend)
            {
                headers.Add(NEW_PASSWORD_HEADER);
            }
            if (gsFrame.ConnectionChannelSend)
            {
                headers.Add(CONNECTION_CHANNEL_HEADER);
                if (gsFrame.VisibleField["IpOrDnsCommServer"] == Visibility.Visible) headers.Add(0x26);
                if (gsFrame.VisibleField["TcpPortCommServer"] == Visibility.Visible) headers.Add(0x27);
                if (gsFrame.VisibleField["PeriodTimeControlConnectionServer"] == Visibility.Visible) headers.Add(0x28);
            }
            return headers.Select(h => MainClass.model.Parameters.FirstOrDefault(x => x.Header == h)).Where(x => x != null).ToList();
        }
    }
}
