/*
 * Drives the configurator's main view for a module reached over several channel types. It shows or
 * hides tabs and buttons for the selected channel, validates input, builds setting and request
 * texts through TextCreator and runs each exchange on a background task. Commands choose a channel
 * and hand a send routine to ExecuteMessaging, which flags IsExecute, raises the exchange begin
 * and end notifications on MainClass and closes the selected channel. Replies come back through
 * channel events wired in LoadEvents and are parsed into ParseStatusResponce. SendSmsModem stores
 * per-phone results that SendSmsModemCommandAll reads, so the modem status step must run before
 * the follow-up requests.
 */
using ChannelBase;
using CommunicationModule.ViewModel.ExpertMode;
using CommunicationModule.ViewModel.UserMode;
using GSM2Lib.ViewModel.ShowSms;
using GSM4Lib.Parser;
using GSM4Lib.Parser.ViewModel;
using GSM4Lib.Util;
using GSM4Lib.ViewModel.Channel;
using MaterialDesignThemes.Wpf;
using ModulLib;
using MVVMSupport;
using MyLogger;
using NSwag.Collections;
using ResourcesLib.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Threading;

namespace GSM4Lib.ViewModel
{
    /// <summary>
    /// View model bound to the main view; every child view model it creates is given the same GSM4
    /// object, so they all read and write one shared model.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared source of channels, model, module platforms, access password and UI callbacks;
        /// set once in the constructor and read by every send path and handler.
        /// </summary>
        private GSM4 MainClass { get; set; }
        /// <summary>
        /// Backing field for the parser; replaced only through the property, which raises the
        /// change notification.
        /// </summary>
        ParseStatusResponce _ParseStatusResponce;
        /// <summary>
        /// Parser whose StatusDiscCollection holds one entry per phone; the reply handlers write
        /// into it, and ReadSettingCommand and GetScsd read its first entry directly.
        /// </summary>
        public ParseStatusResponce ParseStatusResponce
        {
            get
            {
                return _ParseStatusResponce;
            }
            set
            {
                _ParseStatusResponce = value;
                OnPropertyChanged("ParseStatusResponce");
            }
        }

        /// <summary>
        /// Keys are the Tabs enum names; all tabs start visible, and ChangeTabVisibility overwrites
        /// the three keys on each channel change.
        /// </summary>
        public ObservableDictionary<String, Visibility> TabVisibility { get; set; } = new ObservableDictionary<String, Visibility>()
        {
            { nameof(Tabs.SendTab), Visibility.Visible},
            {nameof(Tabs.StateTab), Visibility.Visible },
            { nameof(Tabs.OtherTab), Visibility.Visible }
        };

        /// <summary>
        /// Keys are plain strings, and ChangeVisibilityWhenChannelChange writes exactly these
        /// seven, so a key renamed here must be renamed there and in the view bindings as well.
        /// </summary>
        public ObservableDictionary<String, Visibility> ButtonVisibility { get; set; } = new ObservableDictionary<String, Visibility>()
        {
            { "SimButton", Visibility.Visible},
            {"ReadSetting", Visibility.Visible },
            { "CreateSms", Visibility.Visible },
            {"ShowSms", Visibility.Visible },
            {"ShowSmsDirect", Visibility.Visible },
            {"SendButton", Visibility.Visible },
            {"CancelButton", Visibility.Visible }
        };

        /// <summary>
        /// Per phone number, a list of (index, text, text) entries passed into the modem channel's
        /// Send, which fills it; OnOnceSendMessageModem formats it for the other tab. SendSmsModem
        /// clears it, SendSmsModemCommandAll does not, so follow-up entries are added to those of
        /// the status step.
        /// </summary>
        private Dictionary<String, List<(int, String, String)>> CallBackForModem = new Dictionary<string, List<(int, String, String)>>();
        /// <summary>
        /// Last send result per phone number. SendSmsModem clears it and fills it with Add, so a
        /// phone listed twice by GetPhoneNumbers throws ArgumentException; SendSmsModemCommandAll
        /// reads it to pick phones and then overwrites entries by index.
        /// </summary>
        private Dictionary<String, MessagingResult> numbAndRes = new Dictionary<string, MessagingResult>();
        /// <summary>
        /// Text shown on the other tab for each phone; SendSmsModem seeds every phone with an empty
        /// string before sending, and the modem handler replaces it as replies arrive.
        /// </summary>
        public ObservableDictionary<String, String> AllTextForOtherTab { get; set; } = new ObservableDictionary<string, string>();

        /// <summary>
        /// Subscribes to channel changes before the child view models exist, so nothing may raise
        /// OnSelectedChannelChange during construction. Channel reply events are not wired here;
        /// LoadEvents has to be called separately.
        /// </summary>
        public MainViewModel(GSM4 obj)
        {
            MainClass = obj;
            MainClass.OnSelectedChannelChange += ChangeVisibilityWhenChannelChange;
            ChannelVM = new Channel.MainChannelVM(MainClass);
            ExpertFrameVM = new ExpertFrameViewModel();
            // MakeOnLoad gets both the GSM4 object and its model, so the expert frame edits the
            // same model that TextCreator reads when expert mode is on.
            ExpertFrameVM.MakeOnLoad(obj, MainClass.model);
            GSM2FrameVM = new GSM4FrameVM(MainClass);
            ParseStatusResponce = new Parser.ParseStatusResponce(MainClass);
        }

        /// <summary>
        /// Requires all four channel types in Channels; a missing one makes the event access throw.
        /// TcpIp and TcpIpDalnovo share the direct handler. UnloadEvents must detach the same
        /// handlers.
        /// </summary>
        public void LoadEvents()
        {
            // FirstOrDefault picks the first channel of each type, so if Channels held two
            // channels of one type only the first would be wired.
            MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.SmsModem).OnOnceSendMessage += OnOnceSendMessageModem;
            MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.DirectChannel).OnOnceSendMessage += OnOnceSendMessageDirect;
            MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIpDalnovo).OnOnceSendMessage += OnOnceSendMessageDirect;
            MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIp).OnOnceSendMessage += OnOnceSendMessageDirect;
        }

        public void UnloadEvents()
        {
            // Removes the same delegates LoadEvents added; -= on a handler that was never added
            // leaves the event unchanged.
            MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.SmsModem).OnOnceSendMessage -= OnOnceSendMessageModem;
            MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.DirectChannel).OnOnceSendMessage -= OnOnceSendMessageDirect;
            MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIpDalnovo).OnOnceSendMessage -= OnOnceSendMessageDirect;
            MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIp).OnOnceSendMessage -= OnOnceSendMessageDirect;
        }

        /// <summary>
        /// Called through MainClass.OnSelectedChannelChange. Each case writes all seven button
        /// keys, so the result does not depend on the previous channel; DirectChannel, TcpIp and
        /// TcpIpDalnovo give the same set. A channel value with no case leaves the buttons as they
        /// were but still updates the tabs.
        /// </summary>
        private void ChangeVisibilityWhenChannelChange(SendingChannel channel)
        {
            switch (channel)
            {
                // Modem sends go through the normal send and cancel buttons, and replies are
                // viewed with ShowSms; the SIM and read-setting buttons are hidden.
                case SendingChannel.SmsModem:
                    ButtonVisibility["SimButton"] = Visibility.Collapsed;
                    ButtonVisibility["ReadSetting"] = Visibility.Collapsed;
                    ButtonVisibility["CreateSms"] = Visibility.Collapsed;
                    ButtonVisibility["ShowSms"] = Visibility.Visible;
                    ButtonVisibility["ShowSmsDirect"] = Visibility.Collapsed;
                    ButtonVisibility["SendButton"] = Visibility.Visible;
                    ButtonVisibility["CancelButton"] = Visibility.Visible;

                    break;

                // MasterSim works through the SIM button: the text is saved to or loaded from the
                // SIM, so the send and cancel buttons are hidden.
                case SendingChannel.MasterSim:
                    ButtonVisibility["SimButton"] = Visibility.Visible;
                    ButtonVisibility["ReadSetting"] = Visibility.Collapsed;
                    ButtonVisibility["CreateSms"] = Visibility.Collapsed;
                    ButtonVisibility["ShowSms"] = Visibility.Visible;
                    ButtonVisibility["ShowSmsDirect"] = Visibility.Collapsed;
                    ButtonVisibility["SendButton"] = Visibility.Collapsed;
                    ButtonVisibility["CancelButton"] = Visibility.Collapsed;

                    break;

                // OnlyText only builds text for display, so CreateSms is the only visible button.
                case SendingChannel.OnlyText:
                    ButtonVisibility["SimButton"] = Visibility.Collapsed;
                    ButtonVisibility["ReadSetting"] = Visibility.Collapsed;
                    ButtonVisibility["CreateSms"] = Visibility.Visible;
                    ButtonVisibility["ShowSms"] = Visibility.Collapsed;
                    ButtonVisibility["ShowSmsDirect"] = Visibility.Collapsed;
                    ButtonVisibility["SendButton"] = Visibility.Collapsed;
                    ButtonVisibility["CancelButton"] = Visibility.Collapsed;
                    break;

                // Direct and both TCP channels support reading settings back, shown with
                // ShowSmsDirect instead of ShowSms.
                case SendingChannel.DirectChannel:
                    ButtonVisibility["SimButton"] = Visibility.Collapsed;
                    ButtonVisibility["ReadSetting"] = Visibility.Visible;
                    ButtonVisibility["CreateSms"] = Visibility.Collapsed;
                    ButtonVisibility["ShowSms"] = Visibility.Collapsed;
                    ButtonVisibility["ShowSmsDirect"] = Visibility.Visible;
                    ButtonVisibility["SendButton"] = Visibility.Visible;
                    ButtonVisibility["CancelButton"] = Visibility.Visible;
                    break;
                
                case SendingChannel.TcpIp:
                    ButtonVisibility["SimButton"] = Visibility.Collapsed;
                    ButtonVisibility["ReadSetting"] = Visibility.Visible;
                    ButtonVisibility["CreateSms"] = Visibility.Collapsed;
                    ButtonVisibility["ShowSms"] = Visibility.Collapsed;
                    ButtonVisibility["ShowSmsDirect"] = Visibility.Visible;
                    ButtonVisibility["SendButton"] = Visibility.Visible;
                    ButtonVisibility["CancelButton"] = Visibility.Visible;
                    break;

                case SendingChannel.TcpIpDalnovo:
                    ButtonVisibility["SimButton"] = Visibility.Collapsed;
                    ButtonVisibility["ReadSetting"] = Visibility.Visible;
                    ButtonVisibility["CreateSms"] = Visibility.Collapsed;
                    ButtonVisibility["ShowSms"] = Visibility.Collapsed;
                    ButtonVisibility["ShowSmsDirect"] = Visibility.Visible;
                    ButtonVisibility["SendButton"] = Visibility.Visible;
                    ButtonVisibility["CancelButton"] = Visibility.Visible;
                    break;
            }

            // Tabs are updated after the buttons so both follow the same channel value in one
            // call.
            ChangeTabVisibility(channel);
        }

        /// <summary>
        /// The code treats the enum value as the tab index: SendTab 0, StateTab 1, OtherTab 2 are
        /// compared with SelectedTabItem, so the order here must match the tab order in the view.
        /// </summary>
        enum Tabs
        {
            SendTab,StateTab, OtherTab
        }
        /// <summary>
        /// Re-reads values into every child view model; visibility and tab selection are left
        /// unchanged.
        /// </summary>
        public void RefreshView()
        {
            ExpertFrameVM.RefreshValues();
            GSM2FrameVM.RefreshAll();
            ChannelVM.RefreshName();
            ParseStatusResponce.Refresh();
        }

        /// <summary>
        /// Channel selection view model; its ChannelNames entry with IsSelected set decides which
        /// channel most commands use and which one ExecuteMessaging closes.
        /// </summary>
        Channel.MainChannelVM _ChannelVM;
        public Channel.MainChannelVM ChannelVM
        {
            get
            {
                return _ChannelVM;
            }
            set
            {
                _ChannelVM = value;
                OnPropertyChanged("ChannelVM");
            }
        }

        /// <summary>
        /// Expert-mode frame; when ExpertModeEnabled is true, CheckSend validates it and
        /// TextCreator receives null instead of the user frame.
        /// </summary>
        CommunicationModule.ViewModel.ExpertMode.ExpertFrameViewModel _ExpertFrameVM;
        public CommunicationModule.ViewModel.ExpertMode.ExpertFrameViewModel ExpertFrameVM
        {
            get
            {
                return _ExpertFrameVM;
            }
            set
            {
                _ExpertFrameVM = value;
                OnPropertyChanged("ExpertFrameVM");
            }
        }

        /// <summary>
        /// User-mode frame passed to TextCreator and validated by CheckSend while expert mode is
        /// off.
        /// </summary>
        CommunicationModule.ViewModel.UserMode.GSM4FrameVM _GSM2FrameVM;
        public CommunicationModule.ViewModel.UserMode.GSM4FrameVM GSM2FrameVM
        {
            get
            {
                return _GSM2FrameVM;
            }
            set
            {
                _GSM2FrameVM = value;
                OnPropertyChanged("GSM2FrameVM");
            }
        }

        /// <summary>
        /// Backed by the model rather than a field, so every holder of the model sees the same
        /// mode. Turning it on pushes values into the expert frame and turning it off refreshes the
        /// user frame, so the newly shown frame reflects edits made in the other one.
        /// </summary>
        public bool ExpertModeEnabled
        {
            get
            {
                return MainClass.model.ExpertModeEnable;
            }
            set
            {
                MainClass.model.ExpertModeEnable = value;
                if (value == true)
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
        /// Index of the selected tab; ChangeTabVisibility resets it when the selected tab becomes
        /// hidden.
        /// </summary>
        int _SelectedTabItem = 0;
        public int SelectedTabItem
        {
            get
            {
                return _SelectedTabItem;
            }
            set
            {
                _SelectedTabItem = value;
                OnPropertyChanged("SelectedTabItem");
            }
        }

        /// <summary>
        /// Hides tabs the channel does not use and, if the current selection lands on a hidden tab,
        /// moves it to SendTab. Example: switching to MasterSim while SelectedTabItem is 1
        /// (StateTab) sets it to 0; on OtherTab (2) it stays, because OtherTab remains visible.
        /// </summary>
        void ChangeTabVisibility(SendingChannel channel)
        {
            switch (channel)
            {
                // The modem shows all three tabs, so the selection never needs to move.
                case SendingChannel.SmsModem:
                    TabVisibility[nameof(Tabs.SendTab)] = Visibility.Visible;
                    TabVisibility[nameof(Tabs.StateTab)] = Visibility.Visible;
                    TabVisibility[nameof(Tabs.OtherTab)] = Visibility.Visible;
                    break;

                case SendingChannel.MasterSim:
                    TabVisibility[nameof(Tabs.SendTab)] = Visibility.Visible;
                    TabVisibility[nameof(Tabs.StateTab)] = Visibility.Collapsed;
                    TabVisibility[nameof(Tabs.OtherTab)] = Visibility.Visible;
                    if (SelectedTabItem == (int)Tabs.StateTab)
                    {
                        SelectedTabItem = (int)Tabs.SendTab;
                    }
                    break;

                // Only SendTab stays, so selection on either hidden tab falls back to 0.
                case SendingChannel.OnlyText:
                    TabVisibility[nameof(Tabs.SendTab)] = Visibility.Visible;
                    TabVisibility[nameof(Tabs.StateTab)] = Visibility.Collapsed;
                    TabVisibility[nameof(Tabs.OtherTab)] = Visibility.Collapsed;
                    if (SelectedTabItem == (int)Tabs.StateTab || SelectedTabItem == (int)Tabs.OtherTab)
                    {
                        SelectedTabItem = (int)Tabs.SendTab;
                    }
                    break;

                // Direct and both TCP channels hide OtherTab only; a selection of 2 is moved to 0.
                case SendingChannel.DirectChannel:
                    TabVisibility[nameof(Tabs.SendTab)] = Visibility.Visible;
                    TabVisibility[nameof(Tabs.StateTab)] = Visibility.Visible;
                    TabVisibility[nameof(Tabs.OtherTab)] = Visibility.Collapsed;
                    if (SelectedTabItem == (int)Tabs.OtherTab)
                    {
                        SelectedTabItem = (int)Tabs.SendTab;
                    }
                    break;

                case SendingChannel.TcpIp:
                    TabVisibility[nameof(Tabs.SendTab)] = Visibility.Visible;
                    TabVisibility[nameof(Tabs.StateTab)] = Visibility.Visible;
                    TabVisibility[nameof(Tabs.OtherTab)] = Visibility.Collapsed;
                    if (SelectedTabItem == (int)Tabs.OtherTab)
                    {
                        SelectedTabItem = (int)Tabs.SendTab;
                    }
                    break;

                case SendingChannel.TcpIpDalnovo:
                    TabVisibility[nameof(Tabs.SendTab)] = Visibility.Visible;
                    TabVisibility[nameof(Tabs.StateTab)] = Visibility.Visible;
                    TabVisibility[nameof(Tabs.OtherTab)] = Visibility.Collapsed;
                    if (SelectedTabItem == (int)Tabs.OtherTab)
                    {
                        SelectedTabItem = (int)Tabs.SendTab;
                    }
                    break;
            }
        }

        /// <summary>
        /// Backing field for IsExecute; false when no exchange is running.
        /// </summary>
        bool _IsExecute = false;

        /// <summary>
        /// True while an exchange runs; it locks both channel setting panels so the channel cannot
        /// be reconfigured mid-exchange. ExecuteMessaging sets it from its worker task, so the
        /// change notification is raised off the UI thread.
        /// </summary>
        public bool IsExecute
        {
            get
            {
                return _IsExecute;
            }
            set
            {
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
        /// Builds the outgoing payload for a channel; its runtime type depends on the channel.
        /// SmsModem and MasterSim yield what CreateSmsForPDU returns, which callers cast to
        /// Dictionary&lt;int,(String,String)&gt;; Direct and OnlyText yield the TextCreator result
        /// unchanged; the TCP channels yield a List&lt;byte[]&gt; when converToType is true. In
        /// expert mode null is passed instead of the user frame. A channel with no case returns
        /// null.
        /// </summary>
        private object GetTextForSend(SendingChannel channel,bool converToType)
        {
            object textForSend = null;
                switch (channel)
                {
                    case SendingChannel.SmsModem:
                        // The PDU text comes from either frame depending on the mode; the password
                        // is always MainClass.AccessPassword.
                        if (ExpertModeEnabled)
                        {
                            textForSend = TextCreator.CreateSmsForPDU(MainClass.AccessPassword, MainClass, null);
                        }
                        else
                        {
                            textForSend = TextCreator.CreateSmsForPDU(MainClass.AccessPassword, MainClass, GSM2FrameVM);
                        }
                        break;
                    case SendingChannel.DirectChannel:
                        if (ExpertModeEnabled)
                        {
                            textForSend = TextCreator.CreateTextForDirect(MainClass.AccessPassword, MainClass, (GSM4FrameVM)null);
                        }
                        else
                        {
                            textForSend = TextCreator.CreateTextForDirect(MainClass.AccessPassword, MainClass, GSM2FrameVM);
                        }
                        break;

                    case SendingChannel.TcpIp:
                        // With converToType set, each string from CreateTextForDirect becomes one
                        // ASCII byte array in the same order; ASCII encoding replaces any
                        // character above 127 with '?'. Without it the string result is returned
                        // as is, which ShowSmsText relies on to cast to List<String>.
                        if (converToType == true)
                        {
                            List<byte[]> listbytes = new List<byte[]>();
                            if (ExpertModeEnabled)
                            {
                                foreach (var v in TextCreator.CreateTextForDirect(MainClass.AccessPassword, MainClass, (GSM4FrameVM)null))
                                {
                                    listbytes.Add(Encoding.ASCII.GetBytes(v));
                                }
                                textForSend = listbytes;
                            }
                            else
                            {
                                foreach (var v in TextCreator.CreateTextForDirect(MainClass.AccessPassword, MainClass, GSM2FrameVM))
                                {
                                    listbytes.Add(Encoding.ASCII.GetBytes(v));
                                }
                                textForSend = listbytes;
                            }
                        }
                        else
                        {
                            if (ExpertModeEnabled)
                            {
                                textForSend = TextCreator.CreateTextForDirect(MainClass.AccessPassword, MainClass, (GSM4FrameVM)null);
                            }
                            else
                            {
                                textForSend = TextCreator.CreateTextForDirect(MainClass.AccessPassword, MainClass, GSM2FrameVM);
                            }
                        }
                        break;

                    // MasterSim uses the same PDU texts as the modem; SaveOnSimCommand asks for
                    // this case no matter which channel is selected.
                    case SendingChannel.MasterSim:
                        if (ExpertModeEnabled)
                        {
                            textForSend = TextCreator.CreateSmsForPDU(MainClass.AccessPassword, MainClass, null);
                        }
                        else
                        {
                            textForSend = TextCreator.CreateSmsForPDU(MainClass.AccessPassword, MainClass, GSM2FrameVM);
                        }
                        break;

                    case SendingChannel.TcpIpDalnovo:
                        if (converToType == true)
                        {
                            List<byte[]> listbytes = new List<byte[]>();
                            if (ExpertModeEnabled)
                            {
                                foreach (var v in TextCreator.CreateTextForDirect(MainClass.AccessPassword, MainClass, (GSM4FrameVM)null))
                                {
                                    listbytes.Add(Encoding.ASCII.GetBytes(v));
                                }
                                textForSend = listbytes;
                            }
                            else
                            {
                                foreach (var v in TextCreator.CreateTextForDirect(MainClass.AccessPassword, MainClass, GSM2FrameVM))
                                {
                                    listbytes.Add(Encoding.ASCII.GetBytes(v));
                                }
                                textForSend = listbytes;
                            }
                        }
                        else
                        {
                            if (ExpertModeEnabled)
                            {
                                textForSend = TextCreator.CreateTextForDirect(MainClass.AccessPassword, MainClass, (GSM4FrameVM)null);
                            }
                            else
                            {
                                textForSend = TextCreator.CreateTextForDirect(MainClass.AccessPassword, MainClass, GSM2FrameVM);
                            }
                        }
                        break;

                    case SendingChannel.OnlyText:
                        if (ExpertModeEnabled)
                        {
                            textForSend = TextCreator.CreateTextForSms(MainClass.AccessPassword, MainClass, null);
                        }
                        else
                        {
                            textForSend = TextCreator.CreateTextForSms(MainClass.AccessPassword, MainClass, GSM2FrameVM);
                        }
                        break;
                }
                return textForSend;
            
        }

        /// <summary>
        /// Replaces the token source used by all send routines, which read the Token field at send
        /// time. The previous source is not disposed here, and CancelCommand acts on whichever
        /// source is current.
        /// </summary>
        void NewSourceToken()
        {
            Source = new CancellationTokenSource();
            Token = Source.Token;
        }

        /// <summary>
        /// Starts the exchange on a thread pool task and returns at once. The task makes a new
        /// token, raises exchange begin, sets IsExecute and runs the action. Depending on the
        /// result it raises exchange end with "OK" or with the error message, clears IsExecute and
        /// closes the channel currently selected in ChannelVM, which is not necessarily the channel
        /// the action used.
        /// </summary>
        void ExecuteMessaging(Func< MessagingResult> action)
        {
            Task.Factory.StartNew(() =>
            {
                // Every exchange gets a fresh source, so a cancel from an earlier run cannot stop
                // this one.
                NewSourceToken();
                MainClass.InvokeExchangeBegin();
                try
                {
                    IsExecute = true;
                    MessagingResult mesRes = action();
                    // ThisIsNotEnd comes from MessagingResult.NotEnd after a module change was
                    // started; on this path InvokeExchangeEnd is not raised, only the channel is
                    // closed and IsExecute cleared.
                    if (mesRes.Result == Results.ThisIsNotEnd)
                    {
                        // FirstOrDefault returns null when no channel is selected, and reading
                        // Type then throws NullReferenceException; the catch below repeats the
                        // same lookup, so the exception escapes to the continuation.
                        var selCh = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected == true).Type;
                        MainClass.Channels.FirstOrDefault(x => x.ChannelType == selCh).Close();
                        IsExecute = false;
                    }
                
                    else if (mesRes.Result == Results.WrongModule)
                    {
                        MainClass.InvokeExchangeEnd("OK", false);
                        IsExecute = false;
                        var selCh = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected == true).Type;
                        MainClass.Channels.FirstOrDefault(x => x.ChannelType == selCh).Close();
                    }
                    else if (mesRes.Result != Results.OK)
                    {
                        MainClass.InvokeExchangeEnd(mesRes.Message, true);
                        IsExecute = false;
                        var selCh = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected == true).Type;
                        MainClass.Channels.FirstOrDefault(x => x.ChannelType == selCh).Close();
                    }
                    else
                    {
                        MainClass.InvokeExchangeEnd("OK", false);
                        IsExecute = false;
                        var selCh = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected == true).Type;
                        MainClass.Channels.FirstOrDefault(x => x.ChannelType == selCh).Close();
                    }
                }
                catch (Exception ex)
                {
                    var selCh = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected == true).Type;
                    MainClass.Channels.FirstOrDefault(x => x.ChannelType == selCh).Close();
                    Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, LogType.ConfiguratorLog, LogsLevel.Error);
                    MainClass.InvokeExchangeEnd(ex.Message, true);
                    IsExecute = false;
                }
            }).ContinueWith((t) =>
            {
                if (t.Exception != null)
                {
                    foreach (var ex in t.Exception.InnerExceptions)
                    {
                        var selCh = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected == true).Type;
                        MainClass.Channels.FirstOrDefault(x => x.ChannelType == selCh).Close();
                        MainClass.InvokeExchangeEnd(ex.Message, true);
                        IsExecute = false;
                    }
                }
            });
        }

        /// <summary>
        /// Text shown on the other tab; set by the modem handler, by number selection and by the
        /// storage commands, the last two from the worker task.
        /// </summary>
        String _TextForOtherTab;
        public String TextForOtherTab
        {
            get
            {
                return _TextForOtherTab;
            }
            set
            {
                _TextForOtherTab = value;
                OnPropertyChanged("TextForOtherTab");
            }
        }

        String _SelectedNumberOnOtherTab;
        /// <summary>
        /// Selecting a number copies that number's stored text into TextForOtherTab; a null or
        /// empty selection leaves the current text shown.
        /// </summary>
        public String SelectedNumberOnOtherTab
        {
            get
            {
                return _SelectedNumberOnOtherTab;
            }
            set
            {
                _SelectedNumberOnOtherTab = value;
                if (String.IsNullOrEmpty(value) == false)
                {
                    TextForOtherTab = AllTextForOtherTab[value];
                }
                OnPropertyChanged("SelectedNumberOnOtherTab");
            }
        }

        /// <summary>
        /// Tells the send routines whether a setting or a command is being sent; on a wrong module
        /// the modem routines choose their dialog by this value.
        /// </summary>
        enum WhatSends
        {
            Setting,
            Command
        }
        /// <summary>
        /// Opens DirectChannel and sends with the module's first platform and the current token.
        /// Null input returns Success without opening anything. WrongModule becomes the localized
        /// module error, other failures pass through, and a non-null but empty reply list becomes a
        /// nothing-received error. The channel is left open; ExecuteMessaging closes it.
        /// </summary>
        private MessagingResult SendDirect(object sms, WhatSends whatSends)
        {
            if (sms == null)
            {
                return MessagingResult.Success();
            }
            MessagingResult mesRes = MessagingResult.Success();
            var selectedChannel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.DirectChannel);
            mesRes = selectedChannel.Open();
            if (mesRes.Result != Results.OK)
            {
                return mesRes;
            }
            // Platforms[0] requires the module to list at least one platform; an empty list throws
            // ArgumentOutOfRangeException, which ExecuteMessaging catches.
            mesRes = selectedChannel.Send(sms, MainClass.modul.Platforms[0], Token);
            if (mesRes.Result == Results.WrongModule)
            {
                // Setting and Command produce the same error on this channel.
                switch (whatSends)
                {
                    case WhatSends.Setting:
                        return MessagingResult.Error(Resources.Lang_ModuleError);
                    case WhatSends.Command:
                        return MessagingResult.Error(Resources.Lang_ModuleError);
                }
            }
            else if (mesRes.Result != Results.OK)
            {
                return mesRes;
            }
            if (mesRes.RecivedMessage != null)
            {
                if (mesRes.RecivedMessage.Count == 0)
                {
                    // The ?? keeps the message non-null if the resource lookup returns null.
                    return MessagingResult.Error(Resources.Lang_NothingRecive ?? "");
                }
            }
            return mesRes;
        }

        /// <summary>
        /// Same sequence as SendDirect on the TcpIp channel: open, send, map WrongModule to the
        /// module error, pass other failures through, and turn an empty reply list into an error.
        /// Unlike SendDirect there is no early exit for null input.
        /// </summary>
        private MessagingResult SendTcp(object sms, WhatSends whatSends)
        {
            MessagingResult mesRes = MessagingResult.Success();
            var selectedChannel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIp);
            mesRes = selectedChannel.Open();
            if (mesRes.Result != Results.OK)
            {
                return mesRes;
            }
            mesRes = selectedChannel.Send(sms, MainClass.modul.Platforms[0], Token);
            if (mesRes.Result == Results.WrongModule)
            {
                switch (whatSends)
                {
                    case WhatSends.Setting:
                        return MessagingResult.Error(Resources.Lang_ModuleError);
                    case WhatSends.Command:
                        return MessagingResult.Error(Resources.Lang_ModuleError);
                }
            }
             // WrongModule has already returned inside the switch for both WhatSends values, so
             // this catches only the remaining failures.
             if(mesRes.Result != Results.OK)
            {
                return mesRes;
            }
            if (mesRes.RecivedMessage != null)
            {
                if (mesRes.RecivedMessage.Count == 0)
                {
                    return MessagingResult.Error(Resources.Lang_NothingRecive ?? "");
                }
            }
            return mesRes;
        }

        /// <summary>
        /// Same sequence as SendTcp, against the TcpIpDalnovo channel.
        /// </summary>
        private MessagingResult SendTcpDalnovo(object sms, WhatSends whatSends)
        {
            MessagingResult mesRes = MessagingResult.Success();
            var selectedChannel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIpDalnovo);
            mesRes = selectedChannel.Open();
            if (mesRes.Result != Results.OK)
            {
                return mesRes;
            }
            mesRes = selectedChannel.Send(sms, MainClass.modul.Platforms[0], Token);
            if (mesRes.Result == Results.WrongModule)
            {
                switch (whatSends)
                {
                    case WhatSends.Setting:
                        return MessagingResult.Error(Resources.Lang_ModuleError);
                    case WhatSends.Command:
                        return MessagingResult.Error(Resources.Lang_ModuleError);
                }
            }
            if (mesRes.Result != Results.OK)
            {
                return mesRes;
            }
            if (mesRes.RecivedMessage != null)
            {
                if (mesRes.RecivedMessage.Count == 0)
                {
                    return MessagingResult.Error(Resources.Lang_NothingRecive ?? "");
                }
            }
            return mesRes;
        }

        /// <summary>
        /// Sends the same message dictionary to every phone of the modem channel, one phone at a
        /// time. Per-phone results go to numbAndRes; replies arrive through OnOnceSendMessageModem,
        /// which advances the progress. A user stop ends the run, other failures skip to the next
        /// phone. The final result is the last phone's result unless the parser has recorded
        /// errors.
        /// </summary>
        private MessagingResult SendSmsModem(object sms, WhatSends whatSends)
        {
            // Both maps are cleared before the null check, so even a call with null input wipes
            // the previous run's per-phone results.
            numbAndRes.Clear();
            CallBackForModem.Clear();
            if (sms == null)
            {
                return MessagingResult.Success();
            }
            MessagingResult mesRes = MessagingResult.Success();
            var selectedChannel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.SmsModem);
            // Every phone starts with an empty other-tab text, so selecting a number before its
            // reply arrives finds a key instead of failing.
            AllTextForOtherTab.Clear();
            foreach (var v in selectedChannel.GetPhoneNumbers())
            {
                AllTextForOtherTab.Add(v, String.Empty);
            }

            mesRes = selectedChannel.Open();
            if (mesRes.Result != Results.OK)
            {
                return mesRes;
            }
            // Total equals phones times messages; for example 3 phones and 1 message give 3. The
            // as-cast yields null for any other payload type, and reading Count then throws.
            TotalSmsCount = selectedChannel.GetPhoneNumbers().Count * (sms as Dictionary<int, (String, String)>).Count;
            CurrentSmsCountSend = 0;
            MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
            int number = 0;
            foreach (var v in selectedChannel.GetPhoneNumbers())
            {
                number++;
                // CallBackForModem is passed in for the channel to fill for phone v, and the reply
                // handler reads it back under the same key.
                mesRes = selectedChannel.Send(sms, MainClass.modul.Platforms[0], Token, v, CallBackForModem);
                numbAndRes.Add(v, mesRes);
                if (mesRes.Result == Results.UserStop)
                {
                    // Progress jumps to the count covering every phone handled so far, the current
                    // one included; stopping at the 2nd of 3 phones with 1 message reports 2 of 3.
                    CurrentSmsCountSend = (sms as Dictionary<int, (String, String)>).Count * number;
                    MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                    return MessagingResult.Error(Resources.STOP);
                }
                if (mesRes.Result == Results.WrongModule)
                {
                    switch (whatSends)
                    {
                        case WhatSends.Setting:
                            return MessagingResult.Error(Resources.Lang_ModuleError);
                        case WhatSends.Command:
                            // The dialog runs on the UI thread through the dispatcher while this
                            // worker thread waits for the answer.
                            DialogResultModul MesRes = DialogResultModul.No;
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                var Message = $"{Resources.Lang_NoBreakExchengeFirst} {v}, {Resources.Lang_NoBreakExchenge}";
                                MesRes = MainClass.InvokeShowError(Message, CMessageTitle.Confirm, CMessageButton.Yes, CMessageButton.No);
                            }));
                            // Yes moves on to the next phone with progress advanced past this one;
                            // any other answer ends the run with the STOP message.
                            if (MesRes == DialogResultModul.Yes)
                            {
                                CurrentSmsCountSend = (sms as Dictionary<int, (String, String)>).Count * number;
                                MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                                continue;
                            }
                            else
                            {
                                CurrentSmsCountSend = (sms as Dictionary<int, (String, String)>).Count * number;
                                MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                                return MessagingResult.Error(Resources.STOP);
                            }
                    }
                }
                else if (mesRes.Result != Results.OK)
                {
                    // A failed phone does not stop the run; its result stays in numbAndRes, and
                    // SendSmsModemCommandAll later skips phones whose status was not OK.
                    CurrentSmsCountSend = (sms as Dictionary<int, (String, String)>).Count * number;
                    MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                    continue;
                }
                if (mesRes.RecivedMessage != null)
                {
                    // An empty reply list only advances progress to the end of this phone's
                    // messages; the loop then goes on.
                    if (mesRes.RecivedMessage.Count == 0)
                    {
                        CurrentSmsCountSend = (sms as Dictionary<int, (String, String)>).Count * number;
                        MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                    }
                    else
                    {
                        if (mesRes.Result != Results.OK)
                        {
                            CurrentSmsCountSend = (sms as Dictionary<int, (String, String)>).Count * number;
                            MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                            continue;
                        }
                    }
                }
            }
            // The outcome comes from parser state, not from the per-phone send results: every
            // status entry flagged HaveError adds "phone: error; ". Two failing entries A and B
            // give "A: e1; B: e2; ".
            StringBuilder sb = new StringBuilder();
            foreach (var v in ParseStatusResponce.StatusDiscCollection)
            {
                if (v.HaveError == true)
                {
                    sb.Append(v.PhoneNumber + ": " + v.Error + "; ");
                }
            }
            if (sb.Length > 0)
            {
                return MessagingResult.Error(sb.ToString());
            }
            return mesRes;
        }

        /// <summary>
        /// Handler for modem replies, raised by the channel. Replies for platforms the module does
        /// not list are ignored and Success is returned. The rest is done on the UI thread: parse
        /// the reply, count one more message, rebuild this phone's other-tab text from
        /// CallBackForModem, refresh the shown text if this phone is selected, and report progress.
        /// The parse result is returned to the channel.
        /// </summary>
        private MessagingResult OnOnceSendMessageModem(String phone, String Message, Int32 platform)
        {
            MessagingResult res = MessagingResult.Success();
            if (MainClass.modul.Platforms.Contains(platform))
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    res = ParseStatusResponce.ParseResponce(Message, phone);

                    CurrentSmsCountSend++;
                    StringBuilder sb = new StringBuilder();
                    // Indexing CallBackForModem[phone] requires the channel to have added an entry
                    // for this phone before raising the event. An entry (2, "a", "b") is written
                    // as "Index: 2", a line break, then "ab" and a line break; Item2 and Item3 are
                    // not separated.
                    foreach (var v in CallBackForModem[phone])
                    {
                        sb.AppendLine($"Index: {v.Item1}");
                        sb.Append(v.Item2);
                        sb.AppendLine(v.Item3);
                    }
                    AllTextForOtherTab[phone] = sb.ToString();
                    if (SelectedNumberOnOtherTab == phone)
                    {
                        TextForOtherTab = AllTextForOtherTab[phone];
                    }
                    MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);

                }));
                // The 200 ms pause runs on the channel's calling thread after the UI update has
                // finished.
                Thread.Sleep(200);
            }
            return res;
        }
        /// <summary>
        /// Handler shared by DirectChannel and both TCP channels; it only parses the reply on the
        /// UI thread for a listed platform and returns the parse result, without touching progress
        /// or the other tab.
        /// </summary>
        private MessagingResult OnOnceSendMessageDirect(String phone, String Message, Int32 platform)
        {
            MessagingResult res = MessagingResult.Success();
            if (MainClass.modul.Platforms.Contains(platform))
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    res = ParseStatusResponce.ParseResponce(Message, phone);
                }));
                Thread.Sleep(200);
            }
            return res;
        }


        /// <summary>
        /// Expected number of modem messages for the current run; reset by each modem send routine.
        /// </summary>
        int TotalSmsCount;
        /// <summary>
        /// Messages counted so far; the modem handler increments it on the UI thread, and the send
        /// loops overwrite it on the worker thread when they skip or stop.
        /// </summary>
        int CurrentSmsCountSend;
        RelayCommand _SendCommandCommand;
        /// <summary>
        /// Null until the first exchange; a CancelCommand before that throws inside its try, and
        /// the exception is logged.
        /// </summary>
        CancellationTokenSource Source;
        CancellationToken Token;
        /// <summary>
        /// Sends one request chosen by the command parameter; anything that is not a ParamHeaders
        /// value means StatusRequest. Both a plain list and a modem dictionary are built, and the
        /// channel type picks which one is sent. MasterSim and OnlyText have no case, so the
        /// exchange ends with "OK" and nothing sent. No CheckSend runs for requests.
        /// </summary>
        public RelayCommand SendCommandCommand
        {
            get
            {
                return _SendCommandCommand ??
                    (_SendCommandCommand = new RelayCommand(obj =>
                    {

                        ExecuteMessaging(()=>
                        {
                            // The channel is read when the background action runs, not when the
                            // command is executed.
                            var selectedChannandel = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected == true).Type;
                            MessagingResult mesRes = MessagingResult.Success();
                            ParamHeaders parseParam = ParamHeaders.StatusRequest;
                            if (obj is ParamHeaders objParse)
                            {
                                parseParam = objParse;
                            }
                            List<String> forSend = new List<String>();
                            Dictionary<int, (String, String)> forSendForSms = new Dictionary<int, (String, String)>();

                            // A ParamHeaders value without a case leaves both collections empty,
                            // and the chosen send routine is still called with them.
                            switch (parseParam)
                            {
                                case ParamHeaders.StatusRequest:
                                    forSend.Add(TextCreator.GainTextForRequestStatus(MainClass.AccessPassword));
                                    // The modem dictionary uses key 1 with the request text and a
                                    // label followed by ", "; the follow-up requests of
                                    // RequestAllCommand use keys 2 to 5.
                                    forSendForSms.Add(1, (forSend[0], $"{Resources.Param_StatusRequest}, "));
                                    break;

                                case ParamHeaders.ExtendedStatusRequest:
                                    forSend.Add(TextCreator.GainTextForRequestStatusModule(MainClass.AccessPassword));
                                    forSendForSms.Add(1, (forSend[0], $"{Resources.Param_ExtendedStatusRequest}, "));
                                    break;

                                case ParamHeaders.ImeiRequest:
                                    forSend.Add(TextCreator.GainTextForImei(MainClass.AccessPassword));
                                    forSendForSms.Add(1, (forSend[0], $"{Resources.Param_ImeiRequest}, "));
                                    break;

                                case ParamHeaders.IpRequest:
                                    forSend.Add(TextCreator.GainTextForIp(MainClass.AccessPassword));
                                    forSendForSms.Add(1, (forSend[0], $"{Resources.Param_IpRequest}, "));
                                    break;

                                case ParamHeaders.IccidRequest:
                                    forSend.Add(TextCreator.GainTextForICCID(MainClass.AccessPassword));
                                    forSendForSms.Add(1, (forSend[0], $"{Resources.Param_IccidRequest}, "));
                                    break;
                            }
                            switch (selectedChannandel)
                            {
                                case SendingChannel.DirectChannel:
                                    mesRes = SendDirect(forSend, WhatSends.Command);
                                    break;

                                case SendingChannel.TcpIp:
                                    mesRes = SendTcp(GetListBytesFromListString(forSend), WhatSends.Command);
                                    break;

                                case SendingChannel.TcpIpDalnovo:
                                    mesRes = SendTcpDalnovo(GetListBytesFromListString(forSend), WhatSends.Command);
                                    break;

                                case SendingChannel.SmsModem:
                                    mesRes = SendSmsModem(forSendForSms, WhatSends.Command);
                                    break;
                            }
                            return mesRes;
                        });
                    }));
            }
        }

        /// <summary>
        /// Validates the active frame on the caller's thread before any exchange. User mode checks
        /// validity first and emptiness second, expert mode the reverse, so with both problems the
        /// two modes show different messages. The error dialogs' answer is ignored and false is
        /// returned.
        /// </summary>
        public Boolean CheckSend(Boolean checkPass)
        {
            if (ExpertModeEnabled == false)
            {
                if (GSM2FrameVM.CheckValid() == false)
                {
                    MainClass.InvokeShowError(Resources.Lang_ValidateContainError, CMessageTitle.Error, CMessageButton.Ok, CMessageButton.Cancel);
                    return false;
                }
                if (GSM2FrameVM.CheckNotEmpty() == false)
                {
                    MainClass.InvokeShowError(Resources.Lang_Error_EmptySend, CMessageTitle.Error, CMessageButton.Ok, CMessageButton.Cancel);
                    return false;
                }
                // With checkPass set and a password change pending, the user must confirm; any
                // answer other than Yes cancels the send.
                if (checkPass == true)
                {
                    if (GSM2FrameVM.NewPasswordSend == true)
                    {
                        if (MainClass.InvokeShowError(Resources.Lang_ConfirmChangePassword, CMessageTitle.Confirm, CMessageButton.Ok, CMessageButton.Cancel) != DialogResultModul.Yes)
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                if (ExpertFrameVM.CheckNotEmpty() == false)
                {
                    MainClass.InvokeShowError(Resources.Lang_Error_EmptySend, CMessageTitle.Error, CMessageButton.Ok, CMessageButton.Cancel);
                    return false;
                }
                if (ExpertFrameVM.CheckValid() == false)
                {
                    MainClass.InvokeShowError(Resources.Lang_ValidateContainError, CMessageTitle.Error, CMessageButton.Ok, CMessageButton.Cancel);
                    return false;
                }
                if (checkPass == true)
                {
                    // In expert mode a pending password change is detected through the model
                    // parameter with Header 42; if no parameter has that header, FirstOrDefault
                    // returns null and reading Send throws.
                    if (MainClass.model.Parameters.FirstOrDefault(x => x.Header == 42).Send == true)
                    {
                        if (MainClass.InvokeShowError(Resources.Lang_ConfirmChangePassword, CMessageTitle.Confirm, CMessageButton.Ok, CMessageButton.Cancel) != DialogResultModul.Yes)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Converts each string to one ASCII array in the same order; "AB" becomes the two bytes 65
        /// and 66. A null list throws NullReferenceException in the foreach.
        /// </summary>
        private List<byte[]> GetListBytesFromListString(List<String> forSend)
        {
            List<byte[]> bytes = new List<byte[]>();

            foreach (var v in forSend)
            {
                bytes.Add(Encoding.ASCII.GetBytes(v));
            }
            return bytes;
        }

        /// <summary>
        /// Sends the current settings. The channel is captured and CheckSend(true) runs on the
        /// calling thread, so a failed check or a declined password change stops before any
        /// exchange starts, and changing the channel later does not affect this run. The payload is
        /// built inside the task with converToType set, so the TCP channels receive byte arrays.
        /// </summary>
        RelayCommand _SendSettingCommand;
        public RelayCommand SendSettingCommand
        {
            get
            {
                return _SendSettingCommand ??
                    (_SendSettingCommand = new RelayCommand(obj =>
                    {
                        var selectedChannel = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected == true).Type;
                        if (CheckSend(true) == false)
                        {
                            return;
                        }
                        ExecuteMessaging(() =>
                        {

                            MessagingResult mesRes = MessagingResult.Success();
                            // MasterSim and OnlyText have no case here; the exchange ends with
                            // "OK" and nothing sent.
                            switch (selectedChannel)
                            {
                                case SendingChannel.DirectChannel:
                                    mesRes = SendDirect(GetTextForSend(selectedChannel, true), WhatSends.Setting );
                                    break;

                                case SendingChannel.TcpIp:
                                    mesRes = SendTcp(GetTextForSend(selectedChannel, true), WhatSends.Setting);
                                    break;

                                case SendingChannel.TcpIpDalnovo:
                                    mesRes = SendTcpDalnovo(GetTextForSend(selectedChannel, true), WhatSends.Setting);
                                    break;

                                case SendingChannel.SmsModem:
                                    mesRes = SendSmsModem(GetTextForSend(selectedChannel, true) , WhatSends.Setting);
                                    break;
                            }
                            return mesRes;
                        });
                    }));
            }
        }

        /// <summary>
        /// Clears parsed status only; channels and per-phone send results are untouched.
        /// </summary>
        RelayCommand _ClearStateCommand;
        public RelayCommand ClearStateCommand
        {
            get
            {
                return _ClearStateCommand ??
                    (_ClearStateCommand = new RelayCommand(obj =>
                    {
                        ParseStatusResponce.Clear();
                    }));
            }
        }

        /// <summary>
        /// Reads the module's settings in two steps on MainClass.SelectedChannel: a status request
        /// that detects a wrong module, then two read-setting requests whose replies are applied to
        /// the model. A wrong module offers a module change: Yes starts it and returns NotEnd, so
        /// ExecuteMessaging only closes the channel; No returns UserStop. On success both frames
        /// are refreshed on the UI thread.
        /// </summary>
        RelayCommand _ReadSettingCommand;
        public RelayCommand ReadSettingCommand
        {
            get
            {
                return _ReadSettingCommand ??
                    (_ReadSettingCommand = new RelayCommand(obj =>
                    {
                        ExecuteMessaging(() =>
                        {
                            // Waits 2 seconds on the worker thread before the first request.
                            Thread.Sleep(2000);
                            MessagingResult mesRes = MessagingResult.Success();
                            List<String> forSend = new List<String>();
                            forSend.Add(TextCreator.GainTextForRequestStatus(MainClass.AccessPassword));

                            // Send handles only the direct and TCP channels; any other selected
                            // channel gets Success with nothing sent, and the steps below work on
                            // whatever entry 0 already holds.
                            mesRes =Send(MainClass.SelectedChannel, forSend);
                            if(mesRes.Result == Results.WrongModule)
                            {
                                ModulLib.DialogResultModul MesRes = ModulLib.DialogResultModul.No;
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    MesRes = MainClass.InvokeShowError(Resources.Lang_Sw_Module, CMessageTitle.Confirm, CMessageButton.Yes, CMessageButton.No);
                                }));
                                if (MesRes == DialogResultModul.Yes)
                                {
                                    Application.Current.Dispatcher.Invoke(new Action(() => {
                                        // The module change gets the reply message and
                                        // ReadSetting; it runs on the UI thread, and the 200 ms
                                        // pause there blocks that thread too.
                                        MainClass.InvokeChangeModul(mesRes.Message, WhatDoWhenModuleChange.ReadSetting, null, null, null, null);
                                          Thread.Sleep(200);
                                    }));
                                    return MessagingResult.NotEnd();
                                }
                                else
                                {
                                    return MessagingResult.UserStop();
                                }
                            }
                            else if (mesRes.Result != Results.OK)
                            {
                                return mesRes;
                            }

                            // Entry 0's stored incoming lines are what the loop below applies, so
                            // they are cleared first to keep only replies to the read requests.
                            // StatusDiscCollection must have at least one entry, or indexing
                            // throws.
                            ParseStatusResponce.StatusDiscCollection[0].IncomeOriginalString.Clear();

                            forSend.Clear();
                            forSend.Add(TextCreator.GainTextForReadSetting(MainClass.AccessPassword));
                            forSend.Add(TextCreator.GainTextForReadSetting2(MainClass.AccessPassword));
                            mesRes = Send(MainClass.SelectedChannel, forSend);
                            if (mesRes.Result != Results.OK)
                            {
                                return mesRes;
                            }
                            foreach (var v in ParseStatusResponce.StatusDiscCollection[0].IncomeOriginalString)
                            {
                                // Any line that contains "OK" or "ERR" anywhere is skipped as an
                                // acknowledgement, so a setting line that happens to contain those
                                // letters is not applied either.
                                if (v.Contains("OK") == false && v.Contains("ERR") == false)
                                {
                                    TextCreator.SetTextFromSms(MainClass, v);

                                }
                            }
                            // Cleared again so later reads do not reapply these lines.
                            ParseStatusResponce.StatusDiscCollection[0].IncomeOriginalString.Clear();
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                ExpertFrameVM.RefreshValues();
                                GSM2FrameVM.RefreshAll();
                            }));

                            return mesRes;
                        });
                    }));
            }
        }

        /// <summary>
        /// Requests everything in two steps: a status request, then extended status, IMEI, IP and
        /// ICCID. On the direct and TCP channels any failure in the first step ends the run. On the
        /// modem the second step still runs unless the user stopped or cancellation was requested,
        /// because it only targets phones whose status result was OK.
        /// </summary>
        RelayCommand _RequestAllCommand;
        public RelayCommand RequestAllCommand
        {
            get
            {
                return _RequestAllCommand ??
                    (_RequestAllCommand = new RelayCommand(obj =>
                    {
                        ExecuteMessaging(() =>
                        {
                            MessagingResult mesRes = MessagingResult.Success();
                            var selectedChannel = ChannelVM.ChannelNames.FirstOrDefault(x => x.IsSelected == true).Type;
                            List<String> forSend = new List<String>();
                            Dictionary<int, (String, String)> forSendSms = new Dictionary<int, (String, String)>();
                            // The same status text is used for the plain list and as modem key 1.
                            forSend.Add(TextCreator.GainTextForRequestStatus(MainClass.AccessPassword));
                            forSendSms.Add(1, (forSend[0], $"{Resources.Param_StatusRequest}, "));
                            switch (selectedChannel)
                            {
                                case SendingChannel.DirectChannel:
                                    mesRes = SendDirect(forSend, WhatSends.Command);
                                    break;

                                case SendingChannel.TcpIp:
                                    mesRes = SendTcp(GetListBytesFromListString(forSend), WhatSends.Command);
                                    break;

                                case SendingChannel.TcpIpDalnovo:
                                    mesRes = SendTcpDalnovo(GetListBytesFromListString(forSend), WhatSends.Command);
                                    break;

                                case SendingChannel.SmsModem:
                                    mesRes = SendSmsModem(forSendSms, WhatSends.Command);
                                    break;
                            }
                            if (mesRes.Result != Results.OK)
                            {
                                if (selectedChannel != SendingChannel.SmsModem)
                                {
                                    return mesRes;
                                }
                                // Token is the field of the current run, so a cancel from
                                // CancelCommand during the first step also ends the run here.
                                if (mesRes.Result == Results.UserStop || Token.IsCancellationRequested)
                                {
                                    return mesRes;
                                }
                            }
                            forSend.Clear();
                            forSendSms.Clear();
                            // Direct and TCP channels send the four follow-up requests as one
                            // batch; the modem goes through SendSmsModemCommandAll, which builds
                            // its own per-phone dictionaries.
                            switch (selectedChannel)
                            {
                                case SendingChannel.DirectChannel:
                                    forSend.Add(TextCreator.GainTextForRequestStatusModule(MainClass.AccessPassword));
                                    forSend.Add(TextCreator.GainTextForImei(MainClass.AccessPassword));
                                    forSend.Add(TextCreator.GainTextForIp(MainClass.AccessPassword));
                                    forSend.Add(TextCreator.GainTextForICCID(MainClass.AccessPassword));
                                    mesRes = SendDirect(forSend, WhatSends.Command);
                                    break;

                                case SendingChannel.TcpIp:
                                    forSend.Add(TextCreator.GainTextForRequestStatusModule(MainClass.AccessPassword));
                                    forSend.Add(TextCreator.GainTextForImei(MainClass.AccessPassword));
                                    forSend.Add(TextCreator.GainTextForIp(MainClass.AccessPassword));
                                    forSend.Add(TextCreator.GainTextForICCID(MainClass.AccessPassword));
                                    mesRes = SendTcp(GetListBytesFromListString(forSend), WhatSends.Command);
                                    break;

                                case SendingChannel.TcpIpDalnovo:
                                    forSend.Add(TextCreator.GainTextForRequestStatusModule(MainClass.AccessPassword));
                                    forSend.Add(TextCreator.GainTextForImei(MainClass.AccessPassword));
                                    forSend.Add(TextCreator.GainTextForIp(MainClass.AccessPassword));
                                    forSend.Add(TextCreator.GainTextForICCID(MainClass.AccessPassword));
                                    mesRes = SendTcpDalnovo(GetListBytesFromListString(forSend), WhatSends.Command);
                                    break;

                                case SendingChannel.SmsModem:
                                    mesRes = SendSmsModemCommandAll(ParseStatusResponce, WhatSends.Command);
                                    break;
                            }
                            return mesRes;
                        });
                    }) );
            }
        }
        /// <summary>
        /// Second modem step: opens the modem channel and sends the four follow-up requests to each
        /// phone that has a status entry and an OK result from SendSmsModem. Progress and per-phone
        /// results work as in SendSmsModem. Failures are collected from both numbAndRes and the
        /// parser; the channel is closed here only when no failure was found.
        /// </summary>
        private MessagingResult SendSmsModemCommandAll(ParseStatusResponce statusResponce, WhatSends whatSends)
        {
            MessagingResult mesRes = MessagingResult.Success();
            var selectedChannel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.SmsModem);
            mesRes = selectedChannel.Open();
            if (mesRes.Result != Results.OK)
            {
                return mesRes;
            }
            Dictionary<string, Dictionary<int, (String, String)>> newDict = new Dictionary<string, Dictionary<int, (String, String)>>();
            foreach (var v in statusResponce.StatusDiscCollection)
            {
                // Phones missing from numbAndRes or with a non-OK status result are left out; if
                // none qualify, nothing is sent and the total is 0.
                if (numbAndRes.ContainsKey(v.PhoneNumber) == true)
                {
                    if (numbAndRes[(v.PhoneNumber)].Result == Results.OK)
                    {
                        Dictionary<int, (String, String)> forSendForSms = new Dictionary<int, (string, string)>();
                        forSendForSms.Add(2, (TextCreator.GainTextForRequestStatusModule(MainClass.AccessPassword), $"{Resources.Param_ExtendedStatusRequest}, "));
                        forSendForSms.Add(3, (TextCreator.GainTextForImei(MainClass.AccessPassword), $"{Resources.Param_ImeiRequest}, "));
                        forSendForSms.Add(4, (TextCreator.GainTextForIp(MainClass.AccessPassword), $"{Resources.Param_IpRequest}, "));
                        forSendForSms.Add(5, (TextCreator.GainTextForICCID(MainClass.AccessPassword), $"{Resources.Param_IccidRequest}, "));
                        // A phone number appearing twice in StatusDiscCollection makes Add throw
                        // ArgumentException.
                        newDict.Add(v.PhoneNumber, forSendForSms);
                    }
                }
            }

            // Each qualifying phone adds 4 messages; 3 entries with 2 OK phones give a total of 8.
            TotalSmsCount = 0;
            foreach (var v in newDict)
            {
                TotalSmsCount += v.Value.Count;
            }

            CurrentSmsCountSend = 0;
            MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
            int number = 0;

            foreach (var v in newDict)
            {
                number++;
                // numbAndRes is updated by index, so the status-step result of this phone is
                // replaced by the follow-up result.
                mesRes = selectedChannel.Send(v.Value, MainClass.modul.Platforms[0], Token, v.Key, CallBackForModem);

                numbAndRes[(v.Key)] = mesRes;
                if (mesRes.Result == Results.UserStop)
                {
                    // Progress covers every phone handled so far: stopping on the 2nd phone
                    // reports 4 × 2 = 8.
                    CurrentSmsCountSend = v.Value.Count * number;
                    MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                    return MessagingResult.Error(Resources.STOP);
                }
                if (mesRes.Result == Results.WrongModule)
                {
                    // Setting and Command both ask the user: Yes ends the run with STOP, any other
                    // answer advances progress and moves on to the next phone.
                    switch (whatSends)
                    {
                        case WhatSends.Setting:
                            ModulLib.DialogResultModul MesRes = ModulLib.DialogResultModul.No;
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                var Message = $"{Resources.Lang_NoBreakExchengeFirst} {v.Key}, {Resources.Lang_NoBreakExchenge}";

                                MesRes = MainClass.InvokeShowError(Message, CMessageTitle.Confirm, CMessageButton.Yes, CMessageButton.No);
                            }));
                            if (MesRes == DialogResultModul.Yes)
                            {
                                CurrentSmsCountSend = v.Value.Count * number;
                                MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                                return MessagingResult.Error(Resources.STOP);
                            }
                            else
                            {
                                CurrentSmsCountSend = v.Value.Count * number;
                                MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                                continue;
                            }
                        case WhatSends.Command:
                            DialogResultModul MesRes1 = DialogResultModul.No;
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                var Message = $"{Resources.Lang_NoBreakExchengeFirst} {v.Key}, {Resources.Lang_NoBreakExchenge}";

                                MesRes1 = MainClass.InvokeShowError(Message, CMessageTitle.Confirm, CMessageButton.Yes, CMessageButton.No);
                            }));
                            if (MesRes1 == DialogResultModul.Yes)
                            {
                                CurrentSmsCountSend = v.Value.Count * number;
                                MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                                return MessagingResult.Error(Resources.STOP);
                            }
                            else
                            {
                                CurrentSmsCountSend = v.Value.Count * number;
                                MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                                continue;
                            }
                    }
                }
                else if (mesRes.Result != Results.OK)
                {
                    CurrentSmsCountSend = v.Value.Count * number;
                    MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                    continue;
                }
                if (mesRes.RecivedMessage != null)
                {
                    if (mesRes.RecivedMessage.Count == 0)
                    {
                        CurrentSmsCountSend = v.Value.Count * number;
                        MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                    }
                    else
                    {
                        if (mesRes.Result != Results.OK)
                        {
                            CurrentSmsCountSend = v.Value.Count * number;
                            MainClass.InvokeProgressChange(TotalSmsCount, CurrentSmsCountSend);
                            continue;
                        }
                    }
                }
            }

            // numbAndRes still holds status-step failures for phones that were skipped, so they
            // appear in the message too, each as "phone: message; ".
            StringBuilder sb = new StringBuilder();
            foreach( var v in numbAndRes)
            {
                if(v.Value.Result != Results.OK)
                {
                    sb.Append(v.Key + ": " + v.Value.Message + "; ");
                }
            }
            // Parser errors are added only for phones not already listed as failed, so no phone is
            // reported twice.
            foreach (var v in ParseStatusResponce.StatusDiscCollection)
            {
                if (numbAndRes.ContainsKey(v.PhoneNumber) == true)
                {
                    if(numbAndRes[(v.PhoneNumber)].Result != Results.OK)
                    {
                        continue;
                    }
                }
                if (v.HaveError == true)
                {
                    sb.Append(v.PhoneNumber + ": " + v.Error + "; ");
                }
            }
            if (sb.Length > 0)
            {
                return MessagingResult.Error(sb.ToString());
            }
            // Close is reached only when no failure was found; on the error return
            // ExecuteMessaging closes the selected channel instead.
            mesRes = selectedChannel.Close();
            return mesRes;
        }

        /// <summary>
        /// Routes read requests. Only TcpIp, DirectChannel and TcpIpDalnovo are handled; for any other
        /// channel nothing is sent and Success is returned. For TCP the input must be a
        /// List&lt;String&gt;, which is turned into ASCII bytes.
        /// </summary>
        private MessagingResult Send(SendingChannel channel,object send)
        {
            MessagingResult mesRes = MessagingResult.Success();
            switch (channel)
            {
                case SendingChannel.TcpIp:
                    // as-casting any other payload type gives null, and GetListBytesFromListString
                    // then throws; ExecuteMessaging catches the exception.
                    mesRes = SendTcpRead(GetListBytesFromListString(send as List<String>));
                    break;

                case SendingChannel.DirectChannel:
                    mesRes = SendDirectRead(send);
                    break;

                case SendingChannel.TcpIpDalnovo:
                    mesRes = SendTcpDalnovoRead(GetListBytesFromListString(send as List<String>));
                    break;
            }
            return mesRes;
        }

        /// <summary>
        /// Parses reply lines supplied by the caller for one phone, with nothing sent. It still
        /// goes through ExecuteMessaging, so IsExecute toggles, begin and end are raised and the
        /// selected channel is closed. The lines are parsed on the worker thread, and the parse
        /// results are ignored.
        /// </summary>
        public  void ParseAnswer( List<String> answer,String phoneNumb)
        {
            ExecuteMessaging(() =>
            {
                MessagingResult mesRes = MessagingResult.Success();
                foreach (var v in answer)
                {
                    ParseStatusResponce.ParseResponce(v, phoneNumb);
                }
                return mesRes;
            });
        }

        RelayCommand _Cancel;
        /// <summary>
        /// Cancels and disposes the current source; a running send holding Token sees the
        /// cancellation. A second cancel before a new exchange finds a disposed source, and the
        /// ObjectDisposedException from Cancel is caught and logged.
        /// </summary>
        public RelayCommand CancelCommand
        {
            get
            {
                return _Cancel ??
                    (_Cancel = new RelayCommand(obj =>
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

        /// <summary>
        /// Shows the text that would be sent, without sending it.
        /// </summary>
        RelayCommand _CreateSms;
        public RelayCommand CreateSmsCommand
        {
            get
            {
                return _CreateSms ??
                    (_CreateSms = new RelayCommand(obj =>
                    {
                        ShowSmsText();
                    }));
            }
        }

        /// <summary>
        /// Validates without the password prompt, then shows the outgoing text in a dialog hosted
        /// by the ExpertFrame dialog host. For MasterSim and SmsModem only Item1 of each dictionary
        /// value is listed, not the label. Other channels use the unconverted payload cast to
        /// List&lt;String&gt;; any other type reaches the dialog as null. The dialog result is not
        /// used.
        /// </summary>
        private async void ShowSmsText()
        {
            var var = CheckSend(false);
            if (var == false)
            {
                return;
            }
            var cont = new GSM2Lib.View.ShowSmsUserControl();
            ShowSmsTextVM vm;
            if (MainClass.SelectedChannel == SendingChannel.MasterSim || MainClass.SelectedChannel == SendingChannel.SmsModem)
            {
                // converToType is false, so TCP payloads stay as strings and the List<String> cast
                // below can succeed.
                var dict = GetTextForSend(MainClass.SelectedChannel, false) as Dictionary<int, (String, String)>;
                List<String> forSend = new List<string>();
                foreach (var v in dict.Values)
                {
                    forSend.Add(v.Item1);
                }
                vm = new ShowSmsTextVM(forSend);
            }
            else
            {
                vm = new ShowSmsTextVM(GetTextForSend(MainClass.SelectedChannel, false) as List<String>);
            }
            cont.DataContext = vm;
            var result = await DialogHost.Show(cont, nameof(CommunicationModule.View.ExpertMode.ExpertFrame));
        }

        /// <summary>
        /// Storage index used by ReadSmsCommand and ClearStorageCommand; LoadFromSimCommand always
        /// reads storage 0.
        /// </summary>
        byte _SelectedStorage = 0;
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

        /// <summary>
        /// Opens the channel from MainClass.SelectedChannel, reads SelectedStorage with the flag
        /// false, shows each returned line on the other tab and closes. A non-null RecivedMessage
        /// is required on success, or the foreach throws.
        /// </summary>
        RelayCommand _readSmsCommand;
        public RelayCommand ReadSmsCommand
        {
            get
            {
                return _readSmsCommand ??
                    (_readSmsCommand = new RelayCommand((obj) =>
                    {
                        // ExecuteMessaging replaces this source again when its task starts, so the
                        // exchange uses the later token.
                        NewSourceToken();
                        ExecuteMessaging(() =>
                        {
                            var selChannel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == MainClass.SelectedChannel);
                            MessagingResult mesRes = selChannel.Open();
                            if (mesRes.Result != Results.OK)
                            {
                                return mesRes;
                            }
                            mesRes = selChannel.LoadFromStorage( SelectedStorage, false);
                            if (mesRes.Result != Results.OK)
                            {
                                return mesRes;
                            }
                            StringBuilder sb = new StringBuilder();
                            foreach (var v in mesRes.RecivedMessage)
                            {
                                sb.AppendLine(v);
                            }
                            TextForOtherTab = sb.ToString();
                            mesRes = selChannel.Close();
                            return mesRes;
                        });
                    }));
            }
        }


        /// <summary>
        /// Saves the current settings text to the SIM. The channel is resolved and CheckSend(true)
        /// runs on the calling thread; the texts are always built as for MasterSim, keeping only
        /// Item1 of each entry. SaveOnSim receives them with the module's FakeNumb, and this
        /// command does not open the channel.
        /// </summary>
        RelayCommand _SaveOnSimCommand;
        public RelayCommand SaveOnSimCommand
        {
            get
            {
                return _SaveOnSimCommand ??
                    (_SaveOnSimCommand = new RelayCommand((obj) =>
                    {
                        var selChannel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == MainClass.SelectedChannel);
                        var check = CheckSend(true);
                        if (check == false)
                        {
                            return;
                        }
                        var dict = GetTextForSend(SendingChannel.MasterSim,true) as Dictionary<int,(String,String)>;
                        var enumer = new List<String>();
                        foreach (var v in dict.Values)
                        {
                            enumer.Add(v.Item1);
                        }
                        ExecuteMessaging(() =>
                        {
                            MessagingResult mesRes = MessagingResult.Success();
                           
                            return selChannel.SaveOnSim(enumer, MainClass.modul.FakeNumb);
                        });
                    }));
            }
        }


        /// <summary>
        /// Loads settings from SIM storage 0 with the flag true after a 1.5 second wait. Exactly
        /// two items are expected: the text and a number. A number equal to the module's FakeNumb
        /// means the text belongs to this module and is applied. Another number offers a module
        /// change (NotEnd) or ends with UserStop. Any other count gives the structure error.
        /// </summary>
        RelayCommand _LoadFromSimCommand;
        public RelayCommand LoadFromSimCommand
        {
            get
            {
                return _LoadFromSimCommand ??
                    (_LoadFromSimCommand = new RelayCommand((obj) =>
                    {
                        var selChannel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == MainClass.SelectedChannel);
                        ExecuteMessaging(() =>
                        {
                            Thread.Sleep(1500);
                            MessagingResult mesRes = selChannel.Open();
                            if(mesRes.Result!= Results.OK)
                            {
                                return mesRes; 
                            }
                            mesRes = selChannel.LoadFromStorage( 0, true);
                            if (mesRes.Result != Results.OK)
                            {
                                return mesRes;
                            }
                            // RecivedMessage must be non-null on success, or reading Count throws.
                            if (mesRes.RecivedMessage.Count == 2)
                            {
                                if (mesRes.RecivedMessage[1] == MainClass.modul.FakeNumb)
                                {
                                    // SetTextFromSms writes the text into the model; the user
                                    // frame is refreshed here on the worker thread, and both
                                    // frames once more on the UI thread below.
                                    TextCreator.SetTextFromSms(MainClass, mesRes.RecivedMessage[0]);
                                    GSM2FrameVM.RefreshAll();
                                    // The channel is closed here, again after the refresh below,
                                    // and once more by ExecuteMessaging.
                                    _ = selChannel.Close();
                                }
                                else
                                {
                                    DialogResultModul res = DialogResultModul.None;
                                    Application.Current.Dispatcher.Invoke(new Action(() => {
                                        res = MainClass.InvokeShowError(Resources.Lang_ChangeConfigErr, CMessageTitle.Confirm, CMessageButton.Ok, CMessageButton.Cancel);
                                    }));
                                    // Only Yes starts the change for the module named by the
                                    // received number; ExecuteMessaging then only closes the
                                    // channel without raising the exchange end.
                                    if (res == DialogResultModul.Yes)
                                    {
                                        Application.Current.Dispatcher.Invoke(new Action(() => {
                                            MainClass.InvokeChangeModul(mesRes.RecivedMessage[1], WhatDoWhenModuleChange.ReadSetting, null, null, null, null);
                                        }));
                                        _ = selChannel.Close();
                                        return MessagingResult.NotEnd();
                                    }
                                    else
                                    {
                                        _ = selChannel.Close();
                                        mesRes = MessagingResult.UserStop();
                                        return mesRes;
                                    }
                                }
                            }
                            else
                            {
                                _ = selChannel.Close();
                                return MessagingResult.Error(Resources.Lang_Error_SmsStruct);
                            }


                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {

                                ExpertFrameVM.RefreshValues();
                                GSM2FrameVM.RefreshAll();
                            }));
                            mesRes = selChannel.Close();

                            return mesRes;
                        });
                    }));
            }
        }

        /// <summary>
        /// Same sequence as ReadSmsCommand but clears SelectedStorage and shows the returned lines
        /// on the other tab.
        /// </summary>
        RelayCommand _ClearStorageCommand;
        public RelayCommand ClearStorageCommand
        {
            get
            {
                return _ClearStorageCommand ??
                    (_ClearStorageCommand = new RelayCommand((obj) =>
                    {
                        NewSourceToken();
                        ExecuteMessaging(() =>
                        {
                            var selChannel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == MainClass.SelectedChannel);
                            MessagingResult mesRes = selChannel.Open();
                            if (mesRes.Result != Results.OK)
                            {
                                return mesRes;
                            }
                            mesRes = selChannel.ClearSmsStorage( SelectedStorage);
                            if (mesRes.Result != Results.OK)
                            {
                                return mesRes;
                            }
                            StringBuilder sb = new StringBuilder();
                            foreach (var v in mesRes.RecivedMessage)
                            {
                                sb.AppendLine(v);
                            }
                            TextForOtherTab = sb.ToString();
                            mesRes = selChannel.Close();
                            return mesRes;
                        });
                    }));
            }
        }

        /// <summary>
        /// Blocks the caller, polling every 100 ms, until the background exchange has stored a
        /// non-null scope from the first status entry, or has ended without it (then null is
        /// returned). A WrongModule result still lets the scope be read.
        /// </summary>
        public Scsd GetScsd()
        {
            Scsd scopeValues = null;
            bool finished = false;
            // ExecuteMessaging returns at once, and the action sets these captured locals from a
            // worker thread while the loop below polls them.
            ExecuteMessaging(() =>
            {
              try
              {
                MessagingResult mesRes = MessagingResult.Success();
                // Always uses DirectChannel, while ExecuteMessaging closes the channel selected in
                // ChannelVM.
                var selectedChannel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.DirectChannel);
                mesRes = selectedChannel.Open();
                if (mesRes.Result != Results.OK && mesRes.Result != Results.WrongModule)
                {
                    return mesRes;
                }
                mesRes = selectedChannel.Send(new List<String>() { TextCreator.GainTextForRequestStatus(MainClass.AccessPassword) }, MainClass.modul.Platforms[0], Token);
                if (mesRes.Result != Results.OK && mesRes.Result != Results.WrongModule)
                {
                    return mesRes;
                }
                // Scope of the first status entry is read after the send; if it is still null, the
                // caller receives null once the finished flag is set.
                scopeValues = ParseStatusResponce.StatusDiscCollection[0].Scope;
                return mesRes;
              }
              finally
              {
                // finally sets the flag on every exit, early returns and exceptions included, so
                // the polling loop always ends.
                finished = true;
              }
            });
            while (scopeValues == null && finished == false)
            {
                Thread.Sleep(100);
            }
            return scopeValues;
        }

        /// <summary>
        /// Read variant of SendDirect: WrongModule is returned unchanged rather than mapped to the
        /// module error, so ReadSettingCommand can offer a module change. Null input returns
        /// Success without opening the channel.
        /// </summary>
        private MessagingResult SendDirectRead(object sms)
        {
            if (sms == null)
            {
                return MessagingResult.Success();
            }
            MessagingResult mesRes = MessagingResult.Success();
            var selectedChannel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.DirectChannel);
            mesRes = selectedChannel.Open();
            if (mesRes.Result != Results.OK)
            {
                return mesRes;
            }
            mesRes = selectedChannel.Send(sms, MainClass.modul.Platforms[0], Token);
            if (mesRes.Result != Results.OK)
            {
                return mesRes;
            }
            if (mesRes.RecivedMessage != null)
            {
                if (mesRes.RecivedMessage.Count == 0)
                {
                    return MessagingResult.Error(Resources.Lang_NothingRecive ?? "");
                }
            }
            return mesRes;
        }

        /// <summary>
        /// Read variant on TcpIp: WrongModule goes on to the reply check, so it reaches the caller
        /// unchanged unless the reply list is empty, in which case it becomes the nothing-received
        /// error.
        /// </summary>
        private MessagingResult SendTcpRead(object sms)
        {
            MessagingResult mesRes = MessagingResult.Success();
            var selectedChannel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIp);
            mesRes = selectedChannel.Open();
            if (mesRes.Result != Results.OK)
            {
                return mesRes;
            }
            mesRes = selectedChannel.Send(sms, MainClass.modul.Platforms[0], Token);
            if (mesRes.Result != Results.OK && mesRes.Result != Results.WrongModule)
            {
                return mesRes;
            }
            if (mesRes.RecivedMessage != null)
            {
                if (mesRes.RecivedMessage.Count == 0)
                {
                    return MessagingResult.Error(Resources.Lang_NothingRecive ?? "");
                }
            }
            return mesRes;
        }

        /// <summary>
        /// Read variant on TcpIpDalnovo: every non-OK result, WrongModule included, is returned as
        /// soon as the send finishes.
        /// </summary>
        private MessagingResult SendTcpDalnovoRead(object sms)
        {
            MessagingResult mesRes = MessagingResult.Success();
            var selectedChannel = MainClass.Channels.FirstOrDefault(x => x.ChannelType == SendingChannel.TcpIpDalnovo);
            mesRes = selectedChannel.Open();
            if (mesRes.Result != Results.OK)
            {
                return mesRes;
            }
            mesRes = selectedChannel.Send(sms, MainClass.modul.Platforms[0], Token);
            if (mesRes.Result != Results.OK)
            {
                return mesRes;
            }
            if (mesRes.RecivedMessage != null)
            {
                if (mesRes.RecivedMessage.Count == 0)
                {
                    return MessagingResult.Error(Resources.Lang_NothingRecive ?? "");
                }
            }
            return mesRes;
        }
    }
}
