/*
 * Acts as the view model for the main window. It keeps one selected device module, the
 * CurrentModul, and persists that choice, the access password and the culture index in the
 * application settings. Choosing a module type detaches the previous module's events, looks up the
 * new one, attaches handlers and shows its control. Sends run through ExecuteMessaging on a
 * background task, which drives the busy flags, the button-enable map and the status message.
 * Password validation results are exposed to bindings through INotifyDataErrorInfo.
 */
using ChannelBase;
using JaltaRen.utils;
using JaltaRen.utils.validation;
using ModulLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Resources;
using MVVMSupport;
using WPFLocalizeExtension.Engine;
using System.Globalization;
using System.Collections.Specialized;
using static ChannelBase.SendingChannel;
using JaltaRen.View.Windows;
using static JaltaRen.View.Windows.CMessageBox;
using MaterialDesignThemes.Wpf;
using MyLogger;
using ResourcesLib.Properties;
using System.Text;

namespace JaltaRen.ViewModel.WindowVM
{
    /// <summary>
    /// Raises change notifications through ViewModelBase and reports password errors to WPF through
    /// INotifyDataErrorInfo. Most state lives in notifying properties whose setters raise
    /// OnPropertyChanged after storing the value.
    /// </summary>
    public class MainViewModel : ViewModelBase, INotifyDataErrorInfo
    {
        /// <summary>
        /// Checks the password text inside ValidationPasswordText; it is created once in the
        /// constructor.
        /// </summary>
        private readonly IService _passwordService;

        /// <summary>
        /// Maps a property name to its current error messages. Only the "Password" key is written
        /// in this class, so HasErrors reflects password validity alone.
        /// </summary>
        private Dictionary<string, ICollection<string>> _validationErrors;

        public Dictionary<string, ICollection<string>> ValidationErrors
        {
            get
            {
                return _validationErrors;
            }
            set
            {
                _validationErrors = value;
                OnPropertyChanged(nameof(ValidationErrors));
            }
        }

        /// <summary>
        /// The dictionary and the password service are created before Password is assigned, because
        /// the Password setter starts validation that uses both.
        /// </summary>
        public MainViewModel()
        {
            _validationErrors = new Dictionary<string, ICollection<string>>();
            _passwordService = new ValidationServicePassword();
            // jsonLoader is a field initializer, so it already exists here; the type names and the
            // display names offered to the selector both come from it.
            _ModuleTypes = jsonLoader.JsonsName;
            _ModuleNameShow = jsonLoader.ModuleNames;
            _lang.CollectionChanged += _lang_CollectionChanged;
            // Assigning through the property, not the field, also writes the value back to
            // settings, runs validation and pushes it to a loaded module; no module is loaded yet
            // at this point.
            Password = Properties.Settings.Default.Password;
            // The saved module type is loaded at start when the selector still offers it.
            if (_ModuleNameShow.Contains(_SelectedModuleTypeShow))
                SelectedModuleTypeShow = _SelectedModuleTypeShow;
        }

        /// <summary>
        /// Reacts to changes of the culture list used by ChangeLang. An Add writes the current
        /// Title to the console; every other action does nothing, including the Remove that
        /// ChangeLang makes.
        /// </summary>
        private void _lang_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    Console.WriteLine(Title);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The module currently driving the window. It is replaced only through
        /// SelectedModuleTypeShow, and many commands read it without a null check, so they expect a
        /// module to be loaded.
        /// </summary>
        IModul CurrentModul;
        private JaltaRen.utils.Other.ParseStatusResponce _parseStatusResponce;

        public JaltaRen.utils.Other.ParseStatusResponce ModuleStatusParser
        {
            get { return _parseStatusResponce; }
            set
            {
                _parseStatusResponce = value;
                OnPropertyChanged(nameof(ModuleStatusParser));
            }
        }

        /// <summary>
        /// Together with _lngCount this walks through _lang; the culture applied last sits at index
        /// _startLangIndex + _lngCount - 1. _startLangIndex is only ever set to 0.
        /// </summary>
        private int _startLangIndex = 0;
        private int _lngCount = 0;

        private string _listOfReadSms;

        public string ListOfReadSms
        {
            get { return _listOfReadSms; }
            set
            {
                _listOfReadSms = value;
                OnPropertyChanged(nameof(ListOfReadSms));
            }
        }

        private FilesCreator _filesCreator = new FilesCreator();
        private JaltaRen.utils.SmsSupporter.SmsCreator smsCreator = new utils.SmsSupporter.SmsCreator();
        private string _ImageSource;

        public string ImageSource
        {
            get { return _ImageSource; }
            set
            {
                _ImageSource = value;
                OnPropertyChanged(nameof(ImageSource));
            }
        }

        private string _Title = Resources.MainTitle;

        public string Title
        {
            get { return _Title; }
            set
            {
                _Title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        private string _Password;

        /// <summary>
        /// Every assignment is saved to settings and revalidated, even when the value has not
        /// changed.
        /// </summary>
        public string Password
        {
            get { return _Password; }
            set
            {
                _Password = value;
                Properties.Settings.Default.Password = value;
                // Validation is async void and runs on another thread, so it can still be running
                // when Save and the notification below happen.
                ValidationPasswordText(_Password);
                Properties.Settings.Default.Save();
                OnPropertyChanged(nameof(Password));
                // The module keeps its own copy of the password, so a change must be pushed to it;
                // LoadModul covers the case of a module loaded later.
                if (CurrentModul != null)
                {
                    CurrentModul.AccessPassword = _Password;
                }
            }
        }

        private string _TextForSendOnce;

        public string TextForSendOnce
        {
            get { return _TextForSendOnce; }
            set
            {
                _TextForSendOnce = value;
                OnPropertyChanged(nameof(TextForSendOnce));
            }
        }

        /// <summary>
        /// Supplies both module lists in the constructor; SelectedModuleTypeShow uses its static
        /// FileNameAndShowName map instead.
        /// </summary>
        private JsonLoader jsonLoader = new JsonLoader();
        public ObservableCollection<Control>? CurrentSettingPanel { get; set; }

        private string _CurrentLang;

        public string CurrentLang
        {
            get { return _CurrentLang; }
            set
            {
                _CurrentLang = value;
                OnPropertyChanged(nameof(CurrentLang));
            }
        }

        /// <summary>
        /// Starts as a copy of the cultures that WPFLocalizeExtension has merged; ChangeLang
        /// removes a culture from it, which changes the indices it cycles through.
        /// </summary>
        ObservableCollection<CultureInfo> _lang = new ObservableCollection<CultureInfo>(WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.MergedAvailableCultures);
        Page? ExpertFrame;

        private bool _ExtendedStatReadVis = false;

        public bool ExtendedStatReadVis
        {
            get { return _ExtendedStatReadVis; }
            set
            {
                _ExtendedStatReadVis = value;
                OnPropertyChanged(nameof(ExtendedStatReadVis));
            }
        }

        /// <summary>
        /// Starts collapsed and becomes visible only while the current module reports the Ethernet
        /// channel (see ChannelChange).
        /// </summary>
        private Visibility _DetectModuleButton = Visibility.Collapsed;

        public Visibility DetectModuleButton
        {
            get { return _DetectModuleButton; }
            set
            {
                _DetectModuleButton = value;
                OnPropertyChanged(nameof(DetectModuleButton));
            }
        }

        private RelayCommand? _GetModuleType;

        /// <summary>
        /// Asks the connected device which platform it is and switches to the matching module when
        /// the current one does not support it. The command object is created on first access and
        /// reused after that.
        /// </summary>
        public RelayCommand GetModuleTypeCommand
        {
            get
            {
                return _GetModuleType ?? (_GetModuleType = new RelayCommand(obj =>
                {
                    // The device query blocks, so it runs on a thread-pool task; any change of the
                    // selection goes back to the UI thread through the dispatcher.
                    Task.Run(() =>
                    {
                        ChannelBase.Scsd? response = CurrentModul.GetScsd();
                        // Picks the first registered module whose platform list contains the
                        // reported value V2; if several modules list it, dictionary order decides.
                        IModul? modul = ModelInitializator.Model.Moduls.Values.FirstOrDefault(x => x.modul.Platforms.Contains(response.V2));
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (modul != null)
                            {
                                // Reselecting is skipped when the current module already supports
                                // the reported platform, so the loaded module and its state are
                                // kept.
                                if (!CurrentModul.modul.Platforms.Contains(response.V2))
                                {
                                    SelectedModuleTypeShow = modul.modul.ModulNameShow;
                                }                                
                            }
                            else
                            {
                                CMessageBox.Show(Resources.Lang_NoFoundModul, CMessageBox.CMessageTitle.Error, CMessageBox.CMessageButton.Ok, CMessageBox.CMessageButton.Cancel);
                            }
                        });
                    });
                }));
            }
        }

        public ObservableCollection<Control>? ExpertControl { get; set; }

        /// <summary>
        /// Wired to the module's OnSelectedChannelChange event by LoadModul, so the detect button
        /// follows whichever channel the user picks in the module control.
        /// </summary>
        private void ChannelChange(SendingChannel channel)
        {
            if (channel == SendingChannel.Ethernet)
            {
                DetectModuleButton = Visibility.Visible;
            }
            else
            {
                DetectModuleButton = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Handler for the module's OnExchangeBegin: it clears the previous message, marks the
        /// window busy and hides the SMS counter until progress arrives.
        /// </summary>
        private void DoOnExhengeStart()
        {
            ErrorMessage = string.Empty;
            IsExecute = true;
            IsShowIntermidiateProgress = true;
            VisibilitySmsCount = Visibility.Collapsed;
        }

        /// <summary>
        /// Handler for OnExchangeEnd: it clears the busy state and shows the module's message, as
        /// an error when errorOrNot is true.
        /// </summary>
        private void DoOnExchengeEnd(string message, bool errorOrNot)
        {
            IsExecute = false;
            IsShowIntermidiateProgress = false;
            ShowError(message, errorOrNot);
        }

        /// <summary>
        /// Handler for OnProgressChange; any progress report makes the sent/total counter visible.
        /// For example, (10, 3) shows 3 of 10.
        /// </summary>
        private void OnProgressChange(int TotalCount, int CurrentCount)
        {
            VisibilitySmsCount = Visibility.Visible;
            AlreadySendSmsCount = CurrentCount;
            TotalCountSendSms = TotalCount;
        }

        /// <summary>
        /// Answers the module's OnModuleName request: it returns the ModulName of the first
        /// registered module that lists the platform number, otherwise "Unknown".
        /// </summary>
        string? GetModuleName(int platform)
        {
            string? name = "Unknown";
            foreach (var item in ModelInitializator.Model.Moduls.Values)
            {
                var modul = item.GetModulClass();
                if (modul.Platforms.Contains(platform))
                {
                    name = modul.ModulName;
                    break;
                }
            }
            return name;
        }

        /// <summary>
        /// Bridges the module's byte-based OnShowError callback to CMessageBox: each byte is cast
        /// to the matching enum value and the button pressed is cast back to a byte.
        /// </summary>
        byte DoOnShowError(string Message, byte Title, byte okButton, byte noButton)
        {
            var result = CMessageBox.Show(Message, (CMessageBox.CMessageTitle)Title, (CMessageBox.CMessageButton)okButton, (CMessageBox.CMessageButton)noButton);
            return (byte)result;
        }

        /// <summary>
        /// Handles a module's request to switch to another module type. Only ChangeModuleSetting is
        /// acted on; other values are ignored. answer, PhoneNumb, SendObject and CallbackObject are
        /// not read here.
        /// </summary>
        private void ChangeModul(string modulType, WhatDoWhenModuleChange WhatDo, List<string>? answer, string PhoneNumb, object SendObject, object CallbackObject)
        {
            switch (WhatDo)
            {
                case WhatDoWhenModuleChange.ChangeModuleSetting:
                    // Identifiers starting with "+" are matched against each module's FakeNumb;
                    // all others are matched against ModulName.
                    if (modulType.StartsWith("+"))
                    {
                        IModul? modul = ModelInitializator.Model.Moduls.Values.FirstOrDefault(x => x.modul.FakeNumb == modulType);
                        if (modul != null)
                        {
                            SelectedModuleTypeShow = modul.modul.ModulNameShow;
                            // After the selection change, CurrentModul is the newly loaded module,
                            // so the settings read goes to the new module, not to the one that
                            // raised the event.
                            CurrentModul.ReadSetting(true);
                        }
                        else
                            CMessageBox.Show(Resources.Lang_NoFoundModul, CMessageBox.CMessageTitle.Error, CMessageBox.CMessageButton.Ok, CMessageBox.CMessageButton.Cancel);
                    }
                    else
                    {
                        IModul? modul = ModelInitializator.Model.Moduls.Values.FirstOrDefault(x => x.modul.ModulName == modulType);
                        if (modul != null)
                        {
                            // IsExecute first goes to false, which sets the button map to the idle
                            // layout, and then back to true, which sets it to the busy layout
                            // again.
                            IsExecute = false;
                            // Loading the new module brings in its own channel choice, so the
                            // channel in use is saved first and copied onto the new module
                            // afterwards.
                            SendingChannel temp = CurrentModul.SelectedChannel;
                            SelectedModuleTypeShow = modul.modul.ModulNameShow;
                            CurrentModul.SelectedChannel = temp;
                            IsExecute = true;
                            CurrentModul.ReadSetting(false);
                        }
                        else
                            CMessageBox.Show(Resources.Lang_NoFoundModul, CMessageBox.CMessageTitle.Error, CMessageBox.CMessageButton.Ok, CMessageBox.CMessageButton.Cancel);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Attaches every handler this view model gives a module, in step with UnloadModul, which
        /// removes them. Handlers left attached on a replaced module would keep updating this
        /// window.
        /// </summary>
        private void LoadModul(IModul modul)
        {
            CurrentModul = modul;
            CurrentModul.OnExchangeEnd += DoOnExchengeEnd;
            CurrentModul.OnExchangeBegin += DoOnExhengeStart;
            CurrentModul.OnProgressChange += OnProgressChange;
            // The error and change-module handlers are attached only when the module says it
            // accepts them; the others are always attached.
            if (CurrentModul.CanAddErrorHandler())
            {
                CurrentModul.OnShowError += DoOnShowError;
            }
            if (CurrentModul.CanAddChangeModulHandler())
            {
                CurrentModul.OnChangeModul += ChangeModul;
            }
            CurrentModul.OnModuleName += GetModuleName;
            CurrentModul.OnSelectedChannelChange += ChannelChange;
            CurrentModul.AccessPassword = Password;

            // The module supplies its own UI, which the window shows through the ModuleControl
            // binding.
            Control control = CurrentModul.GetUserControl();
            ModuleControl = control;
        }

        /// <summary>
        /// Detaches every handler LoadModul may have added, including the two optional ones, lets
        /// the module drop its own subscriptions, and clears the shown control.
        /// </summary>
        private void UnloadModul(IModul modul)
        {
            CurrentModul = modul;
            CurrentModul.OnExchangeEnd -= DoOnExchengeEnd;
            CurrentModul.OnExchangeBegin -= DoOnExhengeStart;
            CurrentModul.OnProgressChange -= OnProgressChange;
            CurrentModul.OnShowError -= DoOnShowError;
            CurrentModul.OnChangeModul -= ChangeModul;
            CurrentModul.OnModuleName -= GetModuleName;
            CurrentModul.OnSelectedChannelChange -= ChannelChange;
            CurrentModul.UnloadEvents();
            ModuleControl = null;
        }

        private Page? _CurrentPage;

        public Page CurrentPage
        {
            get { return _CurrentPage; }
            set
            {
                _CurrentPage = value;
                OnPropertyChanged(nameof(CurrentPage));
            }
        }

        private bool _IsExecute;

        /// <summary>
        /// The button map is updated only when the value really changes, but the property
        /// notification is raised on every assignment.
        /// </summary>
        public bool IsExecute
        {
            get { return _IsExecute; }
            set
            {
                if (_IsExecute != value)
                {
                    _IsExecute = value;
                    // Going idle always hides the SMS counter, so a finished or failed send does
                    // not leave stale numbers visible.
                    if (!_IsExecute)
                    {
                        VisibilitySmsCount = Visibility.Collapsed;
                    }
                    // Cancel is enabled only while busy; all the other listed controls are enabled
                    // only while idle.
                    EnablesButton["CancelButton"] = _IsExecute;
                    EnablesButton["ReadSettingButton"] = !_IsExecute;
                    EnablesButton["SendButton"] = !_IsExecute;
                    EnablesButton["SendOptions"] = !_IsExecute;
                    EnablesButton["RequestStatus"] = !_IsExecute;
                    EnablesButton["CurrentState"] = !_IsExecute;
                    EnablesButton["RequestImei"] = !_IsExecute;
                    EnablesButton["RequestIp"] = !_IsExecute;
                    EnablesButton["ModuleType"] = !IsExecute;
                }
                OnPropertyChanged(nameof(IsExecute));
            }
        }

        /// <summary>
        /// Enabled state of named controls, keyed by name; an observable dictionary lets the view
        /// bind to individual keys and update when one changes.
        /// </summary>
        NSwag.Collections.ObservableDictionary<string, bool> _EnablesButton = new NSwag.Collections.ObservableDictionary<string, bool>();

        public NSwag.Collections.ObservableDictionary<string, bool> EnablesButton
        {
            get { return _EnablesButton; }
            set
            {
                _EnablesButton = value;
                OnPropertyChanged(nameof(EnablesButton));
            }
        }

        Control? _ModuleControl;

        public Control? ModuleControl
        {
            get { return _ModuleControl; }
            set
            {
                _ModuleControl = value;
                OnPropertyChanged(nameof(ModuleControl));
            }
        }

        /// <summary>
        /// Starts with the saved selection; the constructor reloads it through the property only if
        /// the saved name is still offered.
        /// </summary>
        string _SelectedModuleTypeShow = Properties.Settings.Default.SelectedModulType;
        /// <summary>
        /// Filled from JsonLoader.FileNameAndShowName. When the display name is not in that map,
        /// TryGetValue leaves the tuple at its default of two nulls.
        /// </summary>
        public (string modelName, string modulType) CurrentFileNameAndModuleType;
        public string CurrentModelName;
        public string CurrentModuleType;

        /// <summary>
        /// Changing the selection persists it, resolves the model name, swaps the module and then
        /// notifies the view.
        /// </summary>
        public string SelectedModuleTypeShow
        {
            get { return _SelectedModuleTypeShow; }
            set
            {
                _SelectedModuleTypeShow = value;

                Properties.Settings.Default.SelectedModulType = value;
                Properties.Settings.Default.Save();
                JsonLoader.FileNameAndShowName.TryGetValue(value, out CurrentFileNameAndModuleType);
                CurrentModelName = CurrentFileNameAndModuleType.modelName;
                CurrentModuleType = CurrentFileNameAndModuleType.modulType;

                // The old module is unloaded before the lookup, because TryGetValue writes
                // straight into CurrentModul and would otherwise lose the reference to it.
                if (CurrentModul != null)
                {
                    UnloadModul(CurrentModul);
                }
                // When no module is registered under the model name, TryGetValue sets CurrentModul
                // to null and no module stays loaded.
                ModelInitializator.Model.Moduls.TryGetValue(CurrentModelName, out CurrentModul);
                if (CurrentModul != null)
                {
                    LoadModul(CurrentModul);
                }
                OnPropertyChanged(nameof(SelectedModuleTypeShow));
            }
        }

        private List<string>? _ModuleTypes;

        public List<string>? ModuleTypes
        {
            get { return _ModuleTypes; }
            set
            {
                _ModuleTypes = value;
                OnPropertyChanged(nameof(ModuleTypes));
            }
        }

        private List<string>? _ModuleNameShow;

        public List<string>? ModuleNameShow
        {
            get { return _ModuleNameShow; }
            set
            {
                _ModuleNameShow = value;
                OnPropertyChanged(nameof(ModuleNameShow));
            }
        }

        private bool _IsShowIntermidiateProgress;

        public bool IsShowIntermidiateProgress
        {
            get { return _IsShowIntermidiateProgress; }
            set
            {
                _IsShowIntermidiateProgress = value;
                OnPropertyChanged(nameof(IsShowIntermidiateProgress));
            }
        }

        private string _ErrorMessage;

        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set
            {
                _ErrorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }

        private bool _IsShowError;

        public bool IsShowError
        {
            get { return _IsShowError; }
            set
            {
                _IsShowError = value;
                OnPropertyChanged(nameof(IsShowError));
            }
        }

        private bool _IsError;

        public bool IsError
        {
            get { return _IsError; }
            set
            {
                _IsError = value;
                OnPropertyChanged(nameof(IsError));
            }
        }

        /// <summary>
        /// Builds the running assembly's version as Major.Minor.Build.Revision, for example
        /// 1.2.3.4. Neither this setter nor the TitleAbout setter raises a change notification.
        /// </summary>
        private string _Version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major +
                                        "." + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Minor +
                                        "." + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Build +
                                        "." + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Revision;

        public string Version
        {
            get { return _Version; }
            set
            {
                _Version = value;
            }
        }

        /// <summary>
        /// Prefixes the About window's static version text with "V".
        /// </summary>
        private string _TitleAbout = $"V{JaltaRen.View.Windows.About.versionCS}";

        public string TitleAbout
        {
            get { return _TitleAbout; }
            set
            {
                _TitleAbout = value;
            }
        }

        /// <summary>
        /// The token passed to each channel Send. NewSourceToken replaces both fields, so every
        /// send starts with a fresh, uncancelled token.
        /// </summary>
        private CancellationTokenSource Source;
        private CancellationToken Token;

        private void NewSourceToken()
        {
            Source = new CancellationTokenSource();
            Token = Source.Token;
        }

        private int _TotalCountSendSms;

        public int TotalCountSendSms
        {
            get { return _TotalCountSendSms; }
            set
            {
                _TotalCountSendSms = value;
                OnPropertyChanged(nameof(TotalCountSendSms));
            }
        }

        private int _AlreadySendSmsCount;

        public int AlreadySendSmsCount
        {
            get { return _AlreadySendSmsCount; }
            set
            {
                _AlreadySendSmsCount = value;
                OnPropertyChanged(nameof(AlreadySendSmsCount));
            }
        }

        private Visibility _VisibilitySmsCount;

        public Visibility VisibilitySmsCount
        {
            get { return _VisibilitySmsCount; }
            set
            {
                _VisibilitySmsCount = value;
                OnPropertyChanged(nameof(VisibilitySmsCount));
            }
        }

        /// <summary>
        /// Runs one send operation on a background task and turns its result into UI state.
        /// ChangingParametersError closes the channel without a message. NoFoundError is shown as a
        /// plain "OK" and also closes it. Other failures show the result message as an error and
        /// close it. Success shows "OK" and leaves closing to the action itself. The busy flags are
        /// cleared on every path.
        /// </summary>
        private void ExecuteMessaging(Func<MessagingResult> action)
        {
            // These property setters run on the background thread, so WPF bindings receive the
            // change notifications from that thread.
            Task.Factory.StartNew(() =>
            {
                NewSourceToken();
                IsExecute = true;
                IsShowIntermidiateProgress = true;
                try
                {
                    MessagingResult result = action.Invoke();
                    // After a failure, the channel of the module's currently selected type is
                    // looked up again and closed, so the next send starts from a closed channel.
                    if (result.Result == Results.ChangingParametersError)
                    {
                        ModelInitializator.Model.Channels.Values.FirstOrDefault(x => x.ChannelType == CurrentModul.SelectedChannel).Close();
                        IsExecute = false;
                    }
                    else if (result.Result == Results.NoFoundError)
                    {
                        ShowError("OK", false);
                        IsExecute = false;
                        ModelInitializator.Model.Channels.Values.FirstOrDefault(x => x.ChannelType == CurrentModul.SelectedChannel).Close();
                    }
                    else if (result.Result != Results.Success)
                    {
                        ShowError(result.Message);
                        ModelInitializator.Model.Channels.Values.FirstOrDefault(x => x.ChannelType == CurrentModul.SelectedChannel).Close();
                    }
                    else
                    {
                        ShowError("OK", false);
                        IsExecute = false;
                    }
                }
                catch (Exception ex)
                {
                    // An exception from the action is logged with its source and stack trace and
                    // shown as an error, after the channel is closed.
                    ModelInitializator.Model.Channels.Values.FirstOrDefault(x => x.ChannelType == CurrentModul.SelectedChannel).Close();
                    MyLogger.Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, LogType.ProgramLog, LogsLevel.Error);
                    ShowError(ex.Message);
                    IsExecute = false;
                    IsShowIntermidiateProgress = false;
                }
                IsShowIntermidiateProgress = false;
                IsExecute = false;
            }).ContinueWith(t =>
            {
                // Catches exceptions that escape the task body, for example one thrown inside the
                // catch block; each inner exception closes the channel and is shown as an error.
                if (t.Exception != null)
                {
                    foreach (Exception ex in t.Exception.InnerExceptions)
                    {
                        ModelInitializator.Model.Channels.Values.FirstOrDefault(x => x.ChannelType == CurrentModul.SelectedChannel).Close();
                        ShowError(ex.Message);
                        IsExecute = false;
                        IsShowIntermidiateProgress = false;
                    }
                }
            });
        }

        /// <summary>
        /// Sets the text first, then the error flag, and shows the message last, so the view sees
        /// the final text and style when it becomes visible. A success message passes isError
        /// false.
        /// </summary>
        public void ShowError(string error, bool isError = true)
        {
            ErrorMessage = error;
            IsError = isError;
            IsShowError = true;
        }

        private RelayCommand _ShowAbout;

        public RelayCommand ShowAboutCommand
        {
            get
            {
                return _ShowAbout ?? (_ShowAbout = new RelayCommand(obj =>
                {
                    About.Show(this);
                }));
            }
        }

        /// <summary>
        /// Each execution switches to the next culture in _lang, wraps to the first after the last,
        /// refreshes every module's view and saves the applied index.
        /// </summary>
        private RelayCommand _ChangeLang;

        public RelayCommand ChangeLang
        {
            get
            {
                return _ChangeLang ?? (_ChangeLang = new RelayCommand(obj =>
                {
                    // A culture named "ru" is removed from the list on each run; once it is gone,
                    // the call finds nothing and the list stays the same.
                    _lang.Remove(_lang.FirstOrDefault(x => x.Name == "ru"));
                    // With three cultures left, the first runs use indices 0, 1 and 2. The fourth
                    // run finds 0 + 3 not below 3, goes to the branch below and applies index 0
                    // again.
                    if (_startLangIndex + _lngCount < _lang.Count)
                    {
                        LocalizeDictionary.Instance.Culture = _lang[_startLangIndex + _lngCount];
                        CurrentLang = LocalizeDictionary.Instance.Culture.DisplayName;
                        _lngCount++;
                        foreach (var model in ModelInitializator.Model.Moduls)
                        {
                            model.Value.RefreshViewWhenLangChange();
                        }
                    }
                    else
                    {
                        // Resets the cycle to the first culture; _lngCount becomes 1 again, so the
                        // next run continues at index 1.
                        _startLangIndex = 0;
                        _lngCount = 0;
                        LocalizeDictionary.Instance.Culture = _lang[_startLangIndex + _lngCount];
                        CurrentLang = LocalizeDictionary.Instance.Culture.DisplayName;
                        _lngCount++;
                        foreach (var model in ModelInitializator.Model.Moduls)
                        {
                            model.Value.RefreshViewWhenLangChange();
                        }
                    }
                    // Stores the index of the culture just applied, which is always one less than
                    // the sum after the increment.
                    Properties.Settings.Default.SaveCurrentCulture = _startLangIndex + _lngCount - 1;
                    Properties.Settings.Default.Save();
                }));
            }
        }

        private RelayCommand _SaveConfig;

        public RelayCommand SaveConfigCommand
        {
            get
            {
                return _SaveConfig ?? (_SaveConfig = new RelayCommand(obj =>
                {
                    _filesCreator.CreateConfigFile(CurrentModul.modul);
                }));
            }
        }

        private RelayCommand _LoadConfig;

        public RelayCommand LoadConfigCommand
        {
            get
            {
                // Loads a saved module model and selects the registered module that supports one
                // of its platforms; a null result from the loader does nothing.
                return _LoadConfig ?? (_LoadConfig = new RelayCommand(obj =>
                {
                    Modul modul = _filesCreator.LoadConfigFile();
                    if (modul != null)
                    {
                        IModul sModul = null;
                        // The inner break stops only the module search for one platform; the outer
                        // loop keeps going, so the match found for the last listed platform that
                        // has one wins.
                        foreach (var item in modul.Platforms)
                        {
                            foreach (IModul tModul in ModelInitializator.Model.Moduls.Values)
                            {
                                if (tModul.modul.Platforms.Contains(item))
                                {
                                    sModul = tModul;
                                    break;
                                }
                            }
                        }
                              
                        if (sModul != null)
                        {
                            // Switching the selection first loads the matching module, so the
                            // loaded model is given to that new module rather than to the previous
                            // one.
                            SelectedModuleTypeShow = sModul.modul.ModulNameShow;
                            CurrentModul.SetNewModel(modul);
                        }
                        else
                        {
                            CMessageBox.Show(Resources.Lang_NoFoundModul, CMessageBox.CMessageTitle.Error, CMessageBox.CMessageButton.Ok, CMessageBox.CMessageButton.Cancel);
                        }
                    }
                }));
            }
        }

        private RelayCommand _OpenLog;
        public RelayCommand OpenLogCommand
        {
            get
            {
                return _OpenLog ?? (_OpenLog = new RelayCommand(obj =>
                {
                    // When LogWindow.cMessageBox is null a new log window is shown; otherwise the
                    // existing one is activated.
                    if (LogWindow.cMessageBox == null)
                    {
                        LogWindow.Show(this);
                    }
                    else
                    {
                        LogWindow.Activate(true);
                    }
                }));
            }
        }

        private RelayCommand _ClearLog;
        public RelayCommand ClearLogCommand
        {
            get
            {
                return _ClearLog ?? (_ClearLog = new RelayCommand(obj =>
                {
                    // The exchange log is shared through Logger, so it is cleared under the same
                    // lock that Logger.Locker provides.
                    lock (Logger.Locker)
                        ExchangeLogText.Clear();
                }));
            }
        }

        private RelayCommand _SendString;

        public RelayCommand SendStringCommand
        {
            get
            {
                return _SendString ?? (_SendString = new RelayCommand(obj =>
                {
                    // Resets the sent counter before a new send so the progress display does not
                    // start from the previous run's count.
                    AlreadySendSmsCount = 0;
                    SendStringMeth(TextForSendOnce);
                }));
            }
        }

        private bool _IsMCP;

        public bool IsMCP
        {
            get { return _IsMCP; }
            set { _IsMCP = value;
                OnPropertyChanged(nameof(IsMCP));
            }
        }

        private bool _IsText;

        public bool IsText
        {
            get { return _IsText; }
            set
            {
                _IsText = value;
                OnPropertyChanged(nameof(IsText));
            }
        }

        /// <summary>
        /// Sends one text over the module's selected channel type. Serial takes numbered message
        /// entries per phone number, Ethernet takes the strings, and Wolverine and USB take ASCII
        /// byte arrays plus the IsMCP flag. Each branch opens the channel, sends and closes it.
        /// </summary>
        private void SendStringMeth(string Text)
        {
            // The list holds the text, and each branch sends whatever it holds.
            List<string> sms = new List<string> { Text };

            // ExecuteMessaging also calls NewSourceToken on its task, so the token that Send reads
            // is the one created there.
            NewSourceToken();

            ExecuteMessaging(() =>
            {
                // Starts as Success, so a channel type not matched by the switch returns success
                // without sending anything.
                MessagingResult result = MessagingResult.Success();
                IChannel channel = ModelInitializator.Model.Channels.Values.FirstOrDefault(x => x.ChannelType == CurrentModul.SelectedChannel);
                switch (CurrentModul.SelectedChannel)
                {
                    case Serial:
                        int count = 0;
                        // Entries are numbered from 1 in list order, so with one text the
                        // dictionary holds key 1 only.
                        Dictionary<int, (string Message, string Destinator)> SMSs = new Dictionary<int, (string, string)>();
                        // When IsText is set, each message is sent as uppercase hex of its
                        // Windows-1251 bytes, two digits per byte; for example "Hi" becomes
                        // "4869". Otherwise the text is sent unchanged.
                        if (IsText)
                        {
                            foreach (string itemm in sms)
                            {
                                count++;
                                //  Convert the string to an array of bytes (UTF-8)
                                Encoding utf8 = Encoding.UTF8;
                                // .NET (Core) knows code page 1251 only through CodePagesEncodingProvider.
                                Encoding win1251 = CodePagesEncodingProvider.Instance.GetEncoding(1251);

                                StringBuilder hex = new StringBuilder();

                                byte[] messageBytes = utf8.GetBytes(itemm);

                                // Encoding.Convert turns the UTF-8 bytes into code page 1251
                                // bytes; characters that code page lacks are replaced by its
                                // fallback.
                                foreach (byte b in Encoding.Convert(utf8, win1251, messageBytes))
                                {
                                    // Reconvert the decimal to an hex
                                    hex.Append(b.ToString("X2"));
                                }
                                SMSs.Add(count, (hex.ToString(), "    "));
                            }
                        }
                        else
                        {
                            foreach (string itemm in sms)
                            {
                                count++;
                                SMSs.Add(count, (itemm, "    "));
                            }
                        }
                        result = channel.Open();
                        // NoFoundError from Open is treated as success, so the send still goes
                        // ahead; any other failure returns at once and leaves closing to
                        // ExecuteMessaging.
                        if (result.Result != Results.Success && result.Result != Results.NoFoundError)
                            return result;
                        // The same message set is sent once for each phone number the channel
                        // reports; the first failing number stops the loop before the rest are
                        // sent.
                        foreach (string phoneNumber in channel.GetPhoneNumbers())
                        {
                            // The module's first platform identifies the target device; Platforms
                            // must have at least one entry.
                            result = channel.Send(SMSs, CurrentModul.modul.Platforms[0], Token, phoneNumber);
                            if (result.Result != Results.Success && result.Result != Results.NoFoundError)
                            {
                                return result;
                            }
                        }
                        // On success the channel is closed here, because ExecuteMessaging does not
                        // close it on the success path.
                        result = channel.Close();
                        break;
                    case Ethernet:
                        result = channel.Open();
                        if (result.Result != Results.Success && result.Result != Results.NoFoundError)
                            return result;
                        // Ethernet takes the plain strings with no phone number.
                        result = channel.Send(sms, CurrentModul.modul.Platforms[0], Token);
                        if (result.Result != Results.Success && result.Result != Results.NoFoundError)
                        {
                            return result;
                        }
                        result = channel.Close();
                        break;
                    case Wolverine:
                        List<byte[]> m = new List<byte[]>();
                        foreach (string item in sms)
                        {
                            // Encoding.ASCII replaces every non-ASCII character with '?', so only
                            // ASCII text reaches Wolverine and USB devices unchanged.
                            m.Add(Encoding.ASCII.GetBytes(item));
                        }
                        result = channel.Open();
                        if (result.Result != Results.Success && result.Result != Results.NoFoundError)
                            return result;
                        result = channel.Send(m, CurrentModul.modul.Platforms[0], Token, null, null, IsMCP);
                        if (result.Result != Results.Success && result.Result != Results.NoFoundError)
                        {
                            return result;
                        }
                        result = channel.Close();
                        break;
                    case USB:
                        List<byte[]> byt = new List<byte[]>();
                        foreach (string item in sms)
                        {
                            byt.Add(Encoding.ASCII.GetBytes(item));
                        }
                        result = channel.Open();
                        if (result.Result != Results.Success && result.Result != Results.NoFoundError)
                            return result;
                        result = channel.Send(byt, CurrentModul.modul.Platforms[0], Token, null, null, IsMCP);
                        if (result.Result != Results.Success && result.Result != Results.NoFoundError)
                        {
                            return result;
                        }
                        result = channel.Close();
                        break;
                }
                return result;
            });
        }

        /// <summary>
        /// Runs the password check on a thread-pool task and then adds or removes the "Password"
        /// entry, raising ErrorsChanged only when the state is set or cleared.
        /// </summary>
        private async void ValidationPasswordText(string text)
        {
            ICollection<string> validationErrors = null;
            // ConfigureAwait(false) means the code after the await is not tied to the calling
            // thread, so the dictionary update and ErrorsChanged may run on a pool thread.
            var resultTask = Task.Run(() => {
                return _passwordService.ValidationText(text, out validationErrors);
            }).ConfigureAwait(false);
            
            var result = await resultTask;
            // A failure replaces the previous message list; a pass removes the entry only if one
            // exists, so repeated valid input raises no event.
            if (!result)
            {
                _validationErrors["Password"] = validationErrors;
                RaiseErrorsChanged("Password");
            }
            else if (_validationErrors.ContainsKey("Password"))
            {
                _validationErrors.Remove("Password");
                RaiseErrorsChanged("Password");
            }
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        private void RaiseErrorsChanged(string propertyName)
        {
            if (ErrorsChanged != null)
                ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns null for an empty property name or for a property with no recorded errors;
        /// otherwise returns the stored message collection.
        /// </summary>
        public System.Collections.IEnumerable GetErrors(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName) ||
              !_validationErrors.ContainsKey(propertyName)) return null;
            return _validationErrors[propertyName];
        }

        public bool HasErrors
        {
            get
            {
                return _validationErrors.Count > 0;
            }
        }

        /// <summary>
        /// Forwards to the shared Logger collection, so every view bound here sees the same log
        /// lines and any assignment replaces them globally.
        /// </summary>
        public ObservableCollection<string> ExchangeLogText
        {
            get { return Logger.ExchangeLogTemp; }
            set { Logger.ExchangeLogTemp = value; }
        }

        /// <summary>
        /// Key handler that opens the log window, or activates it if already open, when an Alt key
        /// and L are both held; the state is read from Keyboard, not from the event arguments.
        /// </summary>
        public void OpenDebugLog(object sender, KeyEventArgs? e)
        {
            if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
            {
                if (Keyboard.IsKeyDown(Key.L))
                {
                    if (LogWindow.cMessageBox == null)
                    {
                        LogWindow.Show(this);
                    }
                    else
                    {
                        LogWindow.Activate(true);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the saved direct-open time. A missing, unparsable or zero value falls back to 5:
        /// "12" gives 12, "0" gives 5 and "abc" gives 5.
        /// </summary>
        private int _TimeDirectOpen = int.TryParse(Properties.Settings.Default.DirectTimeOpen, out int time)
            ? (time == 0 ? 5 : time) : 5;

        public int TimeDirectOpen
        {
            get { return _TimeDirectOpen; }
            set
            {
                _TimeDirectOpen = value;
                OnPropertyChanged(nameof(TimeDirectOpen));
            }
        }

        /// <summary>
        /// Timer-style handler that writes the current local time to the exchange log at normal
        /// level.
        /// </summary>
        private void Tick(object sender, EventArgs e)
        {
            Logger.WriteLog(DateTime.Now.ToString(), LogType.ExchangeLog, LogsLevel.Normal);
        }

         private RelayCommand? _closeInfo;
        /// <summary>
        /// Closes the open MaterialDesign dialog by running DialogHost.CloseDialogCommand with this
        /// view model as the parameter and no target element.
        /// </summary>
        public RelayCommand CloseInfo => _closeInfo ?? (_closeInfo = new RelayCommand(obj =>
        {
            DialogHost.CloseDialogCommand.Execute(this, null);
        }));
    }
}
