/*
 * Presents a list of SMS texts in a dialog. The constructor keeps the given list and turns each
 * entry into a SendStringHelp row, labelled with a localized prefix and a 1-based number, which
 * fills SmsCollection. Choosing a number through SmsNumberSelect copies the matching text from the
 * kept list into SmsText, with 0 meaning no selection. The close command and CloseInfoWindow both
 * dismiss the enclosing dialog host.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MaterialDesignThemes.Wpf;

using MVVMSupport;
using JaltaRen.ViewModel.WindowVM;
using ResourcesLib.Properties;

namespace JaltaRen.ViewModel
{
    /// <summary>
    /// Pairs one message body with its display label for a list row. Both are plain auto-properties
    /// with no change notification, so edits made after a row is added are not pushed to bound
    /// views.
    /// </summary>
    public class SendStringHelp
    {
        public string SmsText { get; set; }

        public string SmsIndex { get; set; }
    }

    public class ShowSmsTextVM : ViewModelBase
    {
        #region var

        /// <summary>
        /// Holds the caller's list instance rather than a copy, and SmsNumberSelect reads it at
        /// selection time.
        /// </summary>
        public List<string> SmsList;

        private ObservableCollection<SendStringHelp> _SmsCollection = new ObservableCollection<SendStringHelp>();

        private ObservableCollection<int> _SmsIndex = new ObservableCollection<int>();

        private string _SmsText;

        private int _SmsNumberSelect;

        #endregion

        #region Commands

        private RelayCommand _closeInfo;
        #endregion

        public ShowSmsTextVM(List<string> smsList)
        {
          SmsList = smsList;
          // A null list throws here when Count is read. An empty list leaves the collection empty.
          for (int i = 0; i < smsList.Count; i++)
            {
              // The label is the prefix followed directly by the number. For example, the third
              // entry (i = 2) gets the prefix followed by "3".
              SmsCollection.Add(new SendStringHelp() { SmsIndex  = String.Format("{0}{1}", Resources.Lang_SmsNumber, i + 1), 
                  SmsText = smsList[i] } );
            }
        }
        #region Property

        public ObservableCollection<SendStringHelp> SmsCollection
        {
            get { return _SmsCollection; }
            set { _SmsCollection = value;
            OnPropertyChanged("SmsCollection");
            }
        }

        public ObservableCollection<int> SmsIndex
        {
            get { return _SmsIndex; }
            set
            {
                _SmsIndex = value;
                OnPropertyChanged("SmsIndex");
            }
        }
        public string SmsText
        {
            get { return _SmsText; }
            set
            {
                _SmsText = value;
                OnPropertyChanged("SmsText");
            }
        }

        public int SmsNumberSelect
        {
            get { return _SmsNumberSelect; }
            set
            {
                // Reselecting the same number skips both the lookup and the notification.
                if (_SmsNumberSelect != value)
                {
                    _SmsNumberSelect = value;
                    // A value of 0 means no selection and leaves SmsText unchanged. Otherwise the
                    // value is 1-based and must lie between 1 and SmsList.Count. For example,
                    // selecting 3 reads SmsList[2], which matches the constructor's labels.
                    if (_SmsNumberSelect != 0)
                    {
                        SmsText = SmsList[_SmsNumberSelect - 1];
                    }
                    OnPropertyChanged("SmsNumberSelect");
                }
            }
        }
        #endregion

        #region RelayCommands

        /// <summary>
        ///close infowindow
        /// </summary>
        public RelayCommand CloseInfo
        {
            get
            {
                // Built once on first read. It ignores its parameter and defers to
                // CloseInfoWindow, the same path that direct callers use.
                return _closeInfo ??
                         (_closeInfo = new RelayCommand(obj =>
                         {
                             CloseInfoWindow();
                         }));
            }
        }

        #endregion

        public void CloseInfoWindow()
        {
            // Passes this view model as the dialog result, the same way NumberClass confirms.
            DialogHost.CloseDialogCommand.Execute(this, null);
        }
    }
}
