/*
 * View-model entry for one sending channel in a list, holding its display name and type and
 * passing selection on to the shared NB01 object.
 */
using MVVMSupport;
using NB01Lib;
using ChannelBase;
using System;
using System.Windows;
using System.Windows.Controls;


namespace GSM4Lib.ViewModel.Channel
{
    public class ChannelName : ViewModelBase
    {
        public NB01 MainClass { get; set; }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set 
            { 
                _Name = value;
                OnPropertyChanged("Name");
            }
        }

        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                // Only selecting is passed on: MainClass must be set first, the change is
                // announced before model.SelectedChannel is written, and deselecting only raises
                // the property change.
                if(value == true)
                {
                    MainClass.InvokeSelectedChannelChange(Type, false);
                    MainClass.model.SelectedChannel = Type;
                }
                OnPropertyChanged("IsSelected");
            }
        }

        public SendingChannel Type { get; set; }

        public ChannelName()
        { }
    }
}
