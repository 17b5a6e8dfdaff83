/*
 * Declares what a channel plugin must offer: its identity and settings panels, settings checks and
 * saving, opening and closing, sending and SIM-storage operations, each reporting a
 * MessagingResult, plus events around opening, closing and each sent text. Also declares the
 * serial-port contract that a meter protocol reads and writes through.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows.Controls;

namespace ChannelBase
{
    public delegate void OnOpenPortHandler(IChannel channel);

    public delegate void OnClosePortHandler(IChannel channel);

    /// <summary>
    /// Вызывается на каждый отправленный текст; ответ обработчика решает, идти ли дальше.
    /// </summary>
    public delegate MessagingResult OnOnceSendMessage(string phoneNumber, string message, int modulePlatform);

    /// <summary>
    /// Канал связи с модулем (плагин из папки Channels).
    /// </summary>
    public interface IChannel
    {
        SendingChannel ChannelType { get; }

        string ChannelName { get; }

        object Settings { get; set; }

        string GetChannelName();

        Control GetLeftSettingControl();

        Control GetRightSettingControl();

        string GetLeftSettingName();

        string GetRightSettingName();

        bool CheckSettingValid();

        void SaveSetting();

        List<string> GetPhoneNumbers();

        bool IsOpen();

        MessagingResult Open();

        MessagingResult Close();

        /// <summary>
        /// phoneNumber, CallBackObj and IsMcp may be left out. OnlyTextChannel answers every call
        /// with an error result.
        /// </summary>
        MessagingResult Send(object sendMessage, int ModulePlatform, CancellationToken token, string phoneNumber = null, object CallBackObj = null, bool IsMcp = false);

        MessagingResult SaveOnSim(object sendMessage, string phoneNumber);

        MessagingResult LoadFromStorage(byte storage, bool onlyData);

        MessagingResult ClearSmsStorage(byte storage);

        event OnOpenPortHandler OnOpenPort;

        event OnClosePortHandler OnClosePort;

        event OnOnceSendMessage OnOnceSendMessage;
    }

    /// <summary>
    /// Последовательный порт к счётчику.
    /// </summary>
    public interface ISerialInterface : System.IDisposable
    {
        /// <summary>
        /// The byte arrives through bt. SmpProtocol treats TIME_OUT as no byte yet and keeps
        /// polling until its own deadline, and it passes ERROR with its text to RecognizeResult.
        /// </summary>
        RESIVE_RESULTS ReadByte(ref byte bt, ref string error);

        bool Write(byte[] data, int offset, int count, ref string error);

        void RecognizeResult(RESIVE_RESULTS result, string error);
    }

    /// <summary>
    /// Команда отправки настроек модулю; только передаётся дальше.
    /// </summary>
    public class SendCommandObject
    {
    }
}
