using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommunicationModule.ViewModel.UserMode;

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
        private const string COMMAND_HEADER_READ_SETTING = "05";

        /// <summary>
        /// First half of the settings (read command "05" with argument "00FF").
        /// </summary>
        public static string GainTextForReadSetting(string password)
        {
            return CreateCommand(password, COMMAND_HEADER_READ_SETTING, "00FF");
        }

        /// <summary>
        /// Second half of the settings (argument "FF00").
        /// </summary>
        public static string GainTextForReadSetting2(string password)
        {
            return CreateCommand(password, COMMAND_HEADER_READ_SETTING, "FF00");
        }

        /// <summary>
        /// For the direct channel and TCP: messages of up to 280 characters.
        /// </summary>
        public static List<string> CreateTextForDirect(string password, GSM4 MainClass, GSM4FrameVM gsFrame = null)
        {
            return CreateMessages(GetParametersToSend(MainClass, GetFrameHeaders(gsFrame)), password, MAX_LENGTH).Select(x => x.body).ToList();
        }

        /// <summary>
        /// For the SMS modem and the SIM: messages of up to 280 characters, numbered from 1, each
        /// with the list of the parameters it carries.
        /// </summary>
        public static Dictionary<int, (string, string)> CreateSmsForPDU(string password, GSM4 MainClass, GSM4FrameVM gsFrame = null)
        {
            return CreateNumberedMessages(GetParametersToSend(MainClass, GetFrameHeaders(gsFrame)), password);
        }

        /// <summary>
        /// For the "text only" channel: messages of up to 140 characters.
        /// </summary>
        public static List<string> CreateTextForSms(string password, GSM4 MainClass, GSM4FrameVM gsFrame = null)
        {
            return CreateMessages(GetParametersToSend(MainClass, GetFrameHeaders(gsFrame)), password, MAX_LENGTH_TEXT).Select(x => x.body).ToList();
        }

        /// <summary>
        /// The groups of the GSM IV user frame: GPRS (0x23, 0x24, 0x25, 0x40), new password (0x2A),
        /// connection channel (0x22 and the server fields 0x26, 0x27, 0x28 its mode shows); null
        /// without the frame (expert mode: every parameter with Send goes, in model order).
        /// </summary>
        private static List<byte> GetFrameHeaders(GSM4FrameVM gsFrame)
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
            if (gsFrame.ConnectionChannelSend)
            {
                headers.Add(CONNECTION_CHANNEL_HEADER);
                if (gsFrame.VisibleField["IpOrDnsCommServer"] == Visibility.Visible) headers.Add(0x26);
                if (gsFrame.VisibleField["TcpPortCommServer"] == Visibility.Visible) headers.Add(0x27);
                if (gsFrame.VisibleField["PeriodTimeControlConnectionServer"] == Visibility.Visible) headers.Add(0x28);
            }
            return headers;
        }
    }
}
