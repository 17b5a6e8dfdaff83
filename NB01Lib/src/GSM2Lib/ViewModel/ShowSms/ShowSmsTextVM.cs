/*
 * Shows a list of SMS texts in a dialog. The constructor makes one row per text with a numbered
 * label and its character count. SmsNumberSelect picks a text by one-based number into SmsText,
 * and CloseInfo closes the dialog.
 */
using MaterialDesignThemes.Wpf;
using MVVMSupport;
using ResourcesLib;
using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace GSM2Lib.ViewModel.ShowSms
{
    public class ShowSmsTextVM : ViewModelBase
    {
        public ShowSmsTextVM(List<string> smsList)
        {
            SmsList = smsList;
            for (int i = 0; i < smsList.Count; i++)
            {
                // Labels are one-based, so the first text is shown as the resource prefix followed
                // by 1; CountSymbol is string.Length, which counts UTF-16 code units.
                SmsCollection.Add(new ShowSmsTextHelp()
                {
                    SmsIndex = $"{ResourcesLib.Properties.Resources.Lang_SmsNumber}{i + 1}",
                    SmsText = smsList[i],
                    CountSymbol = smsList[i].Length.ToString()
                });
            }
        }

        private ObservableCollection<ShowSmsTextHelp> _SmsCollection = new ObservableCollection<ShowSmsTextHelp>();
        public ObservableCollection<ShowSmsTextHelp> SmsCollection
        {
            get
            {
                return _SmsCollection;
            }
            set
            {
                _SmsCollection = value;
                OnPropertyChanged("SmsCollection");
            }
        }

        private ObservableCollection<int> _SmsIndex = new ObservableCollection<int>();
        public ObservableCollection<int> SmsIndex
        {
            get
            {
                return _SmsIndex;
            }
            set
            {
                _SmsIndex = value;
                OnPropertyChanged("SmsIndex");
            }
        }

        /// <summary>
        /// SmsNumberSelect indexes this list, so it must hold at least as many texts as the largest
        /// number selected.
        /// </summary>
        public List<string> SmsList;

        private string _SmsText;
        public string SmsText
        {
            get
            {
                return _SmsText;
            }
            set
            {
                _SmsText = value;
                OnPropertyChanged("SmsText");
            }
        }

        private int _SmsNumberSelect;
        public int SmsNumberSelect
        {
            get
            {
                return _SmsNumberSelect;
            }
            set
            {
                // Setting the same number again does nothing, not even a change notice.
                if (_SmsNumberSelect != value)
                {
                    _SmsNumberSelect = value;
                    // Selection is one-based and zero means nothing is selected, which leaves
                    // SmsText as it was.
                    if (_SmsNumberSelect != 0)
                    {
                        SmsText = SmsList[_SmsNumberSelect - 1];
                    }
                    OnPropertyChanged("SmsNumberSelect");
                }
            }
        }

        private RelayCommand _closeInfo;
        public RelayCommand CloseInfo
        {
            get
            {
                // The command is made on first read and reused afterwards.
                return _closeInfo ?? (_closeInfo = new RelayCommand(obj =>
                          {
                              this.CloseInfoWindow();
                          }));
            }
        }

        public void CloseInfoWindow()
        {
            // Closes the dialog through the routed DialogHost command, with this view model as its
            // parameter.
            DialogHost.CloseDialogCommand.Execute(this, null);
        }
    }
}
