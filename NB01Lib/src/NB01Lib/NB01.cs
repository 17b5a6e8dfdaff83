using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using ChannelBase;
using GSM2Lib;
using GSM2Lib.Util.Validation;
using GSM4Lib.ViewModel;
using ModulLib;
using MyLogger;
using NB01Lib.View.Editors;
using NB01Lib.View.MainView;
using NB01Lib.ViewModel.Editors;

namespace NB01Lib
{
    /// <summary>
    /// Module entry point of NB-IoT. It is the GSM II module (GSM2: device description, model,
    /// settings file and host events) with its own name and its own screen: the NB-IoT main view
    /// model of this assembly with the NB01 user frame, status parser and texts. The host calls
    /// arrive through IModul, which this class implements again so that they reach its own view
    /// model.
    /// </summary>
    public class NB01 : GSM2, IModul
    {
        private MainView mainView { get; set; } = null;
        private MainViewModel mainViewModel { get; set; } = null;

        /// <summary>
        /// The program's key for this module (the ModulName of its configuration file).
        /// </summary>
        public new string ModulName { get; } = "Nb_IoT";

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

        /// <summary>
        /// Raises OnSelectedChannelChange and stores the channel, as GSM2 does. Its one caller, the
        /// channel list's own selection (ChannelName.IsSelected), passes false for changeList: the
        /// list already shows the channel.
        /// </summary>
        public void InvokeSelectedChannelChange(SendingChannel channel, bool changeList)
        {
            InvokeSelectedChannelChange(channel);
        }

        /// <summary>
        /// The module's version ends in V3 (ParseStatusResponce). The user frame and every NB-IoT
        /// mode editor of the expert frame show or hide their parts by it.
        /// </summary>
        public void ChangeByV3(int v3)
        {
            if (mainViewModel == null)
            {
                return;
            }
            mainViewModel.GSM2FrameVM.ChangeVisibleByV3(v3);
            foreach (var group in mainViewModel.ExpertFrameVM.ExpertGroups)
            {
                foreach (var parametr in group.ParametrCollection)
                {
                    foreach (Control control in parametr.Controls)
                    {
                        (control.DataContext as NB01ModeWorkVM)?.ChangeVisibleByV3(v3);
                    }
                }
            }
        }

        /// <summary>
        /// The expert frame edits the NB-IoT mode byte (0x44) with NB01ModeWork rather than with the
        /// bit field editor that GSM2Lib gives it.
        /// </summary>
        private void UseModeEditor()
        {
            foreach (var group in mainViewModel.ExpertFrameVM.ExpertGroups)
            {
                foreach (var parametr in group.ParametrCollection.Where(x => x._model.Header == (byte)ParamHeaders.NbIotModuleModeWork))
                {
                    parametr.Controls.Clear();
                    foreach (IGsmValue value in parametr._model.GsmValues.OrderBy(x => x.ShowIndex))
                    {
                        parametr.Controls.Add(new NB01ModeWork
                        {
                            DataContext = new NB01ModeWorkVM(new ValidationServiceNothing(), parametr._model, value.MarkForUserMode) { ShowIndex = value.ShowIndex }
                        });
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
                UseModeEditor();
                // As GSM II's view model does at its end, once the mode editor is in: loads the
                // editors from the model.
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
            return new NB01();
        }
    }
}
