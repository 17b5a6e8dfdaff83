using ChannelBase;
using ResourcesLib.Properties;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Controls;

namespace ChannelSupport
{
    /// <summary>
    /// The "text only" choice of a module: the module builds the SMS texts itself and shows them to
    /// be sent by hand (its CreateSms button). No settings panel, nothing is sent; closing after an
    /// exchange succeeds.
    /// </summary>
    public class OnlyTextChannel : IChannel
    {
        public SendingChannel ChannelType { get; } = SendingChannel.OnlyText;
        public string ChannelName { get; private set; } = Resources.Lang_SendTypeSms;
        public object Settings { get; set; }

        public event OnOpenPortHandler OnOpenPort;
        public event OnClosePortHandler OnClosePort;
        public event OnOnceSendMessage OnOnceSendMessage;

        public string GetChannelName()
        {
            ChannelName = Resources.Lang_SendTypeSms;
            return ChannelName;
        }

        // The module's channel list takes a null panel as none (the right one is hidden).
        public Control GetLeftSettingControl() => null;
        public Control GetRightSettingControl() => null;
        public string GetLeftSettingName() => string.Empty;
        public string GetRightSettingName() => string.Empty;

        public bool CheckSettingValid() => true;
        public void SaveSetting() { }
        public List<string> GetPhoneNumbers() => null;

        public bool IsOpen() => false;
        public MessagingResult Open() => MessagingResult.Success();
        public MessagingResult Close() => MessagingResult.Success();

        public MessagingResult Send(object sendMessage, int ModulePlatform, CancellationToken token, string phoneNumber = null, object CallBackObj = null, bool IsMcp = false)
            => MessagingResult.Error(Resources.Lang_NotSupportInChannel);
        public MessagingResult SaveOnSim(object sendMessage, string phoneNumber) => MessagingResult.Error(Resources.Lang_NotSupportInChannel);
        public MessagingResult LoadFromStorage(byte storage, bool onlyData) => MessagingResult.Error(Resources.Lang_NotSupportInChannel);
        public MessagingResult ClearSmsStorage(byte storage) => MessagingResult.Error(Resources.Lang_NotSupportInChannel);
    }
}
