/*
 * Base for editor dialogs: it holds an apply command and a close command supplied from outside,
 * each raising a change notice when replaced, and Apply closes the open DialogHost dialog.
 */
using MVVMSupport;
using MaterialDesignThemes.Wpf;

namespace GSM2Lib.ViewModel.Editors
{
    public class BaseEditorViewModel : ViewModelBase
    {
        public int ShowIndex { get; set; }
        private RelayCommand _applyCommand;
        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand;
            }
            set
            {
                _applyCommand = value;
                OnPropertyChanged("ApplyCommand");
            }
        }

        private RelayCommand _closeCommand;
        public RelayCommand CloseCommand
        {
            get
            {
                return _closeCommand;
            }
            set
            {
                _closeCommand = value;
                OnPropertyChanged("CloseCommand");
            }
        }

        /// <summary>
        /// CloseDialogCommand is routed; this view model goes as the parameter, which DialogHost
        /// hands back as the dialog's result, and the null target routes from the focused element.
        /// </summary>
        public void Apply()
        {
            DialogHost.CloseDialogCommand.Execute(this, null);
        }
    }
}
