/*
 * Builds and runs the send, read and SIM-storage exchanges for an NB01 device over whichever
 * channel is selected, and keeps the window's tab and button visibility in step with that channel.
 * Commands put the message text together with TextCreator and pass it to a helper for the direct,
 * TCP, second TCP or SMS-modem channel. The exchange runs inside ExecuteMessaging, which starts a
 * task, raises the exchange begin and end notifications, toggles IsExecute and closes the selected
 * channel afterwards. Replies arrive through the channels' OnOnceSendMessage events, which
 * LoadEvents subscribes and UnloadEvents removes, and are parsed into ParseStatusResponce on the
 * UI dispatcher. A CancellationTokenSource is replaced at the start of every ExecuteMessaging run
 * and is shared with CancelCommand, which cancels the running send.
 */
using ChannelBase;
using CommunicationModule.ViewModel.ExpertMode;
using CommunicationModule.ViewModel.UserMode;
using GSM2Lib.View;
using GSM2Lib.ViewModel.ShowSms;
using GSM4Lib.Parser;
using GSM4Lib.Parser.ViewModel;
using GSM4Lib.Util;
using GSM4Lib.ViewModel.Channel;
using MaterialDesignThemes.Wpf;
using ModulLib;
using MVVMSupport;
using MyLogger;
using NB01Lib;
using NSwag.Collections;
using ResourcesLib.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace GSM4Lib.ViewModel
{
    /// <summary>
    /// Owns the channel, expert-mode and user-mode child view models and the status parse object,
    /// all created in the constructor. The commands that talk to the device run through
    /// ExecuteMessaging, so their channel work happens on a task and not on the thread that invoked
    /// the command.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        #region PrivateMemebers

        /// <summary>
        /// обьект парсинга
        /// </summary>
        private ParseStatusResponce _ParseStatusResponce;
        /// <summary>
        /// вью модель выбора каналов
        /// </summary>
        private Channel.MainChannelVM _ChannelVM;
        /// <summary>
        /// вью модель экспертного режима
        /// </summary>
        private ExpertFrameViewModel _ExpertFrameVM;
        /// <summary>
        /// вью модель пользовательского режима
        /// </summary>
        private NB01FrameVM _GSM2FrameVM;
        /// <summary>
        /// выбраный таб контрол
        /// </summary>
        private int _SelectedTabItem;
        /// <summary>
        /// флаг занятости
        /// </summary>
        private bool _IsExecute;
        /// <summary>
        /// токен отмены
        /// </summary>
        private CancellationTokenSource Source;
        /// <summary>
        /// Copied from Source in NewSourceToken and passed to every channel.Send call in this
        /// class. Cancelling Source therefore signals whichever send is running at that moment.
        /// </summary>
        private CancellationToken Token;
        /// <summary>
        /// Backing text for the other tab. It is set when a phone number is selected, when a modem
        /// reply arrives for the selected number, and by the read-storage and clear-storage
        /// commands.
        /// </summary>
        private string _TextForOtherTab;
        /// <summary>
        /// Holds a key of AllTextForOtherTab, or null or empty when nothing is selected.
        /// </summary>
        private string _SelectedNumberOnOtherTab;
        /// <summary>
        /// Number of modem messages expected in one SendSmsModem run, computed as phone count times
        /// message count. For example, 3 phones and 2 messages give 6.
        /// </summary>
        private int TotalSmsCount;
        /// <summary>
        /// Counts modem progress toward TotalSmsCount. OnOnceSendMessageModem raises it by one per
        /// reply. When a phone ends early, SendSmsModem sets it to messages times phones handled so
        /// far.
        /// </summary>
        private int CurrentSmsCountSend;

        /// <summary>
        /// The device object passed to the constructor. It supplies the channels, the access
        /// password, the model, the module data and the notification methods used throughout.
        /// </summary>
        private NB01 MainClass { get; set; }

        #endregion
        /// <summary>
        /// Parse target for every reply. Later steps read its StatusDiscCollection, always at index
        /// 0 for the direct and TCP channels, to get raw lines, errors and scope values.
        /// </summary>
        public ParseStatusResponce ParseStatusResponce
        {
            get { return _ParseStatusResponce; }
            set
            {
                _ParseStatusResponce = value;
                OnPropertyChanged("ParseStatusResponce");
            }
        }

        /// <summary>
        /// команда отправки
        /// </summary>
        private RelayCommand _SendCommandCommand;
        /// <summary>
        /// команда отправки всех парамеров
        /// </summary>
        private RelayCommand _SendSettingCommand;
        /// <summary>
        /// команда очистки состояния
        /// </summary>
        private RelayCommand _ClearStateCommand;

        /// <summary>
        /// контрол видимости табов
        /// </summary>
        public ObservableDictionary<string, System.Windows.Visibility> TabVisibility { get; set; } = new ObservableDictionary<string, System.Windows.Visibility>()
        {
            {"SendTab", System.Windows.Visibility.Visible },
            {"StateTab", System.Windows.Visibility.Visible },
            {"OtherTab", System.Windows.Visibility.Visible }
        };

        /// <summary>
        /// контрол видимости кнопок
        /// </summary>
        public ObservableDictionary<string, System.Windows.Visibility> ButtonVisibility { get; set; } = new ObservableDictionary<string, System.Windows.Visibility>()
        {
            {"SimButton", System.Windows.Visibility.Visible},
            {"ReadSetting", System.Windows.Visibility.Visible},
            {"CreateSms", System.Windows.Visibility.Visible },
            {"ShowSms", System.Windows.Visibility.Visible },
            {"ShowSmsDirect", System.Windows.Visibility.Visible },
            {"SendButton", System.Windows.Visibility.Visible },
            {"CancelButton", System.Windows.Visibility.Visible }
        };

        /// <summary>
        /// Maps each modem phone number to the text shown for it on the other tab. SendSmsModem
        /// rebuilds it with an empty string for every number, and OnOnceSendMessageModem fills in
        /// the entries.
        /// </summary>
        public ObservableDictionary<string, string> AllTextForOtherTab { get; set; } = new ObservableDictionary<string, string>();

        #region Конструкторы

        /// <summary>
        /// Response events from the channels are not subscribed here, so LoadEvents has to be
        /// called before replies can be parsed.
        /// </summary>
        public MainViewModel(NB01 obj)
        {
            MainClass = obj;
            // This handler keeps the button and tab visibility in step with the channel that the
            // device object reports as selected.
            MainClass.OnSelectedChannelChange += new OnSelectedChannelChange(ChangeVisibilityWhenChannelChange);

            // ChannelVM must exist before any exchange starts, because the IsExecute setter and
            // ExecuteMessaging both go through it.
            ChannelVM = new Channel.MainChannelVM(MainClass);
            ExpertFrameVM = new ExpertFrameViewModel();
            ExpertFrameVM.MakeOnLoad(obj, MainClass.model);
            GSM2FrameVM = new CommunicationModule.ViewModel.UserMode.NB01FrameVM(MainClass);

            // Created last. RefreshView and the send helpers expect it to be set.
            ParseStatusResponce = new ParseStatusResponce(MainClass);
        }
        #endregion

        /// <summary>
        /// Maps a phone number to a list of (index, text, text) tuples. SendSmsModem clears it and
        /// hands it to channel.Send for every phone. OnOnceSendMessageModem reads it with the
        /// indexer, so an entry for the replying phone must exist by the time its reply arrives.
        /// </summary>
        private Dictionary<string, List<(int, string, string)>> CallBackForModem = new Dictionary<string, List<(int, string, string)>>();

        #region Methods

        /// <summary>
        /// The SmsModem handler is attached only when the module lists that channel. The direct
        /// channel and both TCP channels are looked up with FirstOrDefault and then cast, so all
        /// three must be present in Channels.
        /// </summary>
        public void LoadEvents()
        {
            // Modem replies go to OnOnceSendMessageModem, which also tracks progress and the
            // other-tab text. The direct channel and both TCP channels share
            // OnOnceSendMessageDirect, which only parses.
            if (MainClass.ModulAvaibleChannel.Contains(SendingChannel.SmsModem))
                (MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.SmsModem) as IChannel).OnOnceSendMessage += new OnOnceSendMessage(OnOnceSendMessageModem);

            (MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.DirectChannel) as IChannel).OnOnceSendMessage += new OnOnceSendMessage(OnOnceSendMessageDirect);
            (MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIpDalnovo) as IChannel).OnOnceSendMessage += new OnOnceSendMessage(OnOnceSendMessageDirect);
            (MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIp) as IChannel).OnOnceSendMessage += new OnOnceSendMessage(OnOnceSendMessageDirect);
        }

        /// <summary>
        /// Removes exactly the handlers that LoadEvents added. Delegate removal matches on target
        /// and method, so the new delegate instances created here still detach the earlier ones.
        /// </summary>
        public void UnloadEvents()
        {
            if (MainClass.ModulAvaibleChannel.Contains(SendingChannel.SmsModem))
                (MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.SmsModem) as IChannel).OnOnceSendMessage -= new OnOnceSendMessage(OnOnceSendMessageModem);

            (MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.DirectChannel) as IChannel).OnOnceSendMessage -= new OnOnceSendMessage(OnOnceSendMessageDirect);
            (MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIpDalnovo) as IChannel).OnOnceSendMessage -= new OnOnceSendMessage(OnOnceSendMessageDirect);
            (MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIp) as IChannel).OnOnceSendMessage -= new OnOnceSendMessage(OnOnceSendMessageDirect);
        }


        /// <summary>
        /// изменяет видимость вкладок и контролов
        /// при выборе канала
        /// </summary>
        /// <param name="channel">кануал</param>
        private void ChangeVisibilityWhenChannelChange(SendingChannel channel)
        {
            // Every listed case sets all seven button keys, so nothing left over from the previous
            // channel stays visible. A channel outside these six cases leaves the buttons as they
            // were, but tab visibility is still updated below.
            switch (channel)
            {
                // SmsModem shows only the SMS preview, Send and Cancel.
                case SendingChannel.SmsModem:
                    {
                        ButtonVisibility["SimButton"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["ReadSetting"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["CreateSms"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["ShowSms"] = System.Windows.Visibility.Visible;
                        ButtonVisibility["ShowSmsDirect"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["SendButton"] = System.Windows.Visibility.Visible;
                        ButtonVisibility["CancelButton"] = System.Windows.Visibility.Visible;
                    }
                    break;
                // MasterSim shows the SIM buttons and the SMS preview, but no Send or Cancel,
                // because SIM work goes through the dedicated SIM commands.
                case SendingChannel.MasterSim:
                    {
                        ButtonVisibility["SimButton"] = System.Windows.Visibility.Visible;
                        ButtonVisibility["ReadSetting"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["CreateSms"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["ShowSms"] = System.Windows.Visibility.Visible;
                        ButtonVisibility["ShowSmsDirect"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["SendButton"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["CancelButton"] = System.Windows.Visibility.Collapsed;
                    }
                    break;
                // OnlyText leaves just the create-SMS button. Here the text is only previewed
                // through ShowSmsText.
                case SendingChannel.OnlyText:
                    {
                        ButtonVisibility["SimButton"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["ReadSetting"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["CreateSms"] = System.Windows.Visibility.Visible;
                        ButtonVisibility["ShowSms"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["ShowSmsDirect"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["SendButton"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["CancelButton"] = System.Windows.Visibility.Collapsed;
                    }
                    break;
                // DirectChannel is the only channel that shows ReadSetting. It also shows the
                // direct preview, Send and Cancel.
                case SendingChannel.DirectChannel:
                    {
                        ButtonVisibility["SimButton"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["ReadSetting"] = System.Windows.Visibility.Visible;
                        ButtonVisibility["CreateSms"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["ShowSms"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["ShowSmsDirect"] = System.Windows.Visibility.Visible;
                        ButtonVisibility["SendButton"] = System.Windows.Visibility.Visible;
                        ButtonVisibility["CancelButton"] = System.Windows.Visibility.Visible;
                    }
                    break;
                // TcpIp has the same buttons as DirectChannel except ReadSetting.
                case SendingChannel.TcpIp:
                    {
                        ButtonVisibility["SimButton"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["ReadSetting"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["CreateSms"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["ShowSms"] = System.Windows.Visibility.Collapsed;

                        ButtonVisibility["ShowSmsDirect"] = System.Windows.Visibility.Visible;
                        ButtonVisibility["SendButton"] = System.Windows.Visibility.Visible;
                        ButtonVisibility["CancelButton"] = System.Windows.Visibility.Visible;
                    }
                    break;
                // TcpIpDalnovo has the same buttons as TcpIp.
                case SendingChannel.TcpIpDalnovo:
                    {
                        ButtonVisibility["SimButton"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["ReadSetting"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["CreateSms"] = System.Windows.Visibility.Collapsed;
                        ButtonVisibility["ShowSms"] = System.Windows.Visibility.Collapsed;

                        ButtonVisibility["ShowSmsDirect"] = System.Windows.Visibility.Visible;
                        ButtonVisibility["SendButton"] = System.Windows.Visibility.Visible;
                        ButtonVisibility["CancelButton"] = System.Windows.Visibility.Visible;
                    }
                    break;
            }
            // Tabs are updated after the buttons. That call can also move the selected tab.
            ChangeTabVisibility(channel);
        }

        /// <summary>
        /// обновляет все контролы
        /// </summary>
        public void RefreshView()
        {
            // Refreshes both mode frames, the channel names and the parse object. Nothing here
            // checks which mode is active.
            ExpertFrameVM.RefreshValues();
            GSM2FrameVM.RefreshAll();
            ChannelVM.RefreshName();
            ParseStatusResponce.Refresh();
        }

        #endregion Methods
        #region Properties

        /// <summary>
        /// вью модель выбора каналов
        /// </summary>
        public Channel.MainChannelVM ChannelVM
        {
            get { return _ChannelVM; }
            set
            {
                _ChannelVM = value;
                OnPropertyChanged("ChannelVM");
            }
        }

        /// <summary>
        /// вью модель экспертного режима
        /// </summary>
        public ExpertFrameViewModel ExpertFrameVM
        {
            get { return _ExpertFrameVM; }
            set
            {
                _ExpertFrameVM = value;
                OnPropertyChanged("ExpertFrameVM");
            }
        }

        /// <summary>
        /// вью модель пользовательского режима
        /// </summary>
        public NB01FrameVM GSM2FrameVM
        {
            get { return _GSM2FrameVM; }
            set
            {
                _GSM2FrameVM = value;
                OnPropertyChanged("GSM2FrameVM");
            }
        }

        /// <summary>
        /// свойство переключения экспертного режима
        /// </summary>
        public bool ExpertModeEnabled
        {
            get
            {
                // The value lives on MainClass.model, so the flag persists with the model rather
                // than with this view model.
                return MainClass.model.ExpertModeEnable;
            }
            set
            {
                MainClass.model.ExpertModeEnable = value;
                // Entering expert mode calls ExpertFrameVM.UpdateValues, and leaving it calls
                // GSM2FrameVM.RefreshAll. The frame that becomes active is handled before the
                // change notification is raised.
                if (value == true)
                    ExpertFrameVM.UpdateValues();
                else
                    GSM2FrameVM.RefreshAll();
                OnPropertyChanged("ExpertModeEnabled");
            }
        }

        /// <summary>
        /// выбраная вкладка табконтрола
        /// </summary>
        public int SelectedTabItem
        {
            get
            {
                return _SelectedTabItem;
            }
            set
            {
                // A plain index into the tab control. ChangeTabVisibility compares it against 1
                // and 2 and resets it to 0.
                _SelectedTabItem = value;
                OnPropertyChanged("SelectedTabItem");
            }
        }

        #region table
        /// <summary>
        /// The declaration order gives SendTab 0, StateTab 1 and OtherTab 2, matching the indexes
        /// that ChangeTabVisibility compares SelectedTabItem against.
        /// </summary>
        private enum Tabs { SendTab, StateTab, OtherTab }
        #endregion

        /// <summary>
        /// скрывает вкладки контрола вкладок
        /// в зависимости от канала
        /// </summary>
        /// <param name="channel">тип канала</param>
        private void ChangeTabVisibility(SendingChannel channel)
        {
            // When a tab is collapsed while it is selected, the selection moves to index 0,
            // SendTab, which is visible for every channel. Otherwise the tab control would be left
            // pointing at a hidden tab. A channel outside these cases changes nothing.
            switch (channel)
            {
                case SendingChannel.SmsModem:
                    {
                        TabVisibility["SendTab"] = System.Windows.Visibility.Visible;
                        TabVisibility["StateTab"] = System.Windows.Visibility.Visible;
                        TabVisibility["OtherTab"] = System.Windows.Visibility.Visible;
                    }
                    break;
                case SendingChannel.MasterSim:
                    {
                        TabVisibility["SendTab"] = System.Windows.Visibility.Visible;
                        TabVisibility["StateTab"] = System.Windows.Visibility.Collapsed;
                        TabVisibility["OtherTab"] = System.Windows.Visibility.Visible;
                        // For example, switching to MasterSim while the state tab (index 1) is
                        // open moves the view to the send tab.
                        if (SelectedTabItem == 1)
                            SelectedTabItem = 0;
                    }
                    break;
                case SendingChannel.OnlyText:
                    {
                        TabVisibility["SendTab"] = System.Windows.Visibility.Visible;
                        TabVisibility["StateTab"] = System.Windows.Visibility.Collapsed;
                        TabVisibility["OtherTab"] = System.Windows.Visibility.Collapsed;
                        // OnlyText hides both the state and the other tab, so either index falls
                        // back to 0.
                        if (SelectedTabItem == 1 || SelectedTabItem == 2)
                            SelectedTabItem = 0;
                    }
                    break;
                case SendingChannel.DirectChannel:
                    {
                        TabVisibility["SendTab"] = System.Windows.Visibility.Visible;
                        TabVisibility["StateTab"] = System.Windows.Visibility.Visible;
                        TabVisibility["OtherTab"] = System.Windows.Visibility.Collapsed;
                        // The direct channel has no other tab, so index 2 falls back to 0.
                        if (SelectedTabItem == 2)
                            SelectedTabItem = 0;
                    }
                    break;
                case SendingChannel.TcpIp:
                    {
                        TabVisibility["SendTab"] = System.Windows.Visibility.Visible;
                        TabVisibility["StateTab"] = System.Windows.Visibility.Visible;
                        TabVisibility["OtherTab"] = System.Windows.Visibility.Collapsed;
                        // TcpIp follows the same rule as DirectChannel.
                        if (SelectedTabItem == 2)
                            SelectedTabItem = 0;
                    }
                    break;
                case SendingChannel.TcpIpDalnovo:
                    {
                        TabVisibility["SendTab"] = System.Windows.Visibility.Visible;
                        TabVisibility["StateTab"] = System.Windows.Visibility.Visible;
                        TabVisibility["OtherTab"] = System.Windows.Visibility.Collapsed;
                        // TcpIpDalnovo follows the same rule as DirectChannel.
                        if (SelectedTabItem == 2)
                            SelectedTabItem = 0;
                    }
                    break;
            }
        }

        /// <summary>
        /// свойство занятости
        /// </summary>
        public bool IsExecute
        {
            get { return _IsExecute; }
            set
            {
                // ExecuteMessaging sets this from its task, so the two ChannelVM enable flags
                // change on that thread. Both settings panels stay disabled from the start of an
                // exchange until every result path sets the flag back to false.
                _IsExecute = value;
                if (value == true)
                {
                    ChannelVM.LeftSettingEnable = false;
                    ChannelVM.RightSettingEnable = false;
                }
                else
                {
                    ChannelVM.LeftSettingEnable = true;
                    ChannelVM.RightSettingEnable = true;
                }
                OnPropertyChanged("IsExecute");
            }
        }

        /// <summary>
        /// вызывает метод для формирования
        /// смс в соответствии с выбраным
        /// каналом
        /// </summary>
        /// <param name="channel">канал</param>
        /// <returns>сообщения к отправке</returns>
        private object GetTextForSend(SendingChannel channel, bool converToType)
        {
            // Return type depends on the channel. SmsModem and MasterSim return the PDU builder's
            // result, which callers cast to Dictionary<int, (string, string)>. Direct returns the
            // direct text. TcpIp and TcpIpDalnovo return List<byte[]> when converToType is set, and
            // the direct text otherwise. OnlyText returns the SMS text. Unlisted channels return
            // null. Expert mode passes a null frame; user mode passes the user-mode frame.
            object obj = null;
            switch (channel)
            {
                case SendingChannel.SmsModem:
                    if (ExpertModeEnabled)
                        obj = TextCreator.CreateSmsForPDU(MainClass.AccessPassword, MainClass, null);
                    else
                        obj = TextCreator.CreateSmsForPDU(MainClass.AccessPassword, MainClass, GSM2FrameVM);
                    break;
                case SendingChannel.DirectChannel:
                    {
                        if (ExpertModeEnabled)
                            obj = TextCreator.CreateTextForDirect(MainClass.AccessPassword, MainClass, (NB01FrameVM)null);
                        else
                            obj = TextCreator.CreateTextForDirect(MainClass.AccessPassword, MainClass, GSM2FrameVM);
                        break;
                    }
                case SendingChannel.TcpIp:
                    {
                        // With converToType set, each text is encoded with Encoding.ASCII, so any
                        // character outside ASCII becomes '?'. For example, "é" turns into byte
                        // 0x3F.
                        if (converToType)
                        {
                            List<byte[]> fortext = new List<byte[]>();
                            if (ExpertModeEnabled)
                            {
                                // Expert mode builds the text from the model alone, which is why a
                                // null user frame is passed.
                                foreach (var t in TextCreator.CreateTextForDirect(MainClass.AccessPassword, MainClass, (NB01FrameVM)null))
                                {
                                    fortext.Add(System.Text.Encoding.ASCII.GetBytes(t));
                                }
                                obj = fortext;
                            }
                            else
                            {
                                foreach (var t in TextCreator.CreateTextForDirect(MainClass.AccessPassword, MainClass, GSM2FrameVM))
                                {
                                    fortext.Add(System.Text.Encoding.ASCII.GetBytes(t));
                                }
                                obj = fortext;
                            }
                        }
                        else
                            if (ExpertModeEnabled)
                            obj = TextCreator.CreateTextForDirect(MainClass.AccessPassword, MainClass, (NB01FrameVM)null);
                        else
                            obj = TextCreator.CreateTextForDirect(MainClass.AccessPassword, MainClass, GSM2FrameVM);

                    }
                    break;
                case SendingChannel.MasterSim:
                    if (ExpertModeEnabled)
                        obj = TextCreator.CreateSmsForPDU(MainClass.AccessPassword, MainClass, null);
                    else
                        obj = TextCreator.CreateSmsForPDU(MainClass.AccessPassword, MainClass, GSM2FrameVM);
                    break;
                case SendingChannel.TcpIpDalnovo:
                    {
                        // This branch repeats the TcpIp conversion for the second TCP channel.
                        if (converToType)
                        {
                            List<byte[]> fortext = new List<byte[]>();
                            if (ExpertModeEnabled)
                            {
                                foreach (var t in TextCreator.CreateTextForDirect(MainClass.AccessPassword, MainClass, (NB01FrameVM)null))
                                {
                                    fortext.Add(System.Text.Encoding.ASCII.GetBytes(t));
                                }
                                obj = fortext;
                            }
                            else
                            {
                                foreach (var t in TextCreator.CreateTextForDirect(MainClass.AccessPassword, MainClass, GSM2FrameVM))
                                {
                                    fortext.Add(System.Text.Encoding.ASCII.GetBytes(t));
                                }
                                obj = fortext;
                            }
                        }
                        else
                            if (ExpertModeEnabled)
                            obj = TextCreator.CreateTextForDirect(MainClass.AccessPassword, MainClass, (NB01FrameVM)null);
                        else
                            obj = TextCreator.CreateTextForDirect(MainClass.AccessPassword, MainClass, GSM2FrameVM);

                    }
                    break;
                case SendingChannel.OnlyText:
                    {
                        if (ExpertModeEnabled)
                            obj = TextCreator.CreateTextForSms(MainClass.AccessPassword, MainClass, null);
                        else
                            obj = TextCreator.CreateTextForSms(MainClass.AccessPassword, MainClass, GSM2FrameVM);
                        break;
                    }
            }
            return obj;
        }

        /// <summary>
        /// обновляет токен
        /// </summary>
        private void NewSourceToken()
        {
            // A new source is made for each exchange because a cancelled source cannot be reset.
            // Token is read once here, so every Send during this exchange sees the same source
            // that CancelCommand will cancel.
            Source = new CancellationTokenSource();
            Token = Source.Token;
        }

        /// <summary>
        /// базовый метод отправки
        /// </summary>
        /// <param name="action">делегат отправки</param>
        private void ExecuteMessaging(Func<MessagingResult> action)
        {

            // The command returns as soon as the task is queued. Only GetScsd waits for
            // completion, by polling. The action's result decides the end notification, while
            // closing the selected channel and clearing IsExecute happen on every path.
            Task.Factory.StartNew(() =>
            {
                // The token is replaced on the task thread just before the action runs. A cancel
                // pressed earlier only affects the previous source.
                NewSourceToken();

                // This call and the one above sit outside the try block. If either throws, the
                // catch is skipped, the task faults, and the continuation below handles it.
                MainClass.InvokeExchangeBegin();
                try
                {
                    IsExecute = true;
                    MessagingResult res = action.Invoke();

                    // ThisIsNotEnd is returned after a module change has been requested
                    // (ReadSetting, LoadFromSim). It is the only path that closes the channel and
                    // clears the busy flag without raising InvokeExchangeEnd.
                    if (res.Result == Results.ThisIsNotEnd)
                    {
                        // The channel is looked up through ChannelVM's selected entry, not
                        // MainClass.SelectedChannel, so exactly that entry is closed. At least one
                        // entry must be selected, or FirstOrDefault yields null.
                        var currentChannel = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected).Type;
                        (MainClass.Channels.FirstOrDefault(x => x.ChannelType == currentChannel) as IChannel).Close();
                        IsExecute = false;
                    }
                    else if (res.Result == Results.WrongModule)
                    {
                        // WrongModule is reported as "OK" with the error flag false, the same as
                        // success.
                        MainClass.InvokeExchangeEnd("OK", false);
                        IsExecute = false;
                        var currentChannel = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected).Type;
                        (MainClass.Channels.FirstOrDefault(x => x.ChannelType == currentChannel) as IChannel).Close();
                        return;
                    }
                    else if (res.Result != Results.Success)
                    {
                        // Any other non-success result, including UserStop and Error, is reported
                        // with its message and the error flag true.
                        MainClass.InvokeExchangeEnd(res.Message, true);
                        IsExecute = false;
                        var currentChannel = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected).Type;
                        (MainClass.Channels.FirstOrDefault(x => x.ChannelType == currentChannel) as IChannel).Close();
                        return;
                    }
                    else
                    {
                        MainClass.InvokeExchangeEnd("OK", false);
                        IsExecute = false;
                        var currentChannel = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected).Type;
                        (MainClass.Channels.FirstOrDefault(x => x.ChannelType == currentChannel) as IChannel).Close();
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions thrown by the action land here. The channel is closed first, then
                    // the stack is logged and the message reported as an error.
                    var currentChannel = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected).Type;
                    (MainClass.Channels.FirstOrDefault(x => x.ChannelType == currentChannel) as IChannel).Close();

                    Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, LogType.ConfiguratorLog, LogsLevel.Error);
                    MainClass.InvokeExchangeEnd(ex.Message, true);
                    IsExecute = false;
                }
            }).ContinueWith(t =>
            {
                // The continuation only sees an exception when something escapes the try/catch,
                // such as a failure before the try or inside the catch. Each inner exception
                // closes the channel, reports its message and clears the busy flag.
                if (t.Exception != null)
                {
                    foreach (var item in t.Exception.InnerExceptions)
                    {
                        var currentChannel = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected).Type;
                        (MainClass.Channels.FirstOrDefault(x => x.ChannelType == currentChannel) as IChannel).Close();

                        MainClass.InvokeExchangeEnd(item.Message, true);
                        IsExecute = false;
                    }
                }
            });
        }
        public string TextForOtherTab
        {
            get { return _TextForOtherTab; }
            set
            {
                _TextForOtherTab = value;
                OnPropertyChanged("TextForOtherTab");
            }
        }
        public string SelectedNumberOnOtherTab
        {
            get { return _SelectedNumberOnOtherTab; }
            set
            {
                _SelectedNumberOnOtherTab = value;
                // Selecting a number copies that number's stored text into the visible text. The
                // value must be a key of AllTextForOtherTab, because the dictionary indexer is
                // used. A null or empty selection keeps the current text.
                if (!string.IsNullOrEmpty(value))
                    TextForOtherTab = AllTextForOtherTab[value];
                OnPropertyChanged("SelectedNumberOnOtherTab");
            }
        }

        #region SendingSmsCommand
        /// <summary>
        /// Selects how a WrongModule reply is handled. The direct and TCP helpers turn both values
        /// into the same module error, and only SendSmsModem tells them apart.
        /// </summary>
        private enum WhatSends { Setting, Command }
        /// <summary>
        /// Sends through the direct channel. The steps are: open, send with the first platform,
        /// then map the result. A null payload returns success without opening anything. The
        /// channel is left open, and ExecuteMessaging closes it once the action returns or throws.
        /// </summary>
        private MessagingResult SendDirect(object sms, WhatSends whatSends)
        {
            if (sms == null)
                return MessagingResult.Success();

            MessagingResult res = MessagingResult.Success();
            var channel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.DirectChannel) as IChannel;
            res = channel.Open();
            if (res.Result != Results.Success)
                return res;
            // Platforms[0] is the module's first platform, so the list must hold at least one
            // entry. The phone and callback arguments are null because the direct channel does not
            // use them here.
            res = channel.Send(sms, MainClass.modul.Platforms[0], Token, null, null);
            // WrongModule becomes the module error for both WhatSends values. Other failures are
            // passed back unchanged.
            if (res.Result == Results.WrongModule)
            {
                switch (whatSends)
                {
                    case WhatSends.Setting:
                        return MessagingResult.Error(Resources.Lang_ModuleError);
                    case WhatSends.Command:
                        return MessagingResult.Error(Resources.Lang_ModuleError);
                }
            }
            else if (res.Result != Results.Success)
                return res;
            // A null received list is treated as success. Only an empty but present list becomes
            // the nothing-received error.
            if (res.RecivedMessage != null && res.RecivedMessage.Count == 0)
                return MessagingResult.Error(Resources.Lang_NothingRecive ?? "");
            return res;
        }
        /// <summary>
        /// Same flow as SendDirect, but over the TcpIp channel with the extra true argument to
        /// Send. No null check is made before the channel is opened.
        /// </summary>
        private MessagingResult SendTcp(object sms, WhatSends whatSends)
        {
            MessagingResult res = MessagingResult.Success();
            var channel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIp) as IChannel;
            res = channel.Open();
            if (res.Result != Results.Success)
                return res;
            res = channel.Send(sms, MainClass.modul.Platforms[0], Token, null, null, true);
            if (res.Result == Results.WrongModule)
            {
                switch (whatSends)
                {
                    case WhatSends.Setting:
                        return MessagingResult.Error(Resources.Lang_ModuleError);
                    case WhatSends.Command:
                        return MessagingResult.Error(Resources.Lang_ModuleError);
                }
            }
            else
            if (res.Result != Results.Success)
                return res;
            if (res.RecivedMessage != null && res.RecivedMessage.Count == 0)
                return MessagingResult.Error(Resources.Lang_NothingRecive ?? "");
            return res;
        }

        /// <summary>
        /// Same flow as SendTcp, but over the TcpIpDalnovo channel.
        /// </summary>
        private MessagingResult SendTcpDalnovo(object sms, WhatSends whatSends)
        {
            MessagingResult res = MessagingResult.Success();
            var channel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIpDalnovo) as IChannel;
            res = channel.Open();
            if (res.Result != Results.Success)
                return res;
            res = channel.Send(sms, MainClass.modul.Platforms[0], Token, null, null, true);
            if (res.Result == Results.WrongModule)
            {
                switch (whatSends)
                {
                    case WhatSends.Setting:
                        return MessagingResult.Error(Resources.Lang_ModuleError);
                    case WhatSends.Command:
                        return MessagingResult.Error(Resources.Lang_ModuleError);
                }
            }
            else
            if (res.Result != Results.Success)
                return res;
            if (res.RecivedMessage != null && res.RecivedMessage.Count == 0)
                return MessagingResult.Error(Resources.Lang_NothingRecive ?? "");
            return res;
        }

        /// <summary>
        /// Sends the message map to every configured phone, one phone per channel.Send call, and
        /// reports progress as messages times phones. UserStop, or declining to go on after
        /// WrongModule, stops the loop. An empty reply or another failure marks that phone done and
        /// moves on. After the loop, errors recorded by the parser decide the result.
        /// </summary>
        private MessagingResult SendSmsModem(object sms, WhatSends whatSends)
        {
            // The callback map is cleared even when sms is null, so an empty run leaves no stale
            // entries behind.
            CallBackForModem.Clear();
            if (sms == null)
                return MessagingResult.Success();

            MessagingResult res = MessagingResult.Success();
            var channel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.SmsModem) as IChannel;

            // Every phone gets a fresh empty entry before sending starts, so
            // OnOnceSendMessageModem and SelectedNumberOnOtherTab can index any of them.
            AllTextForOtherTab.Clear();
            foreach (var item in channel.GetPhoneNumbers())
            {
                AllTextForOtherTab.Add(item, string.Empty);
            }

            res = channel.Open();
            if (res.Result != Results.Success)
                return res;

            // The payload must be a Dictionary<int, (string, string)> for this cast to work. For
            // example, 4 phones and 3 messages give TotalSmsCount = 12.
            TotalSmsCount = channel.GetPhoneNumbers().Count * (sms as Dictionary<int, (string, string)>).Count;
            CurrentSmsCountSend = 0;
            // Progress starts at 0 of the total before the first phone is sent to.
            MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
            int idxPhone = 0;
            foreach (var item in channel.GetPhoneNumbers())
            {
                idxPhone++;
                // The callback map is passed in for each phone, and the modem reply handler reads
                // it later under that phone's number.
                res = channel.Send(sms, MainClass.modul.Platforms[0], Token, item, CallBackForModem);
                if (res.Result == Results.UserStop)
                {
                    // Progress jumps to the end of the block for the current phone. With 3
                    // messages and idxPhone 2, it becomes 6.
                    CurrentSmsCountSend = (sms as Dictionary<int, (string, string)>).Count * idxPhone;
                    MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                    return MessagingResult.Error(Resources.STOP);
                }
                else if (res.Result == Results.WrongModule)
                {
                    switch (whatSends)
                    {
                        case WhatSends.Setting:
                            return MessagingResult.Error(Resources.Lang_ModuleError);
                        case WhatSends.Command:
                            DialogResultModul mesRes = DialogResultModul.No;
                            // The dialog runs on the UI dispatcher because this method runs on the
                            // ExecuteMessaging task. Invoke blocks until the user answers, so
                            // mesRes is set before it is checked.
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                mesRes = MainClass.InvokeShowError(Resources.Lang_NoBreakExchenge, CMessageTitle.Confirm, CMessageButton.Ok, CMessageButton.Cancel);
                            }));
                            // A Yes answer marks this phone's block done and continues with the
                            // next phone. Any other answer stops the whole run.
                            if (mesRes == DialogResultModul.Yes)
                            {
                                CurrentSmsCountSend = (sms as Dictionary<int, (string, string)>).Count * idxPhone;
                                MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                                continue;
                            }
                            else
                            {
                                CurrentSmsCountSend = (sms as Dictionary<int, (string, string)>).Count * idxPhone;
                                MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                                return MessagingResult.Error(Resources.STOP);
                            }
                    }
                }
                else
                if (res.RecivedMessage != null && res.RecivedMessage.Count == 0)
                {
                    CurrentSmsCountSend = (sms as Dictionary<int, (string, string)>).Count * idxPhone;
                    MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                    continue;
                }
                else if (res.Result != Results.Success)
                {
                    CurrentSmsCountSend = (sms as Dictionary<int, (string, string)>).Count * idxPhone;
                    MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                    continue;
                }
            }
            // Builds "<phone>: <error>; " for every parsed entry flagged with an error, and
            // returns the whole string as one error.
            StringBuilder sb = new StringBuilder();
            foreach (var item in ParseStatusResponce.StatusDiscCollection)
            {
                if (item.HaveError)
                    sb.Append(item.PhoneNumber + ": " + item.Error + "; ");
            }
            if (sb.Length > 0)
                return MessagingResult.Error(sb.ToString());
            // With no parser errors, the last phone's send result is returned. If that phone's
            // send failed and the loop continued, that failed result is what ExecuteMessaging
            // sees.
            return res;
        }

        /// <summary>
        /// Raised by the modem channel for each reply. Replies for platforms the module does not
        /// list return success untouched. Parsing, counting and text updates run through
        /// Dispatcher.Invoke because they touch bound collections. The call is synchronous, so res
        /// holds the parse result when it is returned.
        /// </summary>
        private MessagingResult OnOnceSendMessageModem(string phone, string Message, int platform)
        {
            MessagingResult res = MessagingResult.Success();
            if (MainClass.modul.Platforms.Contains(platform))
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                                        {
                                            res = ParseStatusResponce.ParseResponce(Message, phone, false);
                                            CurrentSmsCountSend++;

                                            StringBuilder sb = new StringBuilder();

                                            // Rebuilds the phone's text from all its callback
                                            // entries, each written as an "Index: n" line followed
                                            // by Item2 and Item3 on one line. For example, (1,
                                            // "A", "B") gives "Index: 1", then "AB".
                                            foreach (var item in CallBackForModem[phone])
                                            {
                                                sb.AppendLine($"Index: {item.Item1}");
                                                sb.Append(item.Item2);
                                                sb.AppendLine(item.Item3);
                                            }

                                            AllTextForOtherTab[phone] = sb.ToString();

                                            // The visible text is only replaced when this phone is
                                            // the one currently selected on the other tab.
                                            if (SelectedNumberOnOtherTab == phone)
                                                TextForOtherTab = AllTextForOtherTab[phone];

                                            MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                                        }));
                // The 200 ms pause runs on the thread that raised the event, after the UI update
                // has finished.
                Thread.Sleep(200);
            }

            return res;
        }

        /// <summary>
        /// Shared by the direct channel and both TCP channels. It filters by platform in the same
        /// way and only parses the reply, with no progress or other-tab updates.
        /// </summary>
        private MessagingResult OnOnceSendMessageDirect(string phone, string Message, int platform)
        {
            MessagingResult res = MessagingResult.Success();
            if (MainClass.modul.Platforms.Contains(platform))
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    res = ParseStatusResponce.ParseResponce(Message, phone, false);
                }));
                Thread.Sleep(200);
            }

            return res;
        }

        public RelayCommand SendCommandCommand
        {
            get
            {
                // The command parameter is used as the request type when it is a ParamHeaders, and
                // defaults to StatusRequest otherwise. The request is built twice: as a plain list
                // for the direct and TCP channels, and as a one-entry map (key 1, with a label)
                // for the modem.
                return _SendCommandCommand ?? (_SendCommandCommand = new RelayCommand(obj =>
                {
                    ExecuteMessaging(() =>
                    {
                        // The channel is read when the task runs, not when the command is invoked.
                        var currentChannel = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected).Type;
                        MessagingResult res = MessagingResult.Success();
                        ParamHeaders headers = ParamHeaders.StatusRequest;

                        if (obj is ParamHeaders)
                            headers = (ParamHeaders)obj;
                        List<string> toSend = new List<string>();
                        Dictionary<int, (string, string)> toSendModem = new Dictionary<int, (string, string)>();
                        switch (headers)
                        {
                            case ParamHeaders.StatusRequest:
                                {
                                    toSend.Add(TextCreator.GainTextForRequestStatus(MainClass.AccessPassword));
                                    toSendModem.Add(1, (toSend[0], Resources.Param_StatusRequest + ", "));
                                }
                                break;
                            case ParamHeaders.ExtendedStatusRequest:
                                {
                                    toSend.Add(TextCreator.GainTextForRequestStatusModule(MainClass.AccessPassword));
                                    toSendModem.Add(1, (toSend[0], Resources.Param_ExtendedStatusRequest + ", "));
                                }
                                break;
                            case ParamHeaders.ImeiRequest:
                                {
                                    toSend.Add(TextCreator.GainTextForImei(MainClass.AccessPassword));
                                    toSendModem.Add(1, (toSend[0], Resources.Param_ImeiRequest + ", "));
                                }
                                break;
                            case ParamHeaders.IpRequest:
                                {
                                    toSend.Add(TextCreator.GainTextForIp(MainClass.AccessPassword));
                                    toSendModem.Add(1, (toSend[0], Resources.Param_IpRequest + ", "));
                                }
                                break;
                            case ParamHeaders.IccidRequest:
                                {
                                    toSend.Add(TextCreator.GainTextForICCID(MainClass.AccessPassword));
                                    toSendModem.Add(1, (toSend[0], Resources.Param_IccidRequest + ", "));
                                }
                                break;
                            case ParamHeaders.Ipv6Request:
                                {
                                    toSend.Add(TextCreator.GainTextForIpv6(MainClass.AccessPassword));
                                    toSendModem.Add(1, (toSend[0], Resources.Param_Ipv6Request + ", "));
                                }
                                break;
                            // Ipv4Request and any unlisted header add nothing. The empty list and
                            // empty map are still handed to the channel helper below.
                            case ParamHeaders.Ipv4Request:
                                break;
                            default:
                                break;
                        }

                        // The TCP channels get ASCII byte arrays. MasterSim and OnlyText have no
                        // case, so res stays success and the exchange ends as "OK" without
                        // sending.
                        switch (currentChannel)
                        {
                            case SendingChannel.DirectChannel:
                                res = SendDirect(toSend, WhatSends.Command);
                                break;
                            case SendingChannel.TcpIp:
                                res = SendTcp(GetListBytesFromListString(toSend), WhatSends.Command);
                                break;
                            case SendingChannel.TcpIpDalnovo:
                                res = SendTcpDalnovo(GetListBytesFromListString(toSend), WhatSends.Command);
                                break;
                            case SendingChannel.SmsModem:
                                res = SendSmsModem(toSendModem, WhatSends.Command);
                                break;
                        }
                        return res;
                    });
                }));
            }
        }

        /// <summary>
        /// Encodes each string with ASCII, replacing non-ASCII characters with '?'. The list must
        /// be non-null because it is enumerated directly.
        /// </summary>
        private List<byte[]> GetListBytesFromListString(List<string> forSend)
        {
            List<byte[]> fortext = new List<byte[]>();
            foreach (var t in forSend)
            {
                fortext.Add(System.Text.Encoding.ASCII.GetBytes(t));
            }
            return fortext;
        }

        /// <summary>
        /// Validates the active frame before a send or preview, and shows the error and returns
        /// false at the first failure. User mode checks validity first and then emptiness, while
        /// expert mode checks emptiness first. It is called before ExecuteMessaging, on the
        /// command's thread, and shows its dialogs without the dispatcher.
        /// </summary>
        public bool CheckSend(bool checkPass)
        {
            if (!ExpertModeEnabled)
            {
                if (!GSM2FrameVM.CheckValid())
                {
                    MainClass.InvokeShowError(Resources.Lang_ValidateContainError, CMessageTitle.Error, CMessageButton.Ok, CMessageButton.Cancel);
                    return false;
                }
                if (!GSM2FrameVM.CheckNotEmpty())
                {
                    MainClass.InvokeShowError(Resources.Lang_Error_EmptySend, CMessageTitle.Error, CMessageButton.Ok, CMessageButton.Cancel);
                    return false;
                }
                // When checkPass is set and a new password is marked for sending, the user must
                // confirm, and any answer other than Yes cancels the send.
                if (checkPass)
                    if (GSM2FrameVM.NewPasswordSend)
                    {
                        DialogResultModul mesRes = MainClass.InvokeShowError(Resources.Lang_ConfirmChangePassword, CMessageTitle.Confirm, CMessageButton.Ok, CMessageButton.Cancel);
                        if (mesRes != DialogResultModul.Yes)
                            return false;
                    }
            }
            else
            {
                if (!ExpertFrameVM.CheckNotEmpty())
                {
                    MainClass.InvokeShowError(Resources.Lang_Error_EmptySend, CMessageTitle.Error, CMessageButton.Ok, CMessageButton.Cancel);
                    return false;
                }
                if (!ExpertFrameVM.CheckValid())
                {
                    MainClass.InvokeShowError(Resources.Lang_ValidateContainError, CMessageTitle.Error, CMessageButton.Ok, CMessageButton.Cancel);
                    return false;
                }
                // In expert mode the confirm depends on the Send flag of the parameter whose
                // Header is 42. That parameter must exist, because FirstOrDefault would yield
                // null.
                if (checkPass)
                    if (MainClass.model.Parameters.FirstOrDefault(x => x.Header == 42).Send)
                    {
                        DialogResultModul mesRes = MainClass.InvokeShowError(Resources.Lang_ConfirmChangePassword, CMessageTitle.Confirm, CMessageButton.Ok, CMessageButton.Cancel);
                        if (mesRes != DialogResultModul.Yes)
                            return false;
                    }
            }
            return true;
        }

        /// <summary>
        /// команда отправки
        /// </summary>
        public RelayCommand SendSettingCommand
        {
            get
            {
                // The channel is captured when the command is invoked, before validation. Building
                // the text with GetTextForSend happens later, inside the task. MasterSim and
                // OnlyText have no case, so they end as success without sending.
                return _SendSettingCommand ?? (_SendSettingCommand = new RelayCommand(obj =>
                {
                    var currentChannel = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected).Type;

                    if (!CheckSend(true))
                        return;

                    ExecuteMessaging(() =>
                    {
                        MessagingResult res = MessagingResult.Success();
                        switch (currentChannel)
                        {
                            case SendingChannel.DirectChannel:
                                // With converToType true, DirectChannel still gets the direct
                                // text, while the two TCP channels get ASCII byte arrays and
                                // SmsModem gets the message map.
                                res = SendDirect(GetTextForSend(currentChannel, true), WhatSends.Setting);
                                break;
                            case SendingChannel.TcpIp:
                                res = SendTcp(GetTextForSend(currentChannel, true), WhatSends.Setting);
                                break;
                            case SendingChannel.TcpIpDalnovo:
                                res = SendTcpDalnovo(GetTextForSend(currentChannel, true), WhatSends.Setting);
                                break;
                            case SendingChannel.SmsModem:
                                res = SendSmsModem(GetTextForSend(currentChannel, true), WhatSends.Setting);
                                break;
                        }
                        return res;
                    });
                }));
            }
        }

        /// <summary>
        /// команда очистки состояния
        /// </summary>
        public RelayCommand ClearStateCommand
        {
            get
            {
                return _ClearStateCommand ?? (_ClearStateCommand = new RelayCommand(obj =>
                {
                    // Runs synchronously on the command's thread and does not go through
                    // ExecuteMessaging.
                    ParseStatusResponce.Clear();
                }));
            }
        }

        /// <summary>
        /// команда чтения не отправляемых параметров
        /// для лекгого канала
        /// </summary>
        private RelayCommand _ReadSettingCommand;
        public RelayCommand ReadSettingCommand
        {
            get
            {
                // Reads settings in two steps over MainClass.SelectedChannel: a status request to
                // confirm the module, then a read-all request. Each raw reply line that is neither
                // OK nor ERR is written back into the settings with SetTextFromSms. The frames are
                // then refreshed on the UI thread.
                return _ReadSettingCommand ?? (_ReadSettingCommand = new RelayCommand(obj =>
                {
                    ExecuteMessaging(() =>
                    {
                        // The task waits 2 s before the first request. Send only covers the direct
                        // and both TCP channels, and any other channel gets success back without
                        // sending.
                        Thread.Sleep(2000);
                        MessagingResult res = MessagingResult.Success();
                        List<string> toSend = new List<string>();
                        toSend.Add(TextCreator.GainTextForRequestStatus(MainClass.AccessPassword));
                        res = Send(MainClass.SelectedChannel, toSend);
                        // WrongModule asks whether to switch module. Yes calls InvokeChangeModul
                        // with the reply message and the ReadSetting follow-up and returns NotEnd,
                        // so ExecuteMessaging closes the channel without an end notification. No
                        // returns UserStop, which is reported as an error.
                        if (res.Result == Results.WrongModule)
                        {
                            DialogResultModul mesRes = DialogResultModul.No;
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                mesRes = MainClass.InvokeShowError(Resources.Lang_Sw_Module, CMessageTitle.Confirm, CMessageButton.Yes, CMessageButton.No);
                            }));
                            if (mesRes == DialogResultModul.Yes)
                            {
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    MainClass.InvokeChangeModul(res.Message, WhatDoWhenModuleChange.ReadSetting);
                                    // This 200 ms pause runs on the UI thread, inside the
                                    // dispatcher call.
                                    Thread.Sleep(200);
                                }));
                                return MessagingResult.NotEnd();
                            }
                            else
                                return MessagingResult.UserStop();
                        }
                        else if (res.Result != Results.Success)
                            return res;

                        // Clears the raw lines left from the status request, so only the read-all
                        // reply is scanned below. StatusDiscCollection must hold at least one
                        // entry.
                        ParseStatusResponce.StatusDiscCollection[0].IncomeOriginalString.Clear();

                        toSend.Clear();
                        toSend.Add(TextCreator.GainTextForReadSettingAll(MainClass.AccessPassword));
                        res = Send(MainClass.SelectedChannel, toSend);
                        if (res.Result != Results.Success)
                            return res;

                        foreach (var item in ParseStatusResponce.StatusDiscCollection[0].IncomeOriginalString)
                        {
                            // Contains is case-sensitive and matches anywhere in the line. For
                            // example, "OK" and "ERR 5" are skipped, but so would be any setting
                            // line that happens to contain either substring.
                            if (!item.Contains("OK") && !item.Contains("ERR"))
                            {
                                TextCreator.SetTextFromSms(MainClass, item);
                            }
                        }
                        // Cleared again after applying the lines, so a later read starts from an
                        // empty list.
                        ParseStatusResponce.StatusDiscCollection[0].IncomeOriginalString.Clear();
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            ExpertFrameVM.RefreshValues();
                            GSM2FrameVM.RefreshAll();
                        }));
                        return res;
                    });
                }));
            }
        }

        /// <summary>
        /// команда читает все параматры
        /// возвращяющиеся запросом статуса
        /// </summary>
        private RelayCommand _RequestAllCommand;
        public RelayCommand RequestAllCommand
        {
            get
            {
                // Sends a status request, then for the direct and TCP channels reads the first
                // entry's Scope to decide whether to send five follow-up requests in a single
                // call. For any other channel, neither switch sends anything and the command ends
                // as success.
                return _RequestAllCommand ?? (_RequestAllCommand = new RelayCommand(obj =>
                {
                    ExecuteMessaging(() =>
                    {
                        MessagingResult res = MessagingResult.Success();
                        var currentChannel = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected).Type;

                        List<string> toSend = new List<string>();
                        Dictionary<int, (string, string)> toSendModem = new Dictionary<int, (string, string)>();
                        toSend.Add(TextCreator.GainTextForRequestStatus(MainClass.AccessPassword));
                        toSendModem.Add(1, (toSend[0], Resources.Param_StatusRequest + ", "));


                        switch (currentChannel)
                        {
                            case SendingChannel.DirectChannel:
                                res = SendDirect(toSend, WhatSends.Command);
                                break;
                            case SendingChannel.TcpIp:
                                res = SendTcp(GetListBytesFromListString(toSend), WhatSends.Command);
                                break;
                            case SendingChannel.TcpIpDalnovo:
                                res = SendTcpDalnovo(GetListBytesFromListString(toSend), WhatSends.Command);
                                break;
                        }

                        // A failed first request ends the command, except on OnlyText, where only
                        // UserStop ends it.
                        if (res.Result != Results.Success)
                        {
                            if (currentChannel != SendingChannel.OnlyText)
                            {
                                return res;
                            }
                            else
                            {
                                if (res.Result == Results.UserStop)
                                    return res;
                            }
                        }

                        toSend.Clear();
                        toSendModem.Clear();

                        switch (currentChannel)
                        {
                            case SendingChannel.DirectChannel:
                            case SendingChannel.TcpIp:
                            case SendingChannel.TcpIpDalnovo:
                                {
                                    var r = ParseStatusResponce.StatusDiscCollection[0].Scope;

                                    // Follow-ups are sent when V0 is 5 and V1 is at least 22, or
                                    // when V0 is at least 6. For example, 5.22 and 6.0 qualify,
                                    // while 5.21 and 4.30 do not.
                                    if ((r.V0 >= 5 && r.V1 >= 22) || r.V0 >= 6)
                                    {
                                        toSend.Add(TextCreator.GainTextForRequestStatusModule(MainClass.AccessPassword));
                                        toSend.Add(TextCreator.GainTextForImei(MainClass.AccessPassword));
                                        toSend.Add(TextCreator.GainTextForIp(MainClass.AccessPassword));
                                        toSend.Add(TextCreator.GainTextForIpv6(MainClass.AccessPassword));
                                        toSend.Add(TextCreator.GainTextForICCID(MainClass.AccessPassword));
                                    }

                                    // When the scope check fails, the list stays empty and the
                                    // first request's result is returned.
                                    if (toSend.Count > 0)
                                        switch (currentChannel)
                                        {
                                            case SendingChannel.DirectChannel:
                                                res = SendDirect(toSend, WhatSends.Command);
                                                break;
                                            case SendingChannel.TcpIp:
                                                res = SendTcp(GetListBytesFromListString(toSend), WhatSends.Command);
                                                break;
                                            case SendingChannel.TcpIpDalnovo:
                                                res = SendTcpDalnovo(GetListBytesFromListString(toSend), WhatSends.Command);
                                                break;
                                        }
                                }
                                break;
                        }

                        return res;
                    });
                }));
            }
        }

        #endregion
        #endregion
        /// <summary>
        /// обработывает отправку команды
        /// </summary>
        private MessagingResult Send(SendingChannel channel, object send)
        {
            MessagingResult res = MessagingResult.Success();

            // Sends through the read helpers, which pass WrongModule back to the caller instead of
            // turning it into the module error. The TCP cases need send to be a List<string>,
            // because the as-cast gives null otherwise. Unlisted channels return success.
            switch (channel)
            {
                case SendingChannel.TcpIp:
                    res = SendTcpRead(GetListBytesFromListString(send as List<string>));
                    break;
                case SendingChannel.DirectChannel:
                    res = SendDirectRead(send);
                    break;
                case SendingChannel.TcpIpDalnovo:
                    res = SendTcpDalnovoRead(GetListBytesFromListString(send as List<string>));
                    break;
            }
            return res;
        }

        public void ParseAnswer(List<string> answer, string phoneNumb)
        {
            // Parses externally supplied reply strings under the given phone number, inside
            // ExecuteMessaging, so they get the same begin and end notifications and channel close
            // as a real exchange. Parsing here runs on the task thread rather than the dispatcher,
            // and the individual parse results are not used.
            ExecuteMessaging(() =>
            {
                MessagingResult res = MessagingResult.Success();

                foreach (var item in answer)
                {
                    ParseStatusResponce.ParseResponce(item, phoneNumb, false);
                }

                return res;
            });
        }

        /// <summary>
        /// команда отмены
        /// </summary>
        private RelayCommand _Cancel;
        public RelayCommand CancelCommand
        {
            get
            {
                // Cancels and disposes the current source. Cancelling again before a new exchange
                // starts, or before any exchange has run, throws ObjectDisposedException or
                // NullReferenceException, which the catch logs.
                return _Cancel ?? (_Cancel = new RelayCommand(obj =>
                {
                    try
                    {
                        Source.Cancel();
                        Source.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, LogType.ConfiguratorLog, LogsLevel.Error);
                    }
                }));
            }
        }

        private RelayCommand _CreateSms;
        public RelayCommand CreateSmsCommand
        {
            get
            {
                return _CreateSms ?? (_CreateSms = new RelayCommand(obj =>
                {
                    // Only previews the text in a dialog. Nothing is sent.
                    ShowSmsText();

                }));
            }
        }

        /// <summary>
        /// An async void method, so dialog exceptions are not returned to the command. Validation
        /// runs without the password confirm. MasterSim and SmsModem preview the map's text values.
        /// Other channels pass GetTextForSend's result through an as-cast, so ShowSmsTextVM gets
        /// null when that result is not a List&lt;string&gt;.
        /// </summary>
        private async void ShowSmsText()
        {
            if (!CheckSend(false))
                return;

            ShowSmsUserControl showSms = new ShowSmsUserControl();
            ShowSmsTextVM vm;
            if (MainClass.SelectedChannel == SendingChannel.MasterSim || 
                MainClass.SelectedChannel == SendingChannel.SmsModem)
            {
                // MasterSim and SmsModem build message maps, and only the message text (Item1) of
                // each entry is shown.
                var toSendModem = GetTextForSend(MainClass.SelectedChannel, false) as Dictionary<int, (string, string)>;
                List<string> toSendModemOnlyText = new List<string>();
                foreach (var item in toSendModem.Values)
                {
                    toSendModemOnlyText.Add(item.Item1);
                }
                vm = new ShowSmsTextVM(toSendModemOnlyText);
            }
            else
            {
                vm = new ShowSmsTextVM(GetTextForSend(MainClass.SelectedChannel, false) as List<string>);
            }
            showSms.DataContext = vm;
            // Opens the preview in the DialogHost identified as "ExpertFrame". The await ends when
            // the dialog closes, and its result is ignored.
            await DialogHost.Show(showSms, "ExpertFrame");
        }

        /// <summary>
        /// выбранное хранилище смс
        /// </summary>
        private byte _SelectedStorage;
        /// <summary>
        /// Storage index passed to LoadFromStorage by ReadSmsCommand and to ClearSmsStorage by
        /// ClearStorageCommand.
        /// </summary>
        public byte SelectedStorage
        {
            get
            {
                return _SelectedStorage;
            }
            set
            {
                _SelectedStorage = value;
                OnPropertyChanged("SelectedStorage");
            }
        }

        private RelayCommand _readSmsCommand;
        public RelayCommand ReadSmsCommand
        {
            get
            {
                // Opens the selected channel, loads the chosen storage, and writes one received
                // line per text line to the other tab. The Close result becomes the exchange
                // result, and ExecuteMessaging then closes the selected channel again.
                return _readSmsCommand ?? (_readSmsCommand = new RelayCommand(obj =>
                {
                    NewSourceToken();
                    ExecuteMessaging(() =>
                    {
                        IChannel channel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == MainClass.SelectedChannel);
                        MessagingResult result = channel.Open();
                        if (result.Result != Results.Success)
                            return result;
                        result = channel.LoadFromStorage(SelectedStorage,false);
                        if (result.Result != Results.Success)
                            return result;
                        StringBuilder sb = new StringBuilder();
                        foreach (var item in result.RecivedMessage)
                        {
                            sb.AppendLine(item);
                        }
                        // TextForOtherTab is set from the task thread, not through the dispatcher.
                        TextForOtherTab = sb.ToString();
                        return channel.Close();
                    });
                }));
            }
        }

        private RelayCommand _SaveOnSimCommand;
        public RelayCommand SaveOnSimCommand
        {
            get
            {
                // The channel is captured and validated, with the password confirm, on the
                // command's thread. The text is always built for MasterSim, whatever channel is
                // selected. Only the text values of the map are saved, together with the module's
                // FakeNumb.
                return _SaveOnSimCommand ?? (_SaveOnSimCommand = new RelayCommand(obj =>
                {
                    IChannel channel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == MainClass.SelectedChannel);
                    if (!CheckSend(true))
                        return;
                    var toSendModem = GetTextForSend(SendingChannel.MasterSim, true) as Dictionary<int, (string, string)>;
                    List<string> toSendModemOnlyText = new List<string>();
                    foreach (var item in toSendModem.Values)
                    {
                        toSendModemOnlyText.Add(item.Item1);
                    }
                    ExecuteMessaging(() =>
                    {
                        return channel.SaveOnSim(toSendModemOnlyText, MainClass.modul.FakeNumb);
                    });
                }));
            }
        }

        private RelayCommand _LoadFromSimCommand;
        public RelayCommand LoadFromSimCommand
        {
            get
            {
                // Waits 1.5 s, then loads storage 0 with the true flag and expects exactly two
                // entries: the settings text at [0] and a number at [1]. A matching number applies
                // the text. A different number offers a module switch. Any other count closes the
                // channel and returns the SMS-structure error.
                return _LoadFromSimCommand ?? (_LoadFromSimCommand = new RelayCommand(obj =>
                {
                    IChannel channel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == MainClass.SelectedChannel);
                    ExecuteMessaging(() =>
                    {
                        Thread.Sleep(1500);
                        MessagingResult result = channel.Open();
                        if (result.Result != Results.Success)
                            return result;
                        result = channel.LoadFromStorage(0x00, true);
                        if (result.Result != Results.Success)
                            return result;
                        if (result.RecivedMessage.Count == 2)
                        {
                            // The number is compared with the module's FakeNumb. On a match the
                            // text is applied and the user frame refreshed on the task thread, and
                            // both frames are refreshed again below through the dispatcher.
                            if (result.RecivedMessage[1] == MainClass.modul.FakeNumb)
                            {
                                TextCreator.SetTextFromSms(MainClass, result.RecivedMessage[0]);
                                GSM2FrameVM.RefreshAll();
                                channel.Close();
                            }
                            else
                            {
                                DialogResultModul res = DialogResultModul.None;
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    res = MainClass.InvokeShowError(Resources.Lang_ChangeConfigErr, CMessageTitle.Confirm, CMessageButton.Ok, CMessageButton.Cancel);
                                }));
                                // Yes requests a module change using the received number and
                                // returns NotEnd. Any other answer returns UserStop, which is
                                // reported as an error.
                                if (res == DialogResultModul.Yes)
                                {
                                    Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        MainClass.InvokeChangeModul(result.RecivedMessage[1], WhatDoWhenModuleChange.ReadSetting);
                                    }));
                                    channel.Close();
                                    return MessagingResult.NotEnd();
                                }
                                else
                                {
                                    channel.Close();
                                    return MessagingResult.UserStop();
                                }
                            }
                        }
                        else
                        {
                            channel.Close();
                            return MessagingResult.Error(Resources.Lang_Error_SmsStruct);
                        }
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            ExpertFrameVM.RefreshValues();
                            GSM2FrameVM.RefreshAll();
                        }));
                        return channel.Close();
                    });
                }));
            }
        }

        private RelayCommand _ClearStorageCommand;
        public RelayCommand ClearStorageCommand
        {
            get
            {
                // Same flow as ReadSmsCommand, but it clears the chosen storage and shows whatever
                // lines the channel returns.
                return _ClearStorageCommand ?? (_ClearStorageCommand = new RelayCommand(obj =>
                {
                    NewSourceToken();
                    ExecuteMessaging(() =>
                    {
                        IChannel channel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == MainClass.SelectedChannel);
                        MessagingResult result = channel.Open();
                        if (result.Result != Results.Success)
                            return result;
                        result = channel.ClearSmsStorage(SelectedStorage);
                        if (result.Result != Results.Success)
                            return result;
                        StringBuilder sb = new StringBuilder();
                        foreach (var item in result.RecivedMessage)
                        {
                            sb.AppendLine(item);
                        }
                        TextForOtherTab = sb.ToString();
                        return channel.Close();
                    });
                }));
            }
        }

        /// <summary>
        /// Blocks the caller, polling every 100 ms, until the background exchange has finished.
        /// Returns null when the scope could not be read.
        /// </summary>
        public Scsd GetScsd()
        {
            Scsd scopes = null;
            bool done = false;

            // Unlike SendDirect, WrongModule counts as acceptable here for both open and send, and
            // ExecuteMessaging reports it as "OK". The scope is read only when the send gets past
            // those checks, so scopes stays null on any other failure.
            ExecuteMessaging(() =>
            {
                try
                {
                    MessagingResult result = MessagingResult.Success();

                    var channel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.DirectChannel) as IChannel;
                    result = channel.Open();
                    if (result.Result != Results.Success && result.Result != Results.WrongModule)
                        return result;
                    result = channel.Send(new List<string>() { TextCreator.GainTextForRequestStatus(MainClass.AccessPassword) }, MainClass.modul.Platforms[0], Token, null, null);

                    if (result.Result != Results.Success && result.Result != Results.WrongModule)
                        return result;
                    // Takes the scope from the first parsed entry, which the status reply handled
                    // by OnOnceSendMessageDirect is expected to fill.
                    scopes = ParseStatusResponce.StatusDiscCollection[0].Scope;
                    return result;
                }
                finally
                {
                    // done is set in the finally block, so the wait below also ends when the
                    // action throws.
                    done = true;
                }
            });

            // Volatile.Read makes the write made on the task thread visible to this loop.
            while (!Volatile.Read(ref done))
                Thread.Sleep(100);

            return scopes;
        }

        /// <summary>
        /// Same as SendDirect, except that WrongModule comes back unchanged as a non-success
        /// result, so ReadSetting can offer the module switch.
        /// </summary>
        private MessagingResult SendDirectRead(object sms)
        {
            if (sms == null)
                return MessagingResult.Success();

            MessagingResult res = MessagingResult.Success();
            var channel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.DirectChannel) as IChannel;
            res = channel.Open();
            if (res.Result != Results.Success)
                return res;
            res = channel.Send(sms, MainClass.modul.Platforms[0], Token, null, null);
            if (res.Result != Results.Success)
                return res;
            if (res.RecivedMessage != null && res.RecivedMessage.Count == 0)
                return MessagingResult.Error(Resources.Lang_NothingRecive ?? "");
            return res;
        }

        /// <summary>
        /// WrongModule does not return early here. It goes on to the received-list check, so a
        /// WrongModule reply with an empty list becomes the nothing-received error instead.
        /// </summary>
        private MessagingResult SendTcpRead(object sms)
        {
            MessagingResult res = MessagingResult.Success();
            var channel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIp) as IChannel;
            res = channel.Open();
            if (res.Result != Results.Success)
                return res;
            res = channel.Send(sms, MainClass.modul.Platforms[0], Token, null, null, true);
            if (res.Result != Results.Success && res.Result != Results.WrongModule)
                return res;
            if (res.RecivedMessage != null && res.RecivedMessage.Count == 0)
                return MessagingResult.Error(Resources.Lang_NothingRecive ?? "");
            return res;
        }

        /// <summary>
        /// Like SendTcpDalnovo, but any non-success result, WrongModule included, is returned
        /// unchanged.
        /// </summary>
        private MessagingResult SendTcpDalnovoRead(object sms)
        {
            MessagingResult res = MessagingResult.Success();
            var channel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIpDalnovo) as IChannel;
            res = channel.Open();
            if (res.Result != Results.Success)
                return res;
            res = channel.Send(sms, MainClass.modul.Platforms[0], Token, null, null, true);
            if (res.Result != Results.Success)
                return res;
            if (res.RecivedMessage != null && res.RecivedMessage.Count == 0)
                return MessagingResult.Error(Resources.Lang_NothingRecive ?? "");
            return res;
        }
    }
}
