/*
 * Builds the channel selector for the settings screen: one ChannelName entry per channel of the
 * GSM2 object, plus the left and right setting controls that each channel supplies. Selecting an
 * entry stores the model's SelectedChannel and calls into GSM2. ChannelChange is subscribed to
 * GSM2's OnSelectedChannelChange and swaps the bound controls, the panel titles and the right
 * panel's visibility. The constructor fills every collection before it selects anything.
 * RefreshName re-reads display names without rebuilding the list, and ChannelChangeHand lets code
 * select a channel the way a radio button does.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GSM2Lib.ViewModel.Channel
{
    public class MainChannelVM: MVVMSupport.ViewModelBase
    {
        private string _LeftPanelSettingName;
        private string _RightPanelSettingName;
        private Control _CurrentLeftSettingControl;
        private Control _CurrentRightSettingControl;
        private Visibility _LeftSettingControlVisibility;
        private Visibility _RightSettingControlVisibility;

        /// <summary>
        /// The GSM2 object whose Channels list and model this view model reads; every ChannelName
        /// gets the same reference.
        /// </summary>
        private GSM2 MainClass { get; set; }
        public ObservableCollection<ChannelName> ChannelNames { get; set; } = new ObservableCollection<ChannelName>();
        /// <summary>
        /// Setting controls keyed by channel type and filled once in FillChannelNamesCollection;
        /// ChannelChange picks from these and does not ask a channel again.
        /// </summary>
        private Dictionary<ChannelBase.SendingChannel, Control> LeftChannelSettingUserControls { get; set; } = new Dictionary<ChannelBase.SendingChannel, Control>();
        private Dictionary<ChannelBase.SendingChannel, Control> RightChannelSettingUserControls { get; set; } = new Dictionary<ChannelBase.SendingChannel, Control>();

        /// <summary>
        /// Restores the model's saved SelectedChannel. If no entry has that type, the first entry
        /// is selected instead, so MainClass.Channels must hold at least one channel or
        /// ChannelNames[0] throws. Either way the selection goes through ChannelName.IsSelected, so
        /// GSM2 and the model are told of it during construction.
        /// </summary>
        public MainChannelVM(GSM2 obj)
        {
            MainClass = obj;
            // Must run before the selection below: it sets MainClass on each entry, which
            // IsSelected uses, and fills the control dictionaries that ChannelChange reads.
            FillChannelNamesCollection();
            var temp = ChannelNames.FirstOrDefault(x => x.Type == MainClass.model.SelectedChannel);
            if (temp != null)
            {
                temp.IsSelected = true;
            }
            else
                ChannelNames[0].IsSelected = true;
        }

        private bool _LeftSettingEnable = true;
        public bool LeftSettingEnable
        {
            get { return _LeftSettingEnable; }
            set
            {
                _LeftSettingEnable = value;
                OnPropertyChanged("LeftSettingEnable");
            }
        }

        private bool _RightSettingEnable = true;
        public bool RightSettingEnable
        {
            get { return _RightSettingEnable; }
            set
            {
                _RightSettingEnable = value;
                OnPropertyChanged("RightSettingEnable");
            }
        }

        /// <summary>
        /// Selects the entry whose Type equals channel and clears all others, as a radio group
        /// would. Only the matching entry raises the change through IsSelected. If none matches,
        /// every entry ends up cleared and nothing is raised.
        /// </summary>
        public void ChannelChangeHand(ChannelBase.SendingChannel channel)
        {
            foreach (var item in ChannelNames)
            {
                if (item.Type == channel)
                {
                    item.IsSelected = true;
                }
                else
                {
                    item.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Смена канала связи через радиокнопки
        /// </summary>
        /// <param name="channel"></param>
        private void ChannelChange(ChannelBase.SendingChannel channel)
        {
            // FirstOrDefault on a dictionary yields a default KeyValuePair when the key is absent,
            // so an unknown channel gives a null control rather than an exception.
            CurrentLeftSettingControl = LeftChannelSettingUserControls.FirstOrDefault(x => x.Key == channel).Value;
            CurrentRightSettingControl = RightChannelSettingUserControls.FirstOrDefault(x => x.Key == channel).Value;

            // Titles come from the first channel of that type; if none matches, the previous
            // titles stay.
            foreach (var item in MainClass.Channels)
            {
                if (item.ChannelType == channel)
                {
                    LeftPanelSettingName = item.GetLeftSettingName();
                    RightPanelSettingName = item.GetRightSettingName();
                    break;
                }
            }

            // The left panel is only ever made visible here, while the right panel is collapsed
            // when its channel has no control.
            if (CurrentLeftSettingControl != null)
            {
                LeftSettingControlVisibility = Visibility.Visible;
            }

            if (CurrentRightSettingControl != null)
            {
                RightSettingControlVisibility = Visibility.Visible;
            }
            else
                RightSettingControlVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Наименование настроек левой панели
        /// </summary>
        public string LeftPanelSettingName
        {
            get { return _LeftPanelSettingName; }
            set
            {
                _LeftPanelSettingName = value;
                OnPropertyChanged("LeftPanelSettingName");
            }
        }

        /// <summary>
        /// Наименование настроек правой панели
        /// </summary>
        public string RightPanelSettingName
        {
            get { return _RightPanelSettingName; }
            set
            {
                _RightPanelSettingName = value;
                OnPropertyChanged("RightPanelSettingName");
            }
        }

        public Control CurrentLeftSettingControl
        {
            get { return _CurrentLeftSettingControl; }
            set
            {
                _CurrentLeftSettingControl = value;
                OnPropertyChanged("CurrentLeftSettingControl");
            }
        }

        public Control CurrentRightSettingControl
        {
            get { return _CurrentRightSettingControl; }
            set
            {
                _CurrentRightSettingControl = value;
                OnPropertyChanged("CurrentRightSettingControl");
            }
        }

        public Visibility LeftSettingControlVisibility
        {
            get { return _LeftSettingControlVisibility; }
            set
            {
                _LeftSettingControlVisibility = value;
                OnPropertyChanged("LeftSettingControlVisibility");
            }
        }

        public Visibility RightSettingControlVisibility
        {
            get { return _RightSettingControlVisibility; }
            set
            {
                _RightSettingControlVisibility = value;
                OnPropertyChanged("RightSettingControlVisibility");
            }
        }
        /// <summary>
        /// Creates one ChannelName per channel and stores the channel's left and right controls
        /// under its type. Dictionary.Add throws ArgumentException if two channels share a
        /// ChannelType, so each type must appear once.
        /// </summary>
        private void FillChannelNamesCollection()
        {
            foreach (var item in MainClass.Channels)
            {
                var channelNameVM = new ChannelName
                {
                    Name = item.GetChannelName(),
                    Type = item.ChannelType,
                    MainClass = this.MainClass,
                };
                MainClass.OnSelectedChannelChange += new ModulLib.OnSelectedChannelChange(ChannelChange);

                ChannelNames.Add(channelNameVM);
                LeftChannelSettingUserControls.Add(item.ChannelType, item.GetLeftSettingControl());
                RightChannelSettingUserControls.Add(item.ChannelType, item.GetRightSettingControl());
            }
        }

        /// <summary>
        /// Re-reads each channel's display name into its existing entry, keeping selection and
        /// bindings; channels without an entry are skipped.
        /// </summary>
        public void RefreshName()
        {
            foreach (var item in MainClass.Channels)
            {
                var temp = ChannelNames.FirstOrDefault(x => x.Type == item.ChannelType);
                if (temp != null)
                {
                    temp.Name = item.GetChannelName();
                }
            }
        }
    }

    /// <summary>
    /// One radio-button entry in ChannelNames: a display name, a channel type, and the GSM2 object
    /// that it reports a selection to.
    /// </summary>
    public class ChannelName : MVVMSupport.ViewModelBase
    {
        private string _Name;
        private bool _IsSelected;

        public GSM2Lib.GSM2 MainClass { get; set; }

        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                OnPropertyChanged("Name");
            }
        }

        //Необходимо для радиокнопок
        public bool IsSelected
        {
            get { return _IsSelected; }
            // Setting true calls MainClass.InvokeSelectedChannelChange with this Type and then
            // stores it as the model's SelectedChannel, even when the entry was already selected;
            // setting false only updates the flag. MainClass must be assigned first, as the object
            // initializer in FillChannelNamesCollection does.
            set
            {
                _IsSelected = value;
                if (value == true)
                {
                    MainClass.InvokeSelectedChannelChange(Type);
                    MainClass.model.SelectedChannel = Type;
                }
                OnPropertyChanged("IsSelected");
            }
        }

        public ChannelBase.SendingChannel Type { get; set; }

        public ChannelName(){}
    }
}
