/*
 * Drives the channel selection panel: it builds one ChannelName per channel in the NB01 object,
 * caches each channel's left and right settings controls by channel type, and shows the pair for
 * the selected channel. Selection moves two ways: ChannelChangeHand sets IsSelected on the list
 * items, which report to NB01, while ChannelChange, subscribed to NB01's OnSelectedChannelChange,
 * swaps in the cached controls and panel titles. Order matters in construction: the list and
 * dictionaries are filled and the handler subscribed before any item is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using ChannelBase;
using System.Windows;
using System.Xml.XPath;
using NB01Lib;
using MVVMSupport;
using ModulLib;
namespace GSM4Lib.ViewModel.Channel
{
    public class MainChannelVM : ViewModelBase
    {
        /// <summary>
        /// Bound list of channels; item order follows MainClass.Channels.
        /// </summary>
        public ObservableCollection<ChannelName> ChannelNames { get; set; } = new ObservableCollection<ChannelName>();

        // Ключ - тип канала, значение пользовательский интерфейс с настройками левой части канала
        private Dictionary<SendingChannel, Control> LeftChannelSettingUserControls { get; set; }
            = new Dictionary<SendingChannel, Control>();

        // Ключ - тип канала, значение пользовательский интерфейс с настройками правой части канала
        private Dictionary<SendingChannel, Control> RightChannelSettingUserControls { get; set; }
            = new Dictionary<SendingChannel, Control>();

        private NB01 MainClass { get; set; }

        public MainChannelVM(NB01 obj)
        {
            MainClass = obj;
            FillChannelNamesCollection();
            // Restores the stored selection; if no item matches model.SelectedChannel the first
            // item is selected, which throws ArgumentOutOfRangeException when MainClass.Channels
            // is empty.
            ChannelName ex = ChannelNames.FirstOrDefault(x=>x.Type == MainClass.model.SelectedChannel);

            if (ex != null)
            {
                ex.IsSelected = true;
            }
            else
            {
                ChannelNames[0].IsSelected = true;
            }
        }

        #region LeftRightSettingEnable

        /// <summary>
        /// Both flags start enabled and change only through their setters; nothing in this class
        /// changes them.
        /// </summary>
        private bool _LeftSettingEnable = true;
        public bool LeftSettingEnable 
        { 
            get=>_LeftSettingEnable; 
            set
            {
                _LeftSettingEnable = value;
                OnPropertyChanged("LeftSettingEnable");
            }
        }

        private bool _RightSettingEnable = true;
        public bool RightSettingEnable 
        { 
            get=> _RightSettingEnable; 
            set
            {
                _RightSettingEnable = value;
                OnPropertyChanged("RightSettingEnable");
            }
        }

        #endregion


        // Изменение канала передачи данных, если произошло событие. Генерируется ИМЕННО из класса
        public void ChannelChangeHand(SendingChannel channel)
        {
            // Every item whose Type equals channel is selected and the rest deselected; selecting
            // notifies NB01 and rewrites model.SelectedChannel, deselecting only updates bindings.
            foreach(ChannelName exType in ChannelNames)
            {
                if(exType.Type == channel)
                {
                    exType.IsSelected = true;
                }
                else
                {
                    exType.IsSelected = false;
                }                
            }
        }

        // Изменение канала передачи данных, если произошел клик по кнопке
        private void ChannelChange(SendingChannel channel)
        {
            // FirstOrDefault on a dictionary yields a default pair when the type is missing, so an
            // unknown channel gives a null control rather than an exception.
            CurrentLeftSettingControl = LeftChannelSettingUserControls.FirstOrDefault(x => x.Key == channel).Value;
            CurrentRightSettingControl = RightChannelSettingUserControls.FirstOrDefault(x => x.Key == channel).Value;

            // Panel titles come from the first channel whose type matches; if none matches, the
            // previous titles stay.
            foreach(IChannel exChannel in MainClass.Channels)
            {
                if(exChannel.ChannelType == channel)
                {
                    LeftPanelSettingName = exChannel.GetLeftSettingName();
                    RightPanelSettingName = exChannel.GetRightSettingName();
                    break;
                }
            }

            if (CurrentLeftSettingControl != null)
                LeftSettingControlVisibility = Visibility.Visible;
            // The right panel collapses when its channel has no right-side control.
            if (CurrentRightSettingControl != null)
                RightSettingControlVisibility = Visibility.Visible;
            else RightSettingControlVisibility = Visibility.Collapsed;
                
        }

        private string _LeftPanelSettingName;
        public string LeftPanelSettingName
        {
            get { return _LeftPanelSettingName; }
            set 
            {
                _LeftPanelSettingName = value;
                OnPropertyChanged("LeftPanelSettingName");
            }
        }

        private string _RightPanelSettingName;
        public string RightPanelSettingName
        {
            get { return _RightPanelSettingName; }
            set
            {
                _RightPanelSettingName = value;
                OnPropertyChanged("RightPanelSettingName");
            }
        }

        /// <summary>
        /// Bound to the left panel; the instance is the one cached for the channel, so the same
        /// control object is shown again each time that channel is reselected.
        /// </summary>
        private Control _CurrentLeftSettingControl;
        public Control CurrentLeftSettingControl
        {
            get { return _CurrentLeftSettingControl; }
            set 
            {
                _CurrentLeftSettingControl = value;
                OnPropertyChanged("CurrentLeftSettingControl");
            }
        }

        private Control _CurrentRightSettingControl;
        public Control CurrentRightSettingControl
        {
            get { return _CurrentRightSettingControl; }
            set
            {
                _CurrentRightSettingControl = value;
                OnPropertyChanged("CurrentRightSettingControl");
            }
        }

        /// <summary>
        /// Starts as Visible, since that is the zero value of Visibility.
        /// </summary>
        private Visibility _LeftSettingControlVisibility;
        public Visibility LeftSettingControlVisibility
        {
            get { return _LeftSettingControlVisibility; }
            set
            {
                _LeftSettingControlVisibility = value;
                OnPropertyChanged("LeftSettingControlVisibility");
            }
        }

        private Visibility _RightSettingControlVisibility;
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
        /// Called once from the constructor; Dictionary.Add throws ArgumentException if two
        /// channels share a ChannelType, so each type must be unique. Each item gets MainClass so
        /// its IsSelected setter can reach NB01.
        /// </summary>
        private void FillChannelNamesCollection()
        {
            foreach(IChannel exChannel in MainClass.Channels)
            {
                ChannelName temp = new ChannelName()
                {
                    Name = exChannel.GetChannelName(),
                    Type = exChannel.ChannelType,
                    MainClass = MainClass
                };
                MainClass.OnSelectedChannelChange += ChannelChange;
                ChannelNames.Add(temp);
                LeftChannelSettingUserControls.Add(exChannel.ChannelType, exChannel.GetLeftSettingControl());
                RightChannelSettingUserControls.Add(exChannel.ChannelType, exChannel.GetRightSettingControl());
            }
        }

        /// <summary>
        /// Re-reads each channel's display name into the item with the same type; channels without
        /// an item are skipped, and no items are added or removed.
        /// </summary>
        public void RefreshName()
        {
            foreach (IChannel exChannel in MainClass.Channels)
            {
                ChannelName ex = ChannelNames.FirstOrDefault(x=>x.Type == exChannel.ChannelType);
                if(ex != null)
                {
                    ex.Name = exChannel.GetChannelName();
                }
            }
        }
    }
}
