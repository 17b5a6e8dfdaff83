/*
 * Sends command and settings texts to a remote module over the selected channel: a direct link,
 * two TCP variants or an SMS modem. It feeds the answers into ParseStatusResponce and into a
 * per-phone text for the other tab. Each exchange goes through ExecuteMessaging, which runs the
 * work on a background task, sets IsExecute to lock the channel settings, and then closes the
 * selected channel and reports the end to GSM2. Answers arrive through the channels'
 * OnOnceSendMessage events, which LoadEvents attaches and UnloadEvents detaches, and are parsed on
 * the UI dispatcher. The send loops and the answer handlers share the cancellation source, the two
 * SMS counters, numbAndRes and CallBackForModem. A change of the selected channel in GSM2 switches
 * which buttons and tabs are visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using ChannelBase;
using CommunicationModule.ViewModel.ExpertMode;
using CommunicationModule.ViewModel.UserMode;
using GSM2Lib.Parser;
using GSM2Lib.Parser.ViewModel;
using GSM2Lib.Util;
using GSM2Lib.View;
using GSM2Lib.ViewModel.Channel;
using GSM2Lib.ViewModel.ShowSms;
using MaterialDesignThemes.Wpf;
using ModulLib;
using MVVMSupport;
using MyLogger;
using NSwag.Collections;
using ResourcesLib.Properties;


namespace GSM2Lib.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        #region Properties

		ParseStatusResponce _ParseStatusResponce;
        /// <summary>
        /// Set once in the constructor. It supplies Channels, model, modul, AccessPassword,
        /// SelectedChannel and the Invoke* notifications that every command and send helper here
        /// goes through.
        /// </summary>
        GSM2 MainClass { get; set; }
        /// <summary>
        /// Holds the parsed answers. StatusDiscCollection[0] drives the direct and TCP decisions in
        /// RequestAllCommand, ReadSettingCommand and GetScsd, and the per-phone entries drive the
        /// modem error summaries.
        /// </summary>
        public ParseStatusResponce ParseStatusResponce
        {
            get { return _ParseStatusResponce; }
            set { _ParseStatusResponce = value; OnPropertyChanged("ParseStatusResponce"); }
        }

        /// <summary>
        /// Keyed by phone number and passed with every modem Send. OnOnceSendMessageModem reads the
        /// list stored under the answering phone to build its text. SendSmsModem clears it, while
        /// SendSmsModemCommandAll reuses it as the first step left it.
        /// </summary>
        Dictionary<string, System.Collections.Generic.List<(int, string, string)>> CallBackForModem = new Dictionary<string, System.Collections.Generic.List<(int, string, string)>>();
        /// <summary>
        /// Holds the modem Send result for each phone number. SendSmsModem clears it and fills it
        /// with Add, so a number that GetPhoneNumbers yields twice makes Add throw
        /// ArgumentException. SendSmsModemCommandAll sends only to numbers stored here with OK,
        /// then overwrites them by indexer.
        /// </summary>
        Dictionary<string, MessagingResult> numbAndRes = new Dictionary<string, MessagingResult>();

        GSM2Lib.ViewModel.Channel.MainChannelVM _ChannelVM;
        CommunicationModule.ViewModel.ExpertMode.ExpertFrameViewModel _ExpertFrameVM;
        GSM2FrameVM _GSM2FrameVM;
        int _SelectedTabItem;
        bool _IsExecute;
        /// <summary>
        /// Содержит в себе видимость Вкладок
        /// </summary>
        public ObservableDictionary<string, System.Windows.Visibility> TabVisibility { get; set; } = new ObservableDictionary<string, System.Windows.Visibility>()
        {
            { "SendTab", Visibility.Visible },
            { "StateTab", Visibility.Visible },
            { "OtherTab", Visibility.Visible }
        };
        /// <summary>
        /// Содержит в себе видимость кнопок
        /// </summary>
        public ObservableDictionary<string, System.Windows.Visibility> ButtonVisibility { get; set; } = new ObservableDictionary<string, System.Windows.Visibility>()
        {
            { "SimButton", Visibility.Visible },
            { "ReadSetting", Visibility.Visible },
            { "CreateSms", Visibility.Visible },
            { "ShowSms", Visibility.Visible },
            { "ShowSmsDirect", Visibility.Visible },
            { "SendButton", Visibility.Visible },
            { "CancelButton", Visibility.Visible }
        };
        /// <summary>
        /// Has one entry per modem phone number. SendSmsModem resets each entry to an empty string
        /// before sending, and OnOnceSendMessageModem replaces a phone's entry with the formatted
        /// callback lines each time that phone answers.
        /// </summary>
        public ObservableDictionary<string, string> AllTextForOtherTab { get; set; } = new ObservableDictionary<string, string>();
        #endregion

        #region Constructor
        /// <summary>
        /// The four child view models are all built from the same GSM2 instance before RefreshView,
        /// because RefreshView calls one method on each of them. The channel answer events are not
        /// attached here; that happens in LoadEvents.
        /// </summary>
        public MainViewModel(GSM2 obj)
        {
            this.MainClass = obj;
            this.MainClass.OnSelectedChannelChange += ChangeVisibilityWhenChannelChange;
            this.ChannelVM = new Channel.MainChannelVM(MainClass);
            this.ExpertFrameVM = new CommunicationModule.ViewModel.ExpertMode.ExpertFrameViewModel();
            this.ExpertFrameVM.MakeOnLoad(obj, MainClass.model);
            this.GSM2FrameVM = new GSM2FrameVM(this.MainClass);
            this.ParseStatusResponce = new ParseStatusResponce(this.MainClass);
            RefreshView();
        }
        #endregion

        public void LoadEvents()
        {
            // Every one of the four channel types must be present in Channels; FirstOrDefault
            // returns null otherwise, and the subscription throws. Direct, TcpIp and TcpIpDalnovo
            // share one handler. Pair each call with UnloadEvents, because a second LoadEvents
            // makes each answer handled twice.
            MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.SmsModem).OnOnceSendMessage += OnOnceSendMessageModem;
            MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.DirectChannel).OnOnceSendMessage += OnOnceSendMessageDirect;
            MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIpDalnovo).OnOnceSendMessage += OnOnceSendMessageDirect;
            MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIp).OnOnceSendMessage += OnOnceSendMessageDirect;
        }
        /// <summary>
        /// Mirrors LoadEvents handler for handler. Removing a delegate that was never added does
        /// nothing in C#, so this is harmless without a prior LoadEvents, as long as all four
        /// channel types exist.
        /// </summary>
        public void UnloadEvents()
        {
            MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.SmsModem).OnOnceSendMessage -= OnOnceSendMessageModem;
            MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.DirectChannel).OnOnceSendMessage -= OnOnceSendMessageDirect;
            MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIpDalnovo).OnOnceSendMessage -= OnOnceSendMessageDirect;
            MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIp).OnOnceSendMessage -= OnOnceSendMessageDirect;
        }

        #region Event

        /// <summary>
        /// Вызывается когда выбранный канал связи изменился
        /// </summary>
        /// <param name="channel"></param>
        private void ChangeVisibilityWhenChannelChange(ChannelBase.SendingChannel channel)
        {
            // Direct, TcpIp and TcpIpDalnovo all show ReadSetting, ShowSmsDirect, Send and Cancel.
            // SmsModem shows ShowSms, Send and Cancel, MasterSim shows SimButton and ShowSms, and
            // OnlyText shows only CreateSms. A value outside these six leaves the buttons as they
            // were but still reaches ChangeTabVisibility.
            switch (channel)
            {
                case ChannelBase.SendingChannel.SmsModem:
                    ButtonVisibility["SimButton"] = Visibility.Collapsed;
                    ButtonVisibility["ReadSetting"] = Visibility.Collapsed;
                    ButtonVisibility["CreateSms"] = Visibility.Collapsed;
                    ButtonVisibility["ShowSms"] = Visibility.Visible;
                    ButtonVisibility["ShowSmsDirect"] = Visibility.Collapsed;
                    ButtonVisibility["SendButton"] = Visibility.Visible;
                    ButtonVisibility["CancelButton"] = Visibility.Visible;
                    break;
                case ChannelBase.SendingChannel.MasterSim:
                    ButtonVisibility["SimButton"] = Visibility.Visible;
                    ButtonVisibility["ReadSetting"] = Visibility.Collapsed;
                    ButtonVisibility["CreateSms"] = Visibility.Collapsed;
                    ButtonVisibility["ShowSms"] = Visibility.Visible;
                    ButtonVisibility["ShowSmsDirect"] = Visibility.Collapsed;
                    ButtonVisibility["SendButton"] = Visibility.Collapsed;
                    ButtonVisibility["CancelButton"] = Visibility.Collapsed;
                    break;
                case ChannelBase.SendingChannel.OnlyText:
                    ButtonVisibility["SimButton"] = Visibility.Collapsed;
                    ButtonVisibility["ReadSetting"] = Visibility.Collapsed;
                    ButtonVisibility["CreateSms"] = Visibility.Visible;
                    ButtonVisibility["ShowSms"] = Visibility.Collapsed;
                    ButtonVisibility["ShowSmsDirect"] = Visibility.Collapsed;
                    ButtonVisibility["SendButton"] = Visibility.Collapsed;
                    ButtonVisibility["CancelButton"] = Visibility.Collapsed;
                    break;
                case ChannelBase.SendingChannel.DirectChannel:
                    ButtonVisibility["SimButton"] = Visibility.Collapsed;
                    ButtonVisibility["ReadSetting"] = Visibility.Visible;
                    ButtonVisibility["CreateSms"] = Visibility.Collapsed;
                    ButtonVisibility["ShowSms"] = Visibility.Collapsed;
                    ButtonVisibility["ShowSmsDirect"] = Visibility.Visible;
                    ButtonVisibility["SendButton"] = Visibility.Visible;
                    ButtonVisibility["CancelButton"] = Visibility.Visible;
                    break;
                case ChannelBase.SendingChannel.TcpIp:
                    ButtonVisibility["SimButton"] = Visibility.Collapsed;
                    ButtonVisibility["ReadSetting"] = Visibility.Visible;
                    ButtonVisibility["CreateSms"] = Visibility.Collapsed;
                    ButtonVisibility["ShowSms"] = Visibility.Collapsed;
                    ButtonVisibility["ShowSmsDirect"] = Visibility.Visible;
                    ButtonVisibility["SendButton"] = Visibility.Visible;
                    ButtonVisibility["CancelButton"] = Visibility.Visible;
                    break;
                case ChannelBase.SendingChannel.TcpIpDalnovo:
                    ButtonVisibility["SimButton"] = Visibility.Collapsed;
                    ButtonVisibility["ReadSetting"] = Visibility.Visible;
                    ButtonVisibility["CreateSms"] = Visibility.Collapsed;
                    ButtonVisibility["ShowSms"] = Visibility.Collapsed;
                    ButtonVisibility["ShowSmsDirect"] = Visibility.Visible;
                    ButtonVisibility["SendButton"] = Visibility.Visible;
                    ButtonVisibility["CancelButton"] = Visibility.Visible;
                    break;
            }
            // Tabs are switched after the buttons, and ChangeTabVisibility may also move
            // SelectedTabItem off a tab that it hides.
            ChangeTabVisibility(channel);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Обновляет представление
        /// </summary>
        public void RefreshView()
        {
            // Each child reloads from the shared GSM2 state. Called from the constructor, this
            // needs all four children to be assigned already.
            ExpertFrameVM.RefreshValues();
            GSM2FrameVM.RefreshAll();
            ChannelVM.RefreshName();
            ParseStatusResponce.Refresh();
        }

		
        #region Propertyes
        /// <summary>
        /// IsExecute toggles LeftSettingEnable and RightSettingEnable through this view model. The
        /// commands read ChannelNames to find the selected channel, so exactly one entry there
        /// should be selected while an exchange runs.
        /// </summary>
        public GSM2Lib.ViewModel.Channel.MainChannelVM ChannelVM
        {
            get { return _ChannelVM; }
            set { _ChannelVM = value; OnPropertyChanged("ChannelVM"); }
        }
        public CommunicationModule.ViewModel.ExpertMode.ExpertFrameViewModel ExpertFrameVM
        {
            get { return _ExpertFrameVM; }
            set { _ExpertFrameVM = value; OnPropertyChanged("ExpertFrameVM"); }
        }
        /// <summary>
        /// Passed to TextCreator as the source of user-mode values when ExpertModeEnabled is false.
        /// In expert mode null is passed in its place.
        /// </summary>
        public GSM2FrameVM GSM2FrameVM
        {
            get { return _GSM2FrameVM; }
            set { _GSM2FrameVM = value; OnPropertyChanged("GSM2FrameVM"); }
        }
        public bool ExpertModeEnabled
        {
            // Stored in MainClass.model, so GetTextForSend, CheckSend and the senders read the
            // current value at the moment they run. Switching it refreshes the frame that becomes
            // active: the expert frame on true, the user frame on false.
            get { return this.MainClass.model.ExpertModeEnable; }
            set
            {
                this.MainClass.model.ExpertModeEnable = value;
                if (value)
                {
                    ExpertFrameVM.UpdateValues();
                }
                else
                {
                    GSM2FrameVM.RefreshAll();
                }
                OnPropertyChanged("ExpertModeEnabled");
            }
        }
        /// <summary>
        /// An int index compared with the Tabs values. ChangeTabVisibility resets it to 0 (SendTab)
        /// when the tab that is currently selected becomes hidden.
        /// </summary>
        public int SelectedTabItem { get { return this._SelectedTabItem; } set { this._SelectedTabItem = value; OnPropertyChanged("SelectedTabItem"); } }
        #endregion

        #region private Methods
        /// <summary>
        /// Изменяет видимость вкладок
        /// </summary>
        /// <param name="channel"></param>
        private void ChangeTabVisibility(SendingChannel channel)
        {
            // SendTab stays visible for all six listed channels. Each case moves the selection to
            // SendTab if the selected tab becomes hidden. For example, switching to OnlyText while
            // the other tab (2) is selected sets SelectedTabItem to 0. A value that matches no
            // case hits default and changes nothing; the position of default in the switch does
            // not affect matching.
            switch (channel)
            {
                default:
                    break;
                case SendingChannel.SmsModem:
                    this.TabVisibility["SendTab"] = Visibility.Visible;
                    this.TabVisibility["StateTab"] = Visibility.Visible;
                    this.TabVisibility["OtherTab"] = Visibility.Visible;
                    break;
                case SendingChannel.MasterSim:
                    this.TabVisibility["SendTab"] = Visibility.Visible;
                    this.TabVisibility["StateTab"] = Visibility.Collapsed;
                    this.TabVisibility["OtherTab"] = Visibility.Visible;
                    if (this.SelectedTabItem == (int)Tabs.StateTab)
                    {
                        this.SelectedTabItem = (int)Tabs.SendTab;
                    }
                    break;
                case SendingChannel.OnlyText:
                    this.TabVisibility["SendTab"] = Visibility.Visible;
                    this.TabVisibility["StateTab"] = Visibility.Collapsed;
                    this.TabVisibility["OtherTab"] = Visibility.Collapsed;
                    if (this.SelectedTabItem == (int)Tabs.StateTab || this.SelectedTabItem == (int)Tabs.OtherTab)
                    {
                        this.SelectedTabItem = (int)Tabs.SendTab;
                    }
                    break;
                case SendingChannel.DirectChannel:
                    this.TabVisibility["SendTab"] = Visibility.Visible;
                    this.TabVisibility["StateTab"] = Visibility.Visible;
                    this.TabVisibility["OtherTab"] = Visibility.Collapsed;
                    if (this.SelectedTabItem == (int)Tabs.OtherTab)
                    {
                        this.SelectedTabItem = (int)Tabs.SendTab;
                    }
                    break;
                case SendingChannel.TcpIp:
                    this.TabVisibility["SendTab"] = Visibility.Visible;
                    this.TabVisibility["StateTab"] = Visibility.Visible;
                    this.TabVisibility["OtherTab"] = Visibility.Collapsed;
                    if (this.SelectedTabItem == (int)Tabs.OtherTab)
                    {
                        this.SelectedTabItem = (int)Tabs.SendTab;
                    }
                    break;
                case SendingChannel.TcpIpDalnovo:
                    this.TabVisibility["SendTab"] = Visibility.Visible;
                    this.TabVisibility["StateTab"] = Visibility.Visible;
                    this.TabVisibility["OtherTab"] = Visibility.Collapsed;
                    if (this.SelectedTabItem == (int)Tabs.OtherTab)
                    {
                        this.SelectedTabItem = (int)Tabs.SendTab;
                    }
                    break;
            }
        }

        /// <summary>
        /// Указывает выполняется передача или нет
        /// </summary>
        public bool IsExecute
        {
            get { return _IsExecute; }
            set
            {
                _IsExecute = value;
                // Set from the ExecuteMessaging task and from GetScsd. While it is true, both
                // setting panels of ChannelVM are disabled, and GetScsd's wait loop watches it to
                // learn that the exchange has ended.
                if (value)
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
        /// These values act as tab positions for SelectedTabItem: 0 send, 1 state, 2 other.
        /// </summary>
        private enum Tabs
        {
            SendTab = 0,
            StateTab = 1,
            OtherTab = 2
        }
        /// <summary>
        /// Passed to the Send* helpers and the modem loops. In each of them both values lead to the
        /// same handling of a wrong-module answer.
        /// </summary>
        private enum WhatSends
        {
            Setting = 0,
            Command = 1
        }
        /// <summary>
        /// Возвращает текст для отправки
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="converToType">True-Преобразует к типу SMS, False-К типу TypeForSend</param>
        /// <returns></returns>
        private object GetTextForSend(ChannelBase.SendingChannel channel, bool converToType)
        {
            // The result type depends on the channel, and callers cast it. SmsModem and MasterSim
            // give what CreateSmsForPDU returns, used as Dictionary<int, (string, string)>.
            // DirectChannel gives the strings of CreateTextForDirect, used as List<string>. TcpIp
            // and TcpIpDalnovo give List<byte[]> when converToType is true and the strings otherwise.
            // OnlyText gives the result of CreateTextForSms. Any other channel gives null.
            object send = null;
            switch (channel)
            {
                case ChannelBase.SendingChannel.SmsModem:
                    {
                        if (ExpertModeEnabled)
                        {
                            // In expert mode no frame is passed, so TextCreator works from
                            // MainClass and the password alone. Otherwise GSM2FrameVM supplies the
                            // user-mode values. Every case below follows the same pattern.
                            send = TextCreator.CreateSmsForPDU(this.MainClass.AccessPassword, MainClass, null);
                        }
                        else
                        {
                            send = TextCreator.CreateSmsForPDU(this.MainClass.AccessPassword, MainClass, GSM2FrameVM);
                        }
                        break;
                    }
                case ChannelBase.SendingChannel.DirectChannel:
                    {
                        if (ExpertModeEnabled)
                        {
                            send = TextCreator.CreateTextForDirect(this.MainClass.AccessPassword, MainClass, (GSM2FrameVM)null);
                        }
                        else
                        {
                            send = TextCreator.CreateTextForDirect(this.MainClass.AccessPassword, MainClass, GSM2FrameVM);
                        }
                        break;
                    }
                case ChannelBase.SendingChannel.TcpIp:
                    {
                        if (converToType)
                        {
                            // Each text becomes one byte array in list order. Encoding.ASCII
                            // replaces any character outside 0–127 with '?'.
                            List<byte[]> toSend = new System.Collections.Generic.List<byte[]>();
                            if (ExpertModeEnabled)
                            {
                                foreach (string item in TextCreator.CreateTextForDirect(this.MainClass.AccessPassword, MainClass, (GSM2FrameVM)null))
                                {
                                    toSend.Add(Encoding.ASCII.GetBytes(item));
                                }
                                send = toSend;
                            }
                            else
                            {
                                foreach (string item in TextCreator.CreateTextForDirect(this.MainClass.AccessPassword, MainClass, GSM2FrameVM))
                                {
                                    toSend.Add(Encoding.ASCII.GetBytes(item));
                                }
                                send = toSend;
                            }
                        }
                        else
                        {
                            if (ExpertModeEnabled)
                            {
                                send = TextCreator.CreateTextForDirect(this.MainClass.AccessPassword, MainClass, (GSM2FrameVM)null);
                            }
                            else
                            {
                                send = TextCreator.CreateTextForDirect(this.MainClass.AccessPassword, MainClass, GSM2FrameVM);
                            }
                        }
                        break;
                    }
                case ChannelBase.SendingChannel.MasterSim:
                    {
                        if (ExpertModeEnabled)
                        {
                            send = TextCreator.CreateSmsForPDU(this.MainClass.AccessPassword, MainClass, null);
                        }
                        else
                        {
                            send = TextCreator.CreateSmsForPDU(this.MainClass.AccessPassword, MainClass, GSM2FrameVM);
                        }
                        break;
                    }
                case ChannelBase.SendingChannel.TcpIpDalnovo:
                    {
                        if (converToType)
                        {
                            
                            List<byte[]> toSend = new System.Collections.Generic.List<byte[]>();
                            if (ExpertModeEnabled)
                            {
                                foreach (string item in TextCreator.CreateTextForDirect(this.MainClass.AccessPassword, MainClass, (GSM2FrameVM)null))
                                {
                                    toSend.Add(Encoding.ASCII.GetBytes(item));
                                }
                                send = toSend;
                            }
                            else
                            {
                                foreach (string item in TextCreator.CreateTextForDirect(this.MainClass.AccessPassword, MainClass, GSM2FrameVM))
                                {
                                    toSend.Add(Encoding.ASCII.GetBytes(item));
                                }
                                send = toSend;
                            }
                        }
                        else
                        {
                            if (ExpertModeEnabled)
                            {
                                send = TextCreator.CreateTextForDirect(this.MainClass.AccessPassword, MainClass, (GSM2FrameVM)null);
                            }
                            else
                            {
                                send = TextCreator.CreateTextForDirect(this.MainClass.AccessPassword, MainClass, GSM2FrameVM);
                            }
                        }
                        break;
                    }
                case ChannelBase.SendingChannel.OnlyText:
                    {
                        if (ExpertModeEnabled)
                        {
                            send = TextCreator.CreateTextForSms(this.MainClass.AccessPassword, MainClass, null);
                        }
                        else
                        {
                            send = TextCreator.CreateTextForSms(this.MainClass.AccessPassword, MainClass, GSM2FrameVM);
                        }
                        break;
                    }
            }
            return send;
        }
        /// <summary>
        /// Source is null until the first exchange creates one. Each Send helper reads Token when
        /// it calls the channel, so CancelCommand affects only the exchange that uses the current
        /// source.
        /// </summary>
        CancellationTokenSource Source;
        CancellationToken Token;
        /// <summary>
        /// Replaces both fields with a new source. Because ExecuteMessaging calls this at the start
        /// of its task, a token created earlier by a command is superseded by this one.
        /// </summary>
        private void NewSourceToken()
        {
            Source = new CancellationTokenSource();
            Token = Source.Token;
        }
        /// <summary>
        /// Выполняет переданную функцию, отлавливая ошибки
        /// </summary>
        /// <param name="action"></param>
        private void ExecuteMessaging(Func<MessagingResult> action)
        {
            // StartNew returns immediately, so the command handlers never wait for the result.
            // NewSourceToken and InvokeExchangeBegin run before the try, so an exception from them
            // skips the catch and reaches the continuation.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                NewSourceToken();
                MainClass.InvokeExchangeBegin();
                try
                {
                    IsExecute = true;
                    MessagingResult res = action.Invoke();
                    // ThisIsNotEnd closes the channel matching MainClass.SelectedChannel and
                    // clears IsExecute, but it raises no InvokeExchangeEnd.
                    if (res.Result == Results.ThisIsNotEnd)
                    {
                        MainClass.Channels.FirstOrDefault(x => x.ChannelType == MainClass.SelectedChannel).Close();
                        IsExecute = false;
                    }
                    else
                    {
                        // WrongModule is reported as "OK" with the error flag false, exactly like
                        // success. Any other non-OK result reports its own Message with the flag
                        // true. In all three branches IsExecute is cleared first, then the channel
                        // selected in ChannelVM.ChannelNames is closed.
                        if (res.Result == Results.WrongModule)
                        {
                            MainClass.InvokeExchangeEnd("OK", false);
                            IsExecute = false;
                            var currentChannel = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected).Type;
                            MainClass.Channels.FirstOrDefault(x => x.ChannelType == currentChannel).Close();
                        }
                        else
                        {
                            if (res.Result != Results.OK)
                            {
                                MainClass.InvokeExchangeEnd(res.Message, true);
                                IsExecute = false;
                                var currentChannel = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected).Type;
                                MainClass.Channels.FirstOrDefault(x => x.ChannelType == currentChannel).Close();
                            }
                            else
                            {
                                MainClass.InvokeExchangeEnd("OK", false);
                                IsExecute = false;
                                var currentChannel = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected).Type;
                                MainClass.Channels.FirstOrDefault(x => x.ChannelType == currentChannel).Close();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception from the action closes the selected channel, logs the message,
                    // source and stack trace, reports ex.Message as an error and clears IsExecute.
                    // The try covers the whole action, so the continuation below sees only
                    // exceptions thrown outside it, including any thrown by this catch block.
                    var currentChannel = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected).Type;
                    MainClass.Channels.FirstOrDefault(x => x.ChannelType == currentChannel).Close();
                    Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, LogType.ConfiguratorLog, LogsLevel.Error);
                    MainClass.InvokeExchangeEnd(ex.Message, true);
                    IsExecute = false;
                }
            }).ContinueWith((t) =>
            {
                // t.Exception is an AggregateException. Each inner exception repeats the close,
                // report and clear steps; a FormatException reports a fixed text instead of its
                // own message. IsExecute is cleared in both branches so the setting panels unlock
                // and GetScsd's loop ends.
                if (t.Exception != null)
                {
                    foreach (var item in t.Exception.InnerExceptions)
                    {
                        if (item is System.FormatException)
                        {
                            var currentChannel = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected).Type;
                            MainClass.Channels.FirstOrDefault(x => x.ChannelType == currentChannel).Close();
                            MainClass.InvokeExchangeEnd("Неверный ответ от счетчика", true);
                            IsExecute = false;
                        }
                        else
                        {
                            var currentChannel = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected).Type;
                            MainClass.Channels.FirstOrDefault(x => x.ChannelType == currentChannel).Close();
                            MainClass.InvokeExchangeEnd(item.Message, true);
                            IsExecute = false;
                        }
                    }
                }
            });
        }
        #endregion

        #endregion

        #region Вкладка Send
        string _TextForOtherTab;
        /// <summary>
        /// Хранит в себе текст полученный при чтении состояния
        /// </summary>
        public string TextForOtherTab { get { return this._TextForOtherTab; } set { this._TextForOtherTab = value; OnPropertyChanged("TextForOtherTab"); } }
        /// <summary>
        /// Backs SelectedNumberOnOtherTab. Its setter copies AllTextForOtherTab[value] into
        /// TextForOtherTab, so a non-empty value must be a phone number that SendSmsModem has
        /// added. Null or empty leaves the text unchanged.
        /// </summary>
        string _SelectedNumberOnOtherTab;
        /// <summary>
        /// Хранит в себе номер аппарата, для которого выводится состояние
        /// </summary>
        public string SelectedNumberOnOtherTab { get { return this._SelectedNumberOnOtherTab; } set { this._SelectedNumberOnOtherTab = value; if (!string.IsNullOrEmpty(value)) { this.TextForOtherTab = this.AllTextForOtherTab[value]; } OnPropertyChanged("SelectedNumberOnOtherTab"); } }
        /// <summary>
        /// Planned number of modem messages for the current exchange. SendSmsModem sets it to
        /// phones × texts; SendSmsModemCommandAll sets it to the sum of the per-phone request
        /// counts.
        /// </summary>
        int TotalSmsCount;
        /// <summary>
        /// Progress counter. OnOnceSendMessageModem raises it by one per answer on the UI thread,
        /// and the send loops overwrite it after a stopped or failed number. Both counters go to
        /// InvokeProgressChange.
        /// </summary>
        int CurrentSmsCountSend;
        
        /// <summary>
        /// Отправляет DirectChannel, возвращает значение
        /// </summary>
        /// <param name="sms"></param>
        /// <returns></returns>
        private MessagingResult SendDirect(object sms, WhatSends whatSends)
        {
            // sms must be null or a List<string>. Null or an empty list returns success without
            // opening the channel. Any other type makes the as-cast null, so reading Count throws,
            // and ExecuteMessaging catches that.
            MessagingResult res = MessagingResult.Success();
            if (sms == null || (sms as List<string>).Count == 0)
            {
                return res;
            }
            // The channel is looked up by type, not from the current selection, so this helper
            // always talks to the direct channel.
            IChannel temp = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.DirectChannel);
            res = temp.Open();
            if (res.Result != Results.OK)
            {
                return res;
            }
            // The first entry of modul.Platforms is sent as the platform, so that list must not be
            // empty. Token comes from the most recent NewSourceToken.
            res = temp.Send(sms, MainClass.modul.Platforms[0], Token);
           
            // WrongModule becomes an error carrying the module-error text for both Setting and
            // Command. Any other non-OK result is returned unchanged.
            if (res.Result == Results.WrongModule)
            {
                switch (whatSends)
                {
                    case WhatSends.Setting:
                        return MessagingResult.Error(Resources.Lang_ModuleError);
                    case WhatSends.Command:
                        return MessagingResult.Error(Resources.Lang_ModuleError);
                    default:
                        break;
                }
            }
            else
            {
                if (res.Result != Results.OK)
                {
                    return res;
                }
            }
            // A successful answer with a non-null but empty RecivedMessage becomes a
            // nothing-received error, while a null RecivedMessage counts as success. The ??
            // substitutes an empty string for a null resource text.
            if (res.RecivedMessage != null)
            {
                if (res.RecivedMessage.Count == 0)
                {
                    return MessagingResult.Error(Resources.Lang_NothingRecive ?? "");
                }
            }
            return res;
        }
        /// <summary>
        /// Отправляет TCP IP, возвращает результат отправки
        /// </summary>
        /// <param name="sms"></param>
        private MessagingResult SendTcp(object sms, WhatSends whatSends)
        {
            // Same steps as SendDirect, but on the TcpIp channel and with no null or empty check.
            // sms goes to the channel as given; here it is always a List<byte[]>.
            MessagingResult res = MessagingResult.Success();
            IChannel temp = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIp);
            res = temp.Open();
            if (res.Result != Results.OK)
            {
                return res;
            }

            res = temp.Send(sms, MainClass.modul.Platforms[0], Token);
            if (res.Result == Results.WrongModule)
            {
                switch (whatSends)
                {
                    case WhatSends.Setting:
                        return MessagingResult.Error(Resources.Lang_ModuleError);
                    case WhatSends.Command:
                        return MessagingResult.Error(Resources.Lang_ModuleError);
                    default:
                        break;
                }
            }
            else
            {
                if (res.Result != Results.OK)
                {
                    return res;
                }
            }
            if (res.RecivedMessage != null)
            {
                if (res.RecivedMessage.Count == 0)
                {
                    return MessagingResult.Error(Resources.Lang_NothingRecive ?? "");
                }
            }
            return res;
        }
        /// <summary>
        /// Отправляет TCP IP, возвращает результат отправки
        /// </summary>
        /// <param name="sms"></param>
        private MessagingResult SendTcpDalnovo(object sms, WhatSends whatSends)
        {
            // Same sequence as SendTcp, on the TcpIpDalnovo channel: open, send with the first
            // platform, map WrongModule to the module error, reject an empty answer list.
            MessagingResult res = MessagingResult.Success();
            IChannel temp = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIpDalnovo);
            res = temp.Open();
            if (res.Result != Results.OK)
            {
                return res;
            }

            res = temp.Send(sms, MainClass.modul.Platforms[0], Token);
            if (res.Result == Results.WrongModule)
            {
                switch (whatSends)
                {
                    case WhatSends.Setting:
                        return MessagingResult.Error(Resources.Lang_ModuleError);
                    case WhatSends.Command:
                        return MessagingResult.Error(Resources.Lang_ModuleError);
                    default:
                        break;
                }
            }
            else
            {
                if (res.Result != Results.OK)
                {
                    return res;
                }
            }
            if (res.RecivedMessage != null)
            {
                if (res.RecivedMessage.Count == 0)
                {
                    return MessagingResult.Error(Resources.Lang_NothingRecive ?? "");
                }
            }
            return res;
        }
        /// <summary>
        /// Отправляет Через СМС-модем
        /// </summary>
        /// <param name="sms">Тексты, которые будут отправлены. Первым стоит тексты с параметрами</param>
        private MessagingResult SendSmsModem(object sms, WhatSends whatSends)
        {
            // Both shared maps are cleared first, even when sms is null, so a later
            // SendSmsModemCommandAll sees only numbers from this call.
            numbAndRes.Clear();
            CallBackForModem.Clear();
            if (sms == null)
            {
                return MessagingResult.Success();
            }
            MessagingResult res = MessagingResult.Success();
            IChannel temp = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.SmsModem);
            // Every modem phone number gets an empty entry before any answer arrives, so
            // OnOnceSendMessageModem and SelectedNumberOnOtherTab can index the dictionary by
            // phone.
            this.AllTextForOtherTab.Clear();
            foreach (var item in temp.GetPhoneNumbers())
            {
                this.AllTextForOtherTab.Add(item, string.Empty);
            }
            res = temp.Open();
            if (res.Result != Results.OK)
            {
                return res;
            }
            // sms must be a Dictionary<int, (string, string)>, because the as-cast is dereferenced
            // here. Example: 3 phone numbers and 2 texts give TotalSmsCount 6 and progress 0 of 6.
            TotalSmsCount = temp.GetPhoneNumbers().Count * (sms as System.Collections.Generic.Dictionary<int, (string, string)>).Count;
            CurrentSmsCountSend = 0;
            MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
            int count = 0;
            // The same dictionary is sent to each number in turn, and each result is stored in
            // numbAndRes. A failed number does not end the loop; only UserStop, or Yes on the
            // wrong-module prompt, ends it early.
            foreach (var number in temp.GetPhoneNumbers())
            {
                count++;
                res = temp.Send(sms, MainClass.modul.Platforms[0], Token, number, CallBackForModem);
                numbAndRes.Add(number, res);
                if (res.Result == Results.UserStop)
                {
                    // On a stop, progress jumps to texts × numbers handled so far. With 2 texts,
                    // stopping at the second number reports 4 of 6.
                    CurrentSmsCountSend = (sms as System.Collections.Generic.Dictionary<int, (string, string)>).Count * count;
                    MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                    return MessagingResult.Error(Resources.STOP);
                }
                if (res.Result == Results.WrongModule)
                {
                    // Both kinds of send prompt the user, naming the number, through
                    // Dispatcher.Invoke because this loop runs on the ExecuteMessaging task. Yes
                    // ends the exchange with the STOP text; any other answer skips to the next
                    // number.
                    switch (whatSends)
                    {
                        case WhatSends.Setting:
                            DialogResultModul mesRes = DialogResultModul.No;
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                string temp2 = Resources.Lang_NoBreakExchengeFirst + " " + number + ", " + Resources.Lang_NoBreakExchenge;
                                mesRes = MainClass.InvokeShowError(temp2, CMessageTitle.Confirm,
                                    CMessageButton.Yes, CMessageButton.No);
                            });
                            if (mesRes == DialogResultModul.Yes)
                            {
                                CurrentSmsCountSend = (sms as System.Collections.Generic.Dictionary<int, (string, string)>).Count * count;
                                MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                                return MessagingResult.Error(Resources.STOP);
                            }
                            else
                            {
                                CurrentSmsCountSend = (sms as System.Collections.Generic.Dictionary<int, (string, string)>).Count * count;
                                MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                                continue;
                            }
                        case WhatSends.Command:
                            DialogResultModul mesRes1 = DialogResultModul.No;
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                string temp2 = Resources.Lang_NoBreakExchengeFirst + " " + number + ", " + Resources.Lang_NoBreakExchenge;
                                mesRes1 = MainClass.InvokeShowError(temp2, CMessageTitle.Confirm,
                                     CMessageButton.Yes, CMessageButton.No);
                            });
                            if (mesRes1 == DialogResultModul.Yes)
                            {
                                CurrentSmsCountSend = (sms as System.Collections.Generic.Dictionary<int, (string, string)>).Count * count;
                                MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                                return MessagingResult.Error(Resources.STOP);
                            }
                            else
                            {
                                CurrentSmsCountSend = (sms as System.Collections.Generic.Dictionary<int, (string, string)>).Count * count;
                                MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                                continue;
                            }
                        default:
                            break;
                    }
                }
                else
                {
                    if (res.Result != Results.OK)
                    {
                        CurrentSmsCountSend = (sms as System.Collections.Generic.Dictionary<int, (string, string)>).Count * count;
                        MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                        continue;
                    }
                }
                // When the answer list is present but empty, progress is moved to the end of this
                // number, since no answer event raised it.
                if (res.RecivedMessage != null)
                {
                    if (res.RecivedMessage.Count == 0)
                    {
                        CurrentSmsCountSend = (sms as System.Collections.Generic.Dictionary<int, (string, string)>).Count * count;
                        MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                    }
                    else if (res.Result != Results.OK)
                    {
                        CurrentSmsCountSend = (sms as System.Collections.Generic.Dictionary<int, (string, string)>).Count * count;
                        MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                    }
                }
            }
            // The final result comes from the parsed status entries, not from numbAndRes. Each
            // entry with HaveError adds "phone: error; ", and a non-empty text is returned as an
            // error. For example, an error E on phone P gives "P: E; ". Otherwise the last
            // number's result is returned.
            StringBuilder resString = new StringBuilder();
            foreach (var item in this.ParseStatusResponce.StatusDiscCollection)
            {
                if (item.HaveError)
                {
                    resString.Append(item.PhoneNumber + ": " + item.Error + "; ");
                }
            }
            if (resString.Length > 0)
            {
                return MessagingResult.Error(resString.ToString());
            }
            return res;
        }

        /// <summary>
        /// Отправляет Через СМС-модем
        /// </summary>
        private MessagingResult SendSmsModemCommandAll(ParseStatusResponce statusResponce, WhatSends whatSends)
        {
            // Second step of RequestAllCommand on the modem. It picks follow-up requests for each
            // phone from the status parsed in the first step, and only for numbers whose
            // first-step result in numbAndRes was OK.
            MessagingResult res = MessagingResult.Success();
            IChannel temp = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.SmsModem);
            res = temp.Open();
            if (res.Result != Results.OK)
            {
                return res;
            }
            Dictionary<string, Dictionary<int, (string, string)>> commands = new Dictionary<string, Dictionary<int, (string, string)>>();

            foreach (var item in statusResponce.StatusDiscCollection)
            {
                if (numbAndRes.ContainsKey(item.PhoneNumber) && numbAndRes[item.PhoneNumber].Result == Results.OK)
                {
                    // Is4_7 entries get four requests under keys 2 to 5: extended status, IMEI, IP
                    // and ICCID. Other entries get only the ICCID request, and only when Scope has
                    // V0 ≥ 4, or V0 = 3 with V1 ≥ 1. For example, 3.0 gets none, while 3.1 and 4.0
                    // get one. Numbers with no requests are left out.
                    if (item.Is4_7)
                    {
                        Dictionary<int, (string, string)> temp2 = new Dictionary<int, (string, string)>();
                        temp2.Add(2, (TextCreator.GainTextForRequestStatusModule(this.MainClass.AccessPassword), $"{ Resources.Param_ExtendedStatusRequest}, "));
                        temp2.Add(3, (TextCreator.GainTextForImei(this.MainClass.AccessPassword), $"{Resources.Param_ImeiRequest}, "));
                        temp2.Add(4, (TextCreator.GainTextForIp(this.MainClass.AccessPassword), $"{Resources.Param_IpRequest}, "));
                        temp2.Add(5, (TextCreator.GainTextForICCID(this.MainClass.AccessPassword), $"{Resources.Param_IccidRequest}, "));
                        commands.Add(item.PhoneNumber, temp2);
                    }
                    else
                    {
                        Scsd scsd = item.Scope;
                        if ((scsd.V0 >= 3 && scsd.V1 >= 1) || scsd.V0 >= 4)
                        {
                            Dictionary<int, (string, string)> temp2 = new Dictionary<int, (string, string)>();
                            temp2.Add(2, (TextCreator.GainTextForICCID(this.MainClass.AccessPassword), $"{Resources.Param_IccidRequest}, "));
                            commands.Add(item.PhoneNumber, temp2);
                        }
                    }
                }
            }
            // The total is the sum of the request counts. Two Is4_7 numbers and one at 3.1 give 4
            // + 4 + 1 = 9.
            TotalSmsCount = 0;
            foreach (var item in commands)
            {
                TotalSmsCount += item.Value.Count;
            }
            CurrentSmsCountSend = 0;
            MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
            int count = 0;
            foreach (var number in commands)
            {
                count++;
                // numbAndRes is overwritten per number. The summary below therefore reflects this
                // step for these numbers and the first step for all the others.
                res = temp.Send(number.Value, MainClass.modul.Platforms[0], Token, number.Key, CallBackForModem);
                numbAndRes[number.Key] = res;
                if (res.Result == Results.UserStop)
                {
                    // Progress is set to this number's request count times the numbers handled so
                    // far. With 4 requests per number, stopping at the second number reports 8.
                    CurrentSmsCountSend = number.Value.Count * count;
                    MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                    return MessagingResult.Error(Resources.STOP);
                }
                if (res.Result == Results.WrongModule)
                {
                    switch (whatSends)
                    {
                        case WhatSends.Setting:
                            DialogResultModul mesRes = DialogResultModul.No;
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                string temp2 = $"{ResourcesLib.Properties.Resources.Lang_NoBreakExchengeFirst} {number.Key}, {ResourcesLib.Properties.Resources.Lang_NoBreakExchenge}";
                                mesRes = MainClass.InvokeShowError(temp2, CMessageTitle.Confirm,
                                     CMessageButton.Yes, CMessageButton.No);
                            });
                            if (mesRes == DialogResultModul.Yes)
                            {
                                CurrentSmsCountSend = number.Value.Count * count;
                                MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                                return MessagingResult.Error(Resources.STOP);
                            }
                            else
                            {
                                CurrentSmsCountSend = number.Value.Count * count;
                                MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                                continue;
                            }
                        case WhatSends.Command:
                            DialogResultModul mesRes1 = DialogResultModul.No;
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                string temp2 = $"{ResourcesLib.Properties.Resources.Lang_NoBreakExchengeFirst} {number.Key}, {ResourcesLib.Properties.Resources.Lang_NoBreakExchenge}";
                                mesRes1 = MainClass.InvokeShowError(temp2, CMessageTitle.Confirm,
                                     CMessageButton.Yes, CMessageButton.No);
                            });
                            if (mesRes1 == DialogResultModul.Yes)
                            {
                                CurrentSmsCountSend = number.Value.Count * count;
                                MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                                return MessagingResult.Error(Resources.STOP);
                            }
                            else
                            {
                                CurrentSmsCountSend = number.Value.Count * count;
                                MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                                continue;
                            }
                        default:
                            break;
                    }
                }
                else
                {
                    if (res.Result != Results.OK)
                    {
                        CurrentSmsCountSend = number.Value.Count * count;
                        MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                        continue;
                    }
                }

                if (res.RecivedMessage != null)
                {
                    if (res.RecivedMessage.Count == 0)
                    {
                        CurrentSmsCountSend = number.Value.Count * count;
                        MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                    }
                    else if (res.Result != Results.OK)
                    {
                        CurrentSmsCountSend = number.Value.Count * count;
                        MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                    }
                }
            }
            // Every non-OK entry of numbAndRes is listed with its Message. Parsed errors are added
            // only for numbers with no entry or an OK one, so a failed send is not also listed as
            // a parse error. Only when nothing is listed is the modem channel closed here, and its
            // Close result becomes the result.
            StringBuilder resString = new StringBuilder();
            foreach (var item in numbAndRes)
            {
                if (item.Value.Result != Results.OK)
                {
                    resString.Append(item.Key + ": " + item.Value.Message + "; ");
                }
            }
            foreach (var item in this.ParseStatusResponce.StatusDiscCollection)
            {
                if (!numbAndRes.ContainsKey(item.PhoneNumber) || numbAndRes[item.PhoneNumber].Result == Results.OK)
                {
                    if (item.HaveError)
                    {
                        resString.Append(item.PhoneNumber + ": " + item.Error + "; ");
                    }
                }
            }
            if (resString.Length > 0)
            {
                return MessagingResult.Error(resString.ToString());
            }
            else
            {
                res = temp.Close();
                return res;
            }
        }
        /// <summary>
        /// Срабатывает когда отправлено в один телефон
        /// </summary>
        private MessagingResult OnOnceSendMessageModem(string phone, string Message, int platform)
        {
            MessagingResult res = MessagingResult.Success();
            // Answers from a platform not in modul.Platforms are ignored and success is returned.
            // Dispatcher.Invoke blocks the raising thread until the UI work is done, so res
            // already holds the parse result on return.
            if (MainClass.modul.Platforms.Contains(platform))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    res = ParseStatusResponce.ParseResponce(Message, phone);
                    CurrentSmsCountSend++;

                    StringBuilder newValue = new StringBuilder();
                    // CallBackForModem must hold a list for this phone, or the indexer throws
                    // KeyNotFoundException inside the dispatcher call. Each entry is written as
                    // "Index: n" on one line, then Item2 and Item3 together on the next; (2, "A",
                    // "B") gives "Index: 2" and "AB".
                    foreach (var item in CallBackForModem[phone])
                    {
                        newValue.AppendLine($"Index: {item.Item1}");
                        newValue.Append(item.Item2);
                        newValue.AppendLine(item.Item3);
                    }
                    this.AllTextForOtherTab[phone] = newValue.ToString();
                    // Only the phone that is currently shown updates the visible text. The other
                    // phones wait in AllTextForOtherTab until they are selected.
                    if (this.SelectedNumberOnOtherTab == phone)
                    {
                        this.TextForOtherTab = this.AllTextForOtherTab[phone];
                    }
                    MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                });
                // The 200 ms pause runs on the thread that raised the event, after the UI work has
                // finished.
                System.Threading.Thread.Sleep(200);
            }
            return res;
        }
        /// <summary>
        /// Срабатывает когда отправлено в один телефон
        /// </summary>
        private MessagingResult OnOnceSendMessageDirect(string phone, string Message, int platform)
        {
            // Shared by the direct channel and both TCP channels. It uses the same platform filter
            // as the modem handler but only parses, without a counter or per-phone text.
            MessagingResult res = MessagingResult.Success();
            if (MainClass.modul.Platforms.Contains(platform))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    res = ParseStatusResponce.ParseResponce(Message, phone);
                });
                System.Threading.Thread.Sleep(200);
            }
            return res;
        }
        #endregion

        #region SendCommand
        RelayCommand _SendCommandCommand;
        public RelayCommand SendCommandCommand
        {
            get
            {
                if (_SendCommandCommand == null)
                {
                    // obj selects the request: a ParamHeaders value, or StatusRequest for anything
                    // else, null included. No CheckSend runs before this exchange.
                    _SendCommandCommand = new RelayCommand(obj =>
                    {
                        ExecuteMessaging(() =>
                        {
                            MessagingResult message = MessagingResult.Success();
                            // Read inside the background task. One entry of ChannelNames must be
                            // selected, otherwise .Type on the null result throws.
                            var currentChannel = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected).Type;
                            ParamHeaders whatSend = ParamHeaders.StatusRequest;
                            if (obj is ParamHeaders)
                            {
                                ParamHeaders flag = (ParamHeaders)obj;
                                whatSend = flag;
                            }
                            List<string> tempSend = new List<string>();
                            Dictionary<int, (string, string)> commandSmsModem = new Dictionary<int, (string, string)>();
                            switch (whatSend)
                            {
                                case ParamHeaders.StatusRequest:
                                    {
                                        tempSend.Add(TextCreator.GainTextForRequestStatus(this.MainClass.AccessPassword));
                                        // The same text is kept twice: in tempSend for the direct
                                        // and TCP helpers, and under key 1 in commandSmsModem with
                                        // a label for the modem loop.
                                        commandSmsModem.Add(1, (tempSend[0], $"{Resources.Param_StatusRequest}, "));
                                        break;
                                    }
                                case ParamHeaders.ExtendedStatusRequest:
                                    {
                                        tempSend.Add(TextCreator.GainTextForRequestStatusModule(this.MainClass.AccessPassword));
                                        commandSmsModem.Add(1, (tempSend[0], $"{Resources.Param_ExtendedStatusRequest}, "));
                                        break;
                                    }
                                case ParamHeaders.ImeiRequest:
                                    {
                                        tempSend.Add(TextCreator.GainTextForImei(this.MainClass.AccessPassword));
                                        commandSmsModem.Add(1, (tempSend[0], $"{Resources.Param_ImeiRequest}, "));
                                        break;
                                    }
                                case ParamHeaders.IpRequest:
                                    {
                                        tempSend.Add(TextCreator.GainTextForIp(this.MainClass.AccessPassword));
                                        commandSmsModem.Add(1, (tempSend[0], $"{Resources.Param_IpRequest}, "));
                                        break;
                                    }
                                case ParamHeaders.IccidRequest:
                                    {
                                        tempSend.Add(TextCreator.GainTextForICCID(this.MainClass.AccessPassword));
                                        commandSmsModem.Add(1, (tempSend[0], $"{Resources.Param_IccidRequest}, "));
                                        break;
                                    }
                                // Other headers leave both collections empty. SendDirect then
                                // returns success without opening, while SendTcp, SendTcpDalnovo
                                // and SendSmsModem still open their channel and call Send with the
                                // empty collection.
                                default:
                                    break;
                            }
                            // MasterSim and OnlyText fall to default, so the exchange ends with
                            // the initial success and sends nothing.
                            switch (currentChannel)
                            {
                                case SendingChannel.DirectChannel:
                                    {
                                        message = SendDirect(tempSend, WhatSends.Command);
                                        break;
                                    }
                                case SendingChannel.TcpIp:
                                    {
                                        message = SendTcp(GetListBytesFromListString(tempSend), WhatSends.Command);
                                        break;
                                    }
                                case SendingChannel.TcpIpDalnovo:
                                    {
                                        message = SendTcpDalnovo(GetListBytesFromListString(tempSend), WhatSends.Command);
                                        break;
                                    }
                                case SendingChannel.SmsModem:
                                    {
                                        message = SendSmsModem(commandSmsModem, WhatSends.Command);
                                        break;
                                    }
                                default:
                                    break;
                            }
                            return message;
                        });

                    });
                }
                return _SendCommandCommand;
            }
        }

        /// <summary>
        /// Получает список байт из списка строк
        /// </summary>
        private List<byte[]> GetListBytesFromListString(List<string> forSend)
        {
            // One ASCII array per string, in the same order. forSend must not be null, so Send's
            // as-cast needs a List<string>. Characters outside 0–127 become '?'.
            List<byte[]> toSend = new System.Collections.Generic.List<byte[]>();

            foreach (var item in forSend)
            {
                toSend.Add(Encoding.ASCII.GetBytes(item));
            }
            return (toSend);
        }
        #endregion

        #region Отправка Настроек
        RelayCommand _SendSettingCommand;
        public RelayCommand SendSettingCommand
        {
            get
            {
                if (_SendSettingCommand == null)
                {
                    _SendSettingCommand = new RelayCommand(obj =>
                    {
                        // The channel and CheckSend are evaluated on the UI thread before the task
                        // starts. Its prompts therefore appear before any exchange, and a failed
                        // check starts nothing.
                        var currentChannel = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected).Type;

                        if (!CheckSend(true, true))
                        {
                            return;
                        }
                        ExecuteMessaging(() =>
                        {
                            MessagingResult message = MessagingResult.Success();
                            switch (currentChannel)
                            {
                                case ChannelBase.SendingChannel.DirectChannel:
                                    {
                                        // With converToType true, GetTextForSend gives
                                        // List<string> for direct, List<byte[]> for both TCP
                                        // channels and the dictionary that SendSmsModem casts for
                                        // the modem, matching what each helper expects. MasterSim
                                        // and OnlyText send nothing here.
                                        message = SendDirect(GetTextForSend(currentChannel, true), WhatSends.Setting);
                                        break;
                                    }
                                case ChannelBase.SendingChannel.TcpIp:
                                    {
                                        message = SendTcp(GetTextForSend(currentChannel, true), WhatSends.Setting);
                                        break;
                                    }
                                case ChannelBase.SendingChannel.TcpIpDalnovo:
                                    {
                                        message = SendTcpDalnovo(GetTextForSend(currentChannel, true), WhatSends.Setting);
                                        break;
                                    }
                                case ChannelBase.SendingChannel.SmsModem:
                                    {
                                        message = SendSmsModem(GetTextForSend(currentChannel, true), WhatSends.Setting);
                                        break;
                                    }
                                default:
                                    break;
                            }
                            return message;
                        });
                    });
                }
                return _SendSettingCommand;
            }
        }
        #endregion

        #region Очистить Состояние
        RelayCommand _ClearStateCommand;
        public RelayCommand ClearStateCommand
        {
            get
            {
                if (_ClearStateCommand == null)
                {
                    _ClearStateCommand = new RelayCommand(obj =>
                    {
                        // Runs on the UI thread with no exchange. AllTextForOtherTab and
                        // TextForOtherTab are not touched.
                        ParseStatusResponce.Clear();
                    });
                }
                return _ClearStateCommand;
            }
        }
        private int count = 0;
        #endregion

        #region Прочитать настройки
        RelayCommand _ReadSettingCommand;
        public RelayCommand ReadSettingCommand
        {
            get
            {
                if (_ReadSettingCommand == null)
                {
                    _ReadSettingCommand = new RelayCommand(obj =>
                    {
                        ExecuteMessaging(() =>
                        {
                            // The task pauses 2 s before the first request, while IsExecute is
                            // already true.
                            System.Threading.Thread.Sleep(2000);
                            MessagingResult message = MessagingResult.Success();

                            List<string> tempSend = new List<string>();
                            tempSend.Add(TextCreator.GainTextForRequestStatus(this.MainClass.AccessPassword));
                            // Send handles only the direct and the two TCP channels. For any other
                            // selected channel it returns success without sending, and the steps
                            // below run on whatever StatusDiscCollection[0] already holds.
                            message = Send(MainClass.SelectedChannel, tempSend);
                            // A wrong-module answer prompts the user. On Yes, InvokeChangeModul
                            // receives message.Message and the ReadSetting action on the UI
                            // thread; the 200 ms pause inside that call also holds the UI thread.
                            if (message.Result == Results.WrongModule)
                            {
                                DialogResultModul mesRes = DialogResultModul.No;
                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {
                                    mesRes = MainClass.InvokeShowError(Resources.Lang_Sw_Module, CMessageTitle.Confirm,
                                         CMessageButton.Yes, CMessageButton.No);
                                });

                                if (mesRes == DialogResultModul.Yes)
                                {
                                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        MainClass.InvokeChangeModul(message.Message, WhatDoWhenModuleChange.ReadSetting, null, null, null, null);
                                        System.Threading.Thread.Sleep(200);
                                    });
                                    return MessagingResult.NotEnd();
                                }
                                else
                                {
                                    return MessagingResult.UserStop();
                                }
                            }
                            else
                            {
                                if (message.Result != Results.OK)
                                {
                                    return message;
                                }
                            }
                            // StatusDiscCollection must have at least one entry. The list is
                            // cleared so that the loop below reads only what was stored during the
                            // read-all exchange.
                            ParseStatusResponce.StatusDiscCollection[0].IncomeOriginalString.Clear();
                            tempSend.Clear();
                            tempSend.Add(TextCreator.GainTextForReadSettingAll(this.MainClass.AccessPassword));
                            message = Send(MainClass.SelectedChannel, tempSend);
                            if (message.Result != Results.OK)
                            {
                                return message;
                            }
                            // Contains is a substring test, so any line with OK or ERR anywhere in
                            // it is skipped. Every other line is applied to the model by
                            // SetTextFromSms in arrival order.
                            foreach (var item in ParseStatusResponce.StatusDiscCollection[0].IncomeOriginalString)
                            {
                                if (item.Contains("OK") || item.Contains("ERR"))
                                {
                                    continue;
                                }
                                else
                                {
                                    TextCreator.SetTextFromSms(MainClass, item);
                                }
                            }
                            // The list is cleared again after use, then both frames reload from
                            // the updated model on the UI thread.
                            ParseStatusResponce.StatusDiscCollection[0].IncomeOriginalString.Clear();
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                ExpertFrameVM.RefreshValues();
                                GSM2FrameVM.RefreshAll();
                            });
                            return message;
                        });
                    });
                }
                return _ReadSettingCommand;
            }
        }
        #endregion

        #region Запросить все
        RelayCommand _RequestAllCommand;
        public RelayCommand RequestAllCommand
        {
            get
            {
                if (_RequestAllCommand == null)
                {
                    _RequestAllCommand = new RelayCommand(obj =>
                    {
                        // Two steps run in one task. A status request goes first, and its parsed
                        // reply decides which further requests the second step sends.
                        ExecuteMessaging(() =>
                        {
                            MessagingResult message = MessagingResult.Success();
                            var currentChannel = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected).Type;

                            List<string> tempSend = new List<string>();
                            Dictionary<int, (string, string)> commandSmsModem = new Dictionary<int, (string, string)>();
                            tempSend.Add(TextCreator.GainTextForRequestStatus(MainClass.AccessPassword));
                            commandSmsModem.Add(1, (tempSend[0], $"{Resources.Param_StatusRequest}, "));
                            switch (currentChannel)
                            {
                                case SendingChannel.DirectChannel:
                                    {
                                        message = SendDirect(tempSend, WhatSends.Command);
                                        break;
                                    }
                                case SendingChannel.TcpIp:
                                    {
                                        message = SendTcp(GetListBytesFromListString(tempSend), WhatSends.Command);
                                        break;
                                    }
                                case SendingChannel.TcpIpDalnovo:
                                    {
                                        message = SendTcpDalnovo(GetListBytesFromListString(tempSend), WhatSends.Command);
                                        break;
                                    }
                                case SendingChannel.SmsModem:
                                    {
                                        message = SendSmsModem(commandSmsModem, WhatSends.Command);
                                        break;
                                    }
                                default:
                                    break;
                            }

                            // Direct and TCP stop at any failure in the first step. The modem
                            // stops only on UserStop or a cancelled token, because SendSmsModem
                            // returns an error when any single number fails, and
                            // SendSmsModemCommandAll skips the failed numbers itself.
                            if (message.Result != Results.OK)
                            {
                                if (currentChannel != SendingChannel.SmsModem)
                                {
                                    return message;
                                }
                                else
                                {
                                    if (message.Result == Results.UserStop || Token.IsCancellationRequested)
                                    {
                                        return message;
                                    }
                                }
                            }
                            tempSend.Clear();
                            commandSmsModem.Clear();
                            switch (currentChannel)
                            {
                                case SendingChannel.DirectChannel:
                                    {
                                        // The choice uses StatusDiscCollection[0], which holds the
                                        // first answer. An Is4_7 module gets extended status,
                                        // IMEI, IP and ICCID; otherwise only ICCID is requested,
                                        // from 3.1 or from 4.0 upward, as in
                                        // SendSmsModemCommandAll.
                                        if (ParseStatusResponce.StatusDiscCollection[0].Is4_7)
                                        {
                                            tempSend.Add(TextCreator.GainTextForRequestStatusModule(MainClass.AccessPassword));
                                            tempSend.Add(TextCreator.GainTextForImei(MainClass.AccessPassword));
                                            tempSend.Add(TextCreator.GainTextForIp(MainClass.AccessPassword));
                                            tempSend.Add(TextCreator.GainTextForICCID(MainClass.AccessPassword));

                                        }
                                        else
                                        {
                                            Scsd scsd = ParseStatusResponce.StatusDiscCollection[0].Scope;
                                            if ((scsd.V0 >= 3 && scsd.V1 >= 1) || scsd.V0 >= 4)
                                            {
                                                tempSend.Add(TextCreator.GainTextForICCID(MainClass.AccessPassword));
                                            }
                                        }
                                        // When nothing qualifies, no second exchange runs and the
                                        // first step's result is returned.
                                        if (tempSend.Count > 0)
                                        {
                                            message = SendDirect(tempSend, WhatSends.Command);
                                        }
                                        break;
                                    }
                                case SendingChannel.TcpIp:
                                    {
                                        if (ParseStatusResponce.StatusDiscCollection[0].Is4_7)
                                        {
                                            tempSend.Add(TextCreator.GainTextForRequestStatusModule(MainClass.AccessPassword));
                                            tempSend.Add(TextCreator.GainTextForImei(MainClass.AccessPassword));
                                            tempSend.Add(TextCreator.GainTextForIp(MainClass.AccessPassword));
                                            tempSend.Add(TextCreator.GainTextForICCID(MainClass.AccessPassword));

                                        }
                                        else
                                        {
                                            Scsd scsd = ParseStatusResponce.StatusDiscCollection[0].Scope;
                                            if ((scsd.V0 >= 3 && scsd.V1 >= 1) || scsd.V0 >= 4)
                                            {
                                                tempSend.Add(TextCreator.GainTextForICCID(MainClass.AccessPassword));
                                            }
                                        }
                                        if (tempSend.Count > 0)
                                        {
                                            message = SendTcp(GetListBytesFromListString(tempSend), WhatSends.Command);
                                        }
                                        break;
                                    }
                                case SendingChannel.TcpIpDalnovo:
                                    {
                                        if (ParseStatusResponce.StatusDiscCollection[0].Is4_7)
                                        {
                                            tempSend.Add(TextCreator.GainTextForRequestStatusModule(MainClass.AccessPassword));
                                            tempSend.Add(TextCreator.GainTextForImei(MainClass.AccessPassword));
                                            tempSend.Add(TextCreator.GainTextForIp(MainClass.AccessPassword));
                                            tempSend.Add(TextCreator.GainTextForICCID(MainClass.AccessPassword));
                                        }
                                        else
                                        {
                                            Scsd scsd = ParseStatusResponce.StatusDiscCollection[0].Scope;
                                            if ((scsd.V0 >= 3 && scsd.V1 >= 1) || scsd.V0 >= 4)
                                            {
                                                tempSend.Add(TextCreator.GainTextForICCID(MainClass.AccessPassword));
                                            }
                                        }
                                        if (tempSend.Count > 0)
                                        {
                                            message = SendTcpDalnovo(GetListBytesFromListString(tempSend), WhatSends.Command);
                                        }
                                        break;
                                    }
                                case SendingChannel.SmsModem:
                                    {
                                        message = SendSmsModemCommandAll(this.ParseStatusResponce, WhatSends.Command);
                                        break;
                                    }
                                default:
                                    break;
                            }
                            return message;
                        });
                    });
                }
                return _RequestAllCommand;
            }
        }
        #endregion

        #region Send
        /// <summary>
        /// Отправляет сообщения на основе выбранного канала
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="send">Список строк или список байт - в зависимости от канала</param>
        private MessagingResult Send(SendingChannel channel, object send)
        {
            // send must be a List<string>: the TCP branches convert it to byte arrays, and
            // SendDirectRead passes it on unchanged. Any other channel returns success without
            // sending. The read helpers do not map WrongModule to an error, so ReadSettingCommand
            // can detect it.
            MessagingResult res = MessagingResult.Success();
            switch (channel)
            {
                case SendingChannel.TcpIp:
                    {
                        res = this.SendTcpRead(GetListBytesFromListString(send as List<string>));
                        break;
                    }
                case SendingChannel.DirectChannel:
                    {
                        res = this.SendDirectRead(send);
                        break;
                    }
                case SendingChannel.TcpIpDalnovo:
                    {
                        res = this.SendTcpDalnovoRead(GetListBytesFromListString(send as List<string>));
                        break;
                    }
                default:
                    break;
            }
            return res;
        }
        #endregion

        #region Отмена
        /// <summary>
        /// Отменяет выполняемую передачу
        /// </summary>
        RelayCommand _Cancel;
        public RelayCommand CancelCommand
        {
            get
            {
                if (_Cancel == null)
                {
                    _Cancel = new RelayCommand(obj =>
                    {
                        try
                        {
                            // Cancel signals the token of the current exchange, and Dispose
                            // follows at once. Before the first exchange Source is null, and a
                            // second press on the same source throws ObjectDisposedException; both
                            // cases are only logged.
                            Source.Cancel();
                            Source.Dispose();
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, LogType.ConfiguratorLog, LogsLevel.Error);
                        }
                    });
                }
                return _Cancel;
            }
        }
        #endregion
        #region Создать Sms
        /// <summary>
        /// Создает текст для отправки через канал: Только текст
        /// </summary>
        RelayCommand _CreateSms;
        public RelayCommand CreateSmsCommand
        {
            get
            {
                if (_CreateSms == null)
                {
                    _CreateSms = new RelayCommand(obj =>
                    {
                        // Only builds and shows the texts; nothing is sent.
                        ShowSmsText();
                    });
                }
                return _CreateSms;
            }
        }
        #endregion

        #region Основные Функции
        /// <summary>
        /// Проверяет все кроме обязательных паролей и кода
        /// </summary>
        public bool CheckSend(bool checkPass, bool checkChannelSetting)
        {
            // This uses First, so a GSM2 with no channel of the selected type throws
            // InvalidOperationException here. Each check shows its error through InvokeShowError
            // and returns false at the first failure.
            if (checkChannelSetting && !MainClass.Channels.First(x => x.ChannelType == MainClass.SelectedChannel).CheckSettingValid())
            {
                MainClass.InvokeShowError(Resources.Lang_ChannelError, CMessageTitle.Error,
                    CMessageButton.Ok, CMessageButton.Cancel);
                return false;
            }
            // User mode checks validity before emptiness, while expert mode checks emptiness
            // first. With checkPass, sending a new password adds a confirmation, and any answer
            // other than Yes cancels.
            if (!ExpertModeEnabled)
            {
                if (!GSM2FrameVM.CheckValid())
                {
                    MainClass.InvokeShowError(Resources.Lang_ValidateContainError, CMessageTitle.Error,
                        CMessageButton.Ok, CMessageButton.Cancel);
                    return false;
                }
                if (!GSM2FrameVM.CheckNotEmpty())
                {
                    MainClass.InvokeShowError(Resources.Lang_Error_EmptySend, CMessageTitle.Error,
                        CMessageButton.Ok, CMessageButton.Cancel);
                    return false;
                }

                if (checkPass)
                {
                    if (GSM2FrameVM.NewPasswordSend)
                    {
                        if (MainClass.InvokeShowError(Resources.Lang_ConfirmChangePassword,
                            CMessageTitle.Confirm, CMessageButton.Ok, CMessageButton.Cancel) != DialogResultModul.Yes)
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                if (!ExpertFrameVM.CheckNotEmpty())
                {
                    MainClass.InvokeShowError(Resources.Lang_Error_EmptySend, CMessageTitle.Error,
                        CMessageButton.Ok, CMessageButton.Cancel);
                    return false;
                }
                if (!ExpertFrameVM.CheckValid())
                {
                    MainClass.InvokeShowError(Resources.Lang_ValidateContainError, CMessageTitle.Error,
                        CMessageButton.Ok, CMessageButton.Cancel);
                    return false;
                }

                if (checkPass)
                {
                    // model.Parameters must contain a parameter whose header casts to 42.
                    // Otherwise FirstOrDefault returns null and param.Send throws.
                    Parametr param = MainClass.model.Parameters.FirstOrDefault(x => (int)x.Header == 42);
                    if (param.Send)
                    {
                        if (MainClass.InvokeShowError(Resources.Lang_ConfirmChangePassword,
                            CMessageTitle.Confirm, CMessageButton.Ok, CMessageButton.Cancel) != DialogResultModul.Yes)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Runs the checks without the password and channel-setting steps, then shows the texts in
        /// the DialogHost named "ExpertFrame". For MasterSim and SmsModem only Item1 of each
        /// dictionary value is shown. Other channels rely on GetTextForSend with converToType false
        /// returning a List&lt;string&gt;.
        /// </summary>
        private async void ShowSmsText()
        {
            if (!CheckSend(false, false))
            {
                return;
            }
            ShowSmsUserControl ins = new ShowSmsUserControl();
            ShowSmsTextVM dataCOntext;
            if (MainClass.SelectedChannel == ChannelBase.SendingChannel.MasterSim || MainClass.SelectedChannel == ChannelBase.SendingChannel.SmsModem)
            {
                Dictionary<int, (string, string)> send = GetTextForSend(MainClass.SelectedChannel, false) as Dictionary<int, (string, string)>;
                List<string> temp2 = new List<string>();
                foreach (var item in send.Values)
                {
                    temp2.Add(item.Item1);
                }
                dataCOntext = new ShowSmsTextVM(temp2);
            }
            else
            {
                dataCOntext = new ShowSmsTextVM(GetTextForSend(MainClass.SelectedChannel, false) as List<string>);
            }

            ins.DataContext = dataCOntext;
            await DialogHost.Show(ins, "ExpertFrame");
        }
        #endregion


        /// <summary>
        /// Парсит ответы 
        /// </summary>
        /// <param name="answer"></param>
        /// <param name="phoneNumb"></param>
        public void ParseAnswer(List<String> answer, string phoneNumb)
        {
            // Parsing runs as an exchange, on a background task. It raises the begin and end
            // notifications and closes the selected channel afterwards. Every string is parsed
            // against phoneNumb, the individual parse results are dropped, and success is
            // returned.
            this.ExecuteMessaging(() =>
            {
                MessagingResult res = MessagingResult.Success();
                foreach (var item in answer)
                {
                    ParseStatusResponce.ParseResponce(item, phoneNumb);
                }
                return res;
            });
        }


        #region Настройки
        /// <summary>
        /// Storage index passed to LoadFromStorage and ClearSmsStorage of the selected channel.
        /// </summary>
        byte _SelectedStorage;
        /// <summary>
        /// Содержит выбранное хранилище
        /// </summary>
        public byte SelectedStorage
        {
            get { return this._SelectedStorage; }
            set { this._SelectedStorage = value; OnPropertyChanged("SelectedStorage"); }
        }
        RelayCommand _readSmsCommand;
        public RelayCommand ReadSmsCommand
        {
            get
            {
                return _readSmsCommand ??
                    (_readSmsCommand = new RelayCommand(obj =>
                    {
                        // ExecuteMessaging creates another source inside its task, so the exchange
                        // runs with that later token.
                        NewSourceToken();
                        ExecuteMessaging(() =>
                        {
                            IChannel channel = this.MainClass.Channels.FirstOrDefault(x => x.ChannelType == MainClass.SelectedChannel);
                            MessagingResult res = channel.Open();
                            if (res.Result != Results.OK)
                            {
                                return res;
                            }
                            res = channel.LoadFromStorage(SelectedStorage, false);
                            if (res.Result != Results.OK)
                            {
                                return res;
                            }
                            StringBuilder sb = new StringBuilder();
                            // On success RecivedMessage must be non-null. Each message becomes one
                            // line of TextForOtherTab, which is set from the background task. The
                            // Close result is what ExecuteMessaging reports.
                            foreach (var item in res.RecivedMessage)
                            {
                                sb.AppendLine(item);
                            }
                            this.TextForOtherTab = sb.ToString();
                           return channel.Close();
                        });

                    }));
            }

        }
        RelayCommand _SaveOnSimCommand;
        public RelayCommand SaveOnSimCommand
        {
            get
            {
                return _SaveOnSimCommand ??
                    (_SaveOnSimCommand = new RelayCommand(obj =>
                    {
                        // The selected channel is captured before the checks. The texts are built
                        // as for MasterSim whichever channel is selected, and only their first
                        // items are saved with modul.FakeNumb.
                        var currentChannel = this.MainClass.Channels.FirstOrDefault(x => x.ChannelType == MainClass.SelectedChannel);

                        if (!CheckSend(true, true))
                        {
                            return;
                        }
                        Dictionary<int, (string, string)> send = GetTextForSend(SendingChannel.MasterSim, true) as Dictionary<int, (string, string)>;
                        List<string> temp2 = new List<string>();
                        foreach (var item in send.Values)
                        {
                            temp2.Add(item.Item1);
                        }
                        ExecuteMessaging(() =>
                        {
                            MessagingResult res = MessagingResult.Success();
                            return currentChannel.SaveOnSim(temp2,
                                    this.MainClass.modul.FakeNumb);
                        });

                    }));
            }

        }
        RelayCommand _LoadFromSimCommand;
        public RelayCommand LoadFromSimCommand
        {
            get
            {
                return _LoadFromSimCommand ??
                    (_LoadFromSimCommand = new RelayCommand(obj =>
                    {
                        IChannel channel = this.MainClass.Channels.FirstOrDefault(x => x.ChannelType == MainClass.SelectedChannel);
                        ExecuteMessaging(() =>
                        {
                            System.Threading.Thread.Sleep(1500);
                            MessagingResult res = channel.Open();
                            if (res.Result != Results.OK)
                            {
                                return res;
                            }
                            // Storage 0 is read with true as the second argument. The reply must
                            // have exactly two entries, [0] the settings text and [1] a number
                            // compared with modul.FakeNumb; any other count closes the channel and
                            // returns the SMS-structure error.
                            res = channel.LoadFromStorage(0, true);
                            if (res.Result != Results.OK)
                            {
                                return res;
                            }
                            if (res.RecivedMessage.Count == 2)
                            {
                                // On a matching number the text is applied to the model and
                                // GSM2FrameVM.RefreshAll runs on the background task. Execution
                                // then continues past the else, refreshes both frames on the UI
                                // thread and returns the result of a second Close.
                                if (res.RecivedMessage[1] == this.MainClass.modul.FakeNumb)
                                {
                                    TextCreator.SetTextFromSms(this.MainClass, res.RecivedMessage[0]);
                                    GSM2FrameVM.RefreshAll();
                                    channel.Close();
                                }
                                else
                                {
                                    // A different number triggers the change-configuration prompt.
                                    // Yes passes that number to InvokeChangeModul with the
                                    // ReadSetting action; any other answer ends as UserStop. The
                                    // channel is closed in both cases.
                                    DialogResultModul mesRes = DialogResultModul.None;
                                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                   {
                                       mesRes = MainClass.InvokeShowError(Resources.Lang_ChangeConfigErr, CMessageTitle.Confirm, CMessageButton.Ok,
                                           CMessageButton.Cancel);
                                   });
                                    if (mesRes == DialogResultModul.Yes)
                                    {
                                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                        {
                                            MainClass.InvokeChangeModul(res.RecivedMessage[1], WhatDoWhenModuleChange.ReadSetting, null, null, null, null);
                                        });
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
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                this.ExpertFrameVM.RefreshValues();
                                this.GSM2FrameVM.RefreshAll();
                            });
                            return channel.Close();
                        });
                    }));
            }

        }
        RelayCommand _ClearStorageCommand;
        public RelayCommand ClearStorageCommand
        {
            get
            {
                return _ClearStorageCommand ??
                    (_ClearStorageCommand = new RelayCommand(obj =>
                    {
                        NewSourceToken();
                        ExecuteMessaging(() =>
                        {
                            IChannel channel = this.MainClass.Channels.FirstOrDefault(x => x.ChannelType == MainClass.SelectedChannel);
                            MessagingResult res = channel.Open();
                            if (res.Result!=Results.OK)
                            {
                                return res;
                            }
                            // Same flow as ReadSmsCommand, but with ClearSmsStorage. Whatever
                            // messages the channel returns are shown in TextForOtherTab.
                            res = channel.ClearSmsStorage(SelectedStorage);
                            if (res.Result!=Results.OK)
                            {
                                return res;
                            }
                            StringBuilder sb=new StringBuilder();
                            foreach (var item in res.RecivedMessage)
                            {
                                sb.AppendLine(item);
                            }
                            this.TextForOtherTab = sb.ToString();
                            return channel.Close();
                        });

                    }));
            }

        }
        #endregion

        /// <summary>
        /// Blocks the caller, polling every 100 ms, until the background exchange has stored the
        /// Scope of the first status entry, or has ended without it (then null is returned).
        /// </summary>
        public Scsd GetScsd()
        {
            Scsd res = null;
            // IsExecute is set before the task starts, so the wait loop below cannot exit before
            // the task has even begun.
            IsExecute = true;
            ExecuteMessaging(() =>
            {
                MessagingResult message = MessagingResult.Success();
                IChannel temp = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.DirectChannel);
                message = temp.Open();
                // WrongModule is accepted on both open and send, so Scope is read even when the
                // module does not match.
                if (message.Result != Results.OK && message.Result != Results.WrongModule)
                {
                    return message;
                }
                message = temp.Send(new List<string>() { TextCreator.GainTextForRequestStatus(MainClass.AccessPassword) }, MainClass.modul.Platforms[0], Token);
                if (message.Result != Results.OK && message.Result != Results.WrongModule)
                {
                    return message;
                }
                else
                {
                    // StatusDiscCollection must have an entry. A null Scope leaves res null, and
                    // the loop then ends only when IsExecute drops.
                    res = ParseStatusResponce.StatusDiscCollection[0].Scope;
                }
                return message;
            });
            // The loop exits as soon as res is set, which can happen before ExecuteMessaging has
            // closed the channel and cleared IsExecute.
            while (res == null && IsExecute)
            {
                Thread.Sleep(100);
            }
            return res;
        }
        /// <summary>
        /// Отправляет DirectChannel, возвращает значение
        /// </summary>
        /// <param name="sms"></param>
        /// <returns></returns>
        private MessagingResult SendDirectRead(object sms)
        {
            // Null returns success without opening. Unlike SendDirect, an empty list is sent.
            // Every non-OK result, WrongModule included, is returned unchanged.
            if (sms == null)
            {
                return MessagingResult.Success(); 
            }
            MessagingResult res = MessagingResult.Success();
            IChannel temp = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.DirectChannel);
            res = temp.Open();
            if (res.Result != Results.OK)
            {
                return res;
            }
            res = temp.Send(sms, MainClass.modul.Platforms[0], Token);
            if (res.Result != Results.OK)
            {
                return res;
            }
            if (res.RecivedMessage != null)
            {
                if (res.RecivedMessage.Count == 0)
                {
                    return MessagingResult.Error(Resources.Lang_NothingRecive ?? "");
                }
            }
            return res;
        }
        /// <summary>
        /// Отправляет TCP IP, возвращает результат отправки
        /// </summary>
        /// <param name="sms"></param>
        private MessagingResult SendTcpRead(object sms)
        {
            MessagingResult res = MessagingResult.Success();
            IChannel temp = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIp);
            res = temp.Open();
            if (res.Result != Results.OK)
            {
                return res;
            }

            res = temp.Send(sms, MainClass.modul.Platforms[0], Token);
            // WrongModule passes this check, so it reaches the caller unless the answer list is
            // empty; then the nothing-received error replaces it.
            if (res.Result != Results.OK && res.Result != Results.WrongModule)
            {
                return res;
            }
            if (res.RecivedMessage != null)
            {
                if (res.RecivedMessage.Count == 0)
                {
                    return MessagingResult.Error(Resources.Lang_NothingRecive ?? "");
                }
            }
            return res;
        }
        /// <summary>
        /// Отправляет TCP IP, возвращает результат отправки
        /// </summary>
        /// <param name="sms"></param>
        private MessagingResult SendTcpDalnovoRead(object sms)
        {
            MessagingResult res = MessagingResult.Success();
            IChannel temp = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIpDalnovo);
            res = temp.Open();
            if (res.Result != Results.OK)
            {
                return res;
            }

            res = temp.Send(sms, MainClass.modul.Platforms[0], Token);
            // Any non-OK result, WrongModule included, is returned unchanged, as in
            // SendDirectRead.
            if (res.Result != Results.OK)
            {
                return res;
            }
            if (res.RecivedMessage != null)
            {
                if (res.RecivedMessage.Count == 0)
                {
                    return MessagingResult.Error(Resources.Lang_NothingRecive ?? "");
                }
            }
            return res;
        }
    }
}
