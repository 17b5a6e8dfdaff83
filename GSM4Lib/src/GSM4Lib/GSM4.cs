using System;
using System.Collections.Generic;
using System.Windows.Controls;
using ChannelBase;
using GSM2Lib;
using GSM4Lib.View.MainView;
using GSM4Lib.ViewModel;
using ModulLib;
using MyLogger;

namespace GSM4Lib
{
    /// <summary>
    /// Module entry point of GSM IV (4G LTE). It is the GSM II module (GSM2: device description,
    /// model, settings file and host events) with its own name and its own screen: the GSM IV main
    /// view model with the GSM4 user frame, status parser and texts. The host calls arrive through
    /// IModul, which this class implements again so that they reach its own view model.
    /// </summary>
    public class GSM4 : GSM2, IModul
    {
        private MainView mainView { get; set; } = null;
        private MainViewModel mainViewModel { get; set; } = null;

        /// <summary>
        /// The program's key for this module (the ModulName of its configuration file).
        /// </summary>
        public new string ModulName { get; } = "GSM IV";

        public new SendingChannel SelectedChannel
        {
            get
            {
                return base.SelectedChannel;
            }
            set
            {
                // As in GSM2, the change reaches the channel view model only when the value
                // differs and the main view model exists.
                if (base.SelectedChannel != value)
                {
                    base.SelectedChannel = value;
                    if (mainViewModel != null)
                    {
                        mainViewModel.ChannelVM.ChannelChangeHand(value);
                    }
                }
            }
        }

        private void CreateExpertFrame()
        {
            try
            {
                mainView = new MainView();
                mainViewModel = new MainViewModel(this);
                // As GSM II's view model does at its end: fills the editors and lists from the model.
                mainViewModel.RefreshView();
                mainView.DataContext = mainViewModel;
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, LogType.ConfiguratorLog, LogsLevel.Debug);
            }
        }

        public new Control GetUserControl()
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

        public new void ReadSetting(bool fromSim)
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

        public new void RefreshViewWhenLangChange()
        {
            if (mainViewModel != null)
            {
                mainViewModel.RefreshView();
            }
        }

        public new void ParseAnswer(List<string> answer, string phoneNumb)
        {
            mainViewModel.ParseAnswer(answer, phoneNumb);
        }

        public new void SendSetting(SendCommandObject obj)
        {
            mainViewModel.SendSettingCommand.Execute(obj);
        }

        public new void UnloadEvents()
        {
            if (mainViewModel != null)
            {
                mainViewModel.UnloadEvents();
            }
        }

        public new Scsd GetScsd()
        {
            return mainViewModel.GetScsd();
        }

        public new void SetNewModel(Modul _modul)
        {
            modul = _modul;
            mainViewModel.RefreshView();
        }

        public new IModul GetInstanse()
        {
            return new GSM4();
        }
    }
}
