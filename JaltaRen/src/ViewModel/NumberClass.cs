/*
 * Backs a dialog where a phone number is entered. Every assignment to Number passes the new value
 * to the inherited ValidationText under the key "Number", with a phone-number validation service.
 * The confirm command closes the enclosing MaterialDesign dialog host only when the inherited
 * isValid flag is set. A Background brush is exposed for the view to bind.
 */
using JaltaRen.Properties;
using JaltaRen.utils;
using JaltaRen.utils.validation;
using MVVMSupport;
using JaltaRen.ViewModel.WindowVM;
using MaterialDesignThemes.Wpf;
using System.Windows.Media;

namespace JaltaRen.ViewModel
{
    public class NumberClass : ViewModelBaseWithValidate
    {
        #region var

        private string _number;
        private Brush _background;

        #endregion
        #region Commands

        private RelayCommand _ConfirmNewNumberCommand;
        #endregion


        #region properties

        public string Number
        {
            get
            {
              return _number;
            }
            set
            {
                // The raw value is stored before validation, so Number keeps even a rejected
                // entry. The validation call comes before the change notification.
                _number = value;
                this.ValidationText(_number, "Number", new ValidationServicePhoneNumber());
                OnPropertyChanged("Number");
            }
        }
        public Brush Background
        {
            get { return _background; }
            set
            {
                _background = value;
                OnPropertyChanged("Background");
            }
        }
        #endregion

        #region RelayCommands
        
        /// <summary>
        ///Confirm new number in dialog
        /// </summary>
        public RelayCommand ConfirmNewNumberCommand
          {
            get
            {
              // Built once on first read and cached in the field. When isValid is false, executing
              // it does nothing and the dialog stays open.
              return this._ConfirmNewNumberCommand ??
                     (this._ConfirmNewNumberCommand = new RelayCommand(obj =>
                               {
                                 if (this.isValid)
                                 {
                                   // Passing this as the parameter hands the view model itself
                                   // back as the dialog's result to whoever opened it.
                                   DialogHost.CloseDialogCommand.Execute(this, null);
                                 }
                               }));
            }
          }

        #endregion
    }
}
