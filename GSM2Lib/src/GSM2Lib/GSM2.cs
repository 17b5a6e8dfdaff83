/*
 * Implements the host's module interface for one device type, holding the module description
 * (modul), the editable settings model and the lazily built main view. SetModel assigns the
 * description, creates an empty model and overlays the saved channel choice and send flags from a
 * per-user settings file; SaveSetting writes the description to ConfigFilePath and the model to
 * that settings file. Assigning modul again, as SetNewModel does, merges the new description's
 * values into the parameters the model already holds. The Invoke methods pass view-model activity
 * on to whatever handlers the host attached, and the command methods forward to the main view
 * model, which exists only after GetUserControl.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using ModulLib;
using CommunicationModule.View.ExpertMode;
using CommunicationModule.ViewModel.ExpertMode;
using ResourcesLib;
using System.Windows;
using Newtonsoft.Json;
using ChannelBase;
using GSM2Lib.View.MainView;
using GSM2Lib.ViewModel;
using GSM2Lib.Model;
using MyLogger;
using System.Reflection;
using System.Windows.Controls.Primitives;

namespace GSM2Lib
{
    public class GSM2 : IModul
    {
        public string AccessPassword { get; set; }
        public string ConfigFilePath { get; set; }
        /// <summary>
        /// A per-user file of each module class (GSM2Setting.json, GSM4Setting.json, NB01Setting.json)
        /// holding the channel choice and send flags. This is separate from ConfigFilePath, which
        /// holds the serialized modul.
        /// </summary>
        private string SettingsPath => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\EvviNor\\ModuleSetting\\" + GetType().Name + "Setting.json";

        private ModulLib.Modul _modul;
        /// <summary>
        /// The setter merges into the current model at once, so the order in which modul and model
        /// are assigned decides whether a merge happens; SetModel assigns modul before it creates
        /// the new model.
        /// </summary>
        public ModulLib.Modul modul
        {
            get { return _modul; }
            set
            {
                _modul = value;
                UpdateModel();
            }
        }

        public void SaveSetting()
        {
            // TypeNameHandling.Auto writes type names wherever the runtime type differs from the
            // declared one, so concrete types behind interface or base-type members can be
            // restored by a reader that uses the same setting.
            string jsonString = JsonConvert.SerializeObject(modul, Formatting.Indented, new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto
            });
            File.WriteAllText(ConfigFilePath, jsonString);
            // Both branches write the same model file; the first branch creates the folder
            // beforehand, because WriteAllText does not create missing directories.
            if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)+"\\EvviNor\\ModuleSetting"))
            {
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\EvviNor\\ModuleSetting");
                string FileSetting = JsonConvert.SerializeObject(model, Formatting.Indented);
                File.WriteAllText(SettingsPath, FileSetting);
            }
            else
            {
                string FileSetting = JsonConvert.SerializeObject(model, Formatting.Indented);
                File.WriteAllText(SettingsPath, FileSetting);
            }
        }

        private bool LoadSetting()
        {
            try
            {
                Logger.WriteLog("Setting path " + SettingsPath, LogType.ConfiguratorLog, LogsLevel.Debug);
                if (File.Exists(SettingsPath))
                {
                    Logger.WriteLog("Setting path exist", LogType.ConfiguratorLog, LogsLevel.Debug);
                    // Only the channel, the expert-mode flag and four section send flags are
                    // copied, and the model's parameters are not taken from this file. A missing
                    // file returns false and keeps the new model's defaults; any read or parse
                    // failure is logged and also returns false.
                    ModelGSM2 FileSettingModel = JsonConvert.DeserializeObject<ModelGSM2>(File.ReadAllText(SettingsPath));
                    model.SelectedChannel = FileSettingModel.SelectedChannel;
                    model.ExpertModeEnable = FileSettingModel.ExpertModeEnable;
                    model.ChannelSettingSend = FileSettingModel.ChannelSettingSend;
                    model.ApnSettingSend = FileSettingModel.ApnSettingSend;
                    model.NtpSettingSend = FileSettingModel.NtpSettingSend;
                    model.NewPasswordSend = FileSettingModel.NewPasswordSend;
                    return true;
                }
                else
                {
                    return false;
                }
                
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, LogType.ConfiguratorLog, LogsLevel.Error);
                return false;
            }
        }

        public ModelGSM2 model { get; set; }

        private MainView mainView { get; set; } = null;
        private MainViewModel mainViewModel { get; set; } = null;
        private ChannelBase.SendingChannel _SelectedChannel;
        public ChannelBase.SendingChannel SelectedChannel
        {
            get
            {
                return _SelectedChannel;
            }
            set
            {
                // Only a real change is passed on, and only once the main view model exists;
                // before GetUserControl the value is just stored.
                if (_SelectedChannel != value)
                {
                    _SelectedChannel = value;
                    if (mainViewModel != null)
                    {
                        mainViewModel.ChannelVM.ChannelChangeHand(value);
                    }
                }
            }
        }

        public List<ChannelBase.IChannel> Channels { get; set; }

        public string ModulName { get; } = "GSM II";

        public List<ChannelBase.SendingChannel> ModulAvaibleChannel { get; set; } = new List<ChannelBase.SendingChannel>
        {
            ChannelBase.SendingChannel.SmsModem,
            ChannelBase.SendingChannel.DirectChannel,
            ChannelBase.SendingChannel.TcpIp,
            ChannelBase.SendingChannel.TcpIpDalnovo,
            ChannelBase.SendingChannel.MasterSim,
            ChannelBase.SendingChannel.OnlyText
        };

        public event OnSelectedChannelChange OnSelectedChannelChange;
        public event ExchangeBegin OnExchangeBegin;
        public event ExchangeEnd OnExchangeEnd;
        public event ShowError OnShowError;
        public event ProgressChange OnProgressChange;
        public event ChangeModul OnChangeModul;
        public event GetModuleName OnModuleName;

        /// <summary>
        /// Each Invoke method raises its event only when a handler is attached; with none attached,
        /// the call does nothing.
        /// </summary>
        public void InvokeChangeModul(string ModuleType, WhatDoWhenModuleChange whatDo, List<string> answer = null, string phoneNumb = null, object SendObject = null, object CallBackObject = null)
        {
            OnChangeModul?.Invoke(ModuleType, whatDo, answer, phoneNumb, SendObject, CallBackObject);
        }

        public void InvokeExchangeBegin()
        {
            OnExchangeBegin?.Invoke();
        }

        public void InvokeExchangeEnd(string Message, bool ErrorOrNot)
        {
            OnExchangeEnd?.Invoke(Message, ErrorOrNot);
        }

        public string InvokeGetModuleName(int platform)
        {
            // Returns null when no handler is attached.
            return OnModuleName?.Invoke(platform);
        }

        public void InvokeSelectedChannelChange(ChannelBase.SendingChannel channel)
        {
            // Handlers are notified before SelectedChannel is updated, so the property still holds
            // the old channel while they run.
            OnSelectedChannelChange?.Invoke(channel);
            SelectedChannel = channel;
        }

        public DialogResultModul InvokeShowError(string Message, CMessageTitle Title, CMessageButton okButton, CMessageButton noButton)
        {
            // The enum arguments travel as bytes, and the handler's byte reply is converted back
            // to DialogResultModul.
            byte? returnValue = OnShowError?.Invoke(Message, (byte)Title, (byte)okButton, (byte)noButton);
            return (DialogResultModul)returnValue;
        }

        public void InvokeProgressChange(int TotalCount, int CountNow)
        {
            OnProgressChange?.Invoke(TotalCount, CountNow);
        }

        private void UpdateModel()
        {
            // Skipped while model is null or has no parameters, so the first description is used
            // as it is.
            if (model != null && model.Parameters.Count > 0)
            {
                foreach (Group Group in modul.GroupParameters)
                {
                    // Iterates a copy because GroupParam entries are replaced by index inside this
                    // loop.
                    foreach (Parametr Param in Group.GroupParam.ToList())
                    {
                        // Parameters are matched by Header. For example, if the new modul has a
                        // parameter with Header 5 and the model already has one, the new values
                        // are copied into the model's object; a header the model lacks is added to
                        // the model as it is.
                        Parametr oldParam = model.Parameters.FirstOrDefault(x => x.Header == Param.Header);
                        if (oldParam != null)
                        {
                            foreach (IGsmValue gsmValue in Param.GsmValues)
                            {
                                // Values are paired by MarkForUserMode, and First throws if the
                                // model's parameter has no value with the same mark. When both
                                // sides are balance templates, the template list is copied instead
                                // of Value.
                                IGsmValue NewgsmValue = oldParam.GsmValues.First(x => x.MarkForUserMode == gsmValue.MarkForUserMode);
                                GsmValueBalanceTemplate Balance = NewgsmValue as GsmValueBalanceTemplate;
                                if (Balance != null)
                                {
                                    GsmValueBalanceTemplate myBalance = gsmValue as GsmValueBalanceTemplate;
                                    if (myBalance != null)
                                    {
                                        Balance.TemplateValues = myBalance.TemplateValues;
                                        continue;
                                    }
                                }

                                NewgsmValue.Value = gsmValue.Value;
                            }
                            // The new modul then holds the model's parameter, the one the editors
                            // change, so what it saves later is what was edited.
                            Group.GroupParam[Group.GroupParam.IndexOf(Param)] = oldParam;
                        }
                        else
                        {
                            model.Parameters.Add(Param);
                        }
                    }
                }
            }
        }

        public GSM2(ModulLib.Modul _modul, string filePath)
        {
            SetModel(_modul, filePath);
        }

        public GSM2()
        {
            // Loads every WPFLocalizeExtension.dll found anywhere under the current directory.
            // This constructor sets neither modul nor model, so SetModel must follow.
            foreach (string file in Directory.GetFiles(Directory.GetCurrentDirectory(), "*.dll",SearchOption.AllDirectories).Where(x => x.Contains("WPFLocalizeExtension.dll")))
            {
                Assembly.LoadFrom(file);
            }   
        }

        public void SetModel(ModulLib.Modul _modul, string configPath)
        {
            modul = _modul;
            model = new ModelGSM2();
            ConfigFilePath = configPath;
            LoadSetting();
        }

        /// <summary>
        /// Failures are only logged. If MainView itself fails, both fields stay null and the next
        /// GetUserControl call tries again; if only the view model fails, the view is kept without
        /// a DataContext and is not rebuilt.
        /// </summary>
        private void CreateExpertFrame()
        {
            try
            {
                mainView = new MainView();
                mainViewModel = new MainViewModel(this);
                mainView.DataContext = mainViewModel;

            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, LogType.ConfiguratorLog, LogsLevel.Debug);
            }
        }

        void Tick(object sender, EventArgs e)
        {
            Console.WriteLine($"{model.Parameters.FirstOrDefault(x => x.Header == (int)ModulParametrEnum.MainModulSettingEvent_0x002A).GsmValues[0].Value}");
        }

        /// <summary>
        /// Creates the view once but reattaches the view model's events on every call; UnloadEvents
        /// is the matching detach.
        /// </summary>
        public Control GetUserControl()
        {
            if (mainView == null)
            {
                CreateExpertFrame();
            }
            if (mainViewModel != null)
            {
                mainViewModel.LoadEvents();
            }
            return mainView;
        }


        public Modul GetModulClass()
        {
            return modul;
        }

        public void SetChannels(List<IChannel> channels)
        {
            Channels = channels;
        }

        /// <summary>
        /// This method, ParseAnswer, SendSetting, GetScsd and SetNewModel use mainViewModel without
        /// a null check, so GetUserControl must have created it first.
        /// </summary>
        public void ReadSetting(bool fromSim)
        {
            if (!fromSim)
            {
                mainViewModel.ReadSettingCommand.Execute(null);
            }
            else
            {
                mainViewModel.LoadFromSimCommand.Execute(null);
            }
        }

        public bool CanAddErrorHandler()
        {
            // True only while no handler is attached, so the host can check before subscribing a
            // single error handler.
            if (OnShowError == null)
            {
                return true;
            }
            return false;
        }

        public bool CanAddChangeModulHandler()
        {
            if (OnChangeModul == null)
            {
                return true;
            }
            return false;
        }

        public void RefreshViewWhenLangChange()
        {
            if (mainViewModel != null)
            {
                mainViewModel.RefreshView();
            }
        }

        public void ParseAnswer(List<string> answer, string phoneNumb)
        {
            mainViewModel.ParseAnswer(answer,phoneNumb);
        }

        public void SendSetting(SendCommandObject obj)
        {
            mainViewModel.SendSettingCommand.Execute(obj);
        }

        public void UnloadEvents()
        {
            if (mainViewModel != null)
            {
                mainViewModel.UnloadEvents();
            }
        }

        public Scsd GetScsd()
        {
            return mainViewModel.GetScsd();
        }

        public void SetNewModel(ModulLib.Modul _modul)
        {
            // Assigning modul merges the new description into the existing model before the view
            // is refreshed.
            modul = _modul;
            mainViewModel.RefreshView();
        }

        /// <summary>
        /// Returns a fresh instance through the parameterless constructor, which has no modul or
        /// model until SetModel is called.
        /// </summary>
        public IModul GetInstanse()
        {
            return new GSM2();
        }
    }
}
