/*
 * Bindable base holding two strings, an apply password and a shown base value, each setter storing
 * the text and raising a change notice for its property.
 */
using MVVMSupport;
using ModulLib;
using System.Windows.Controls;
using System.Windows;

namespace GSM2Lib.ViewModel.Editors
{
    public class BaseUserControlViewModel : ViewModelBase
    {
        string applyPassword;
        public string ApplyPassword
        {
            get
            {
                return applyPassword;
            }
            set
            {
                applyPassword = value; OnPropertyChanged("ApplyPassword");
            }
        }

        /// <summary>
        /// The backing field is public, so writing it directly changes the value without notifying
        /// the view.
        /// </summary>
        public string showValueBase;
        public string ShowValueBase
        {
            get
            {
                return showValueBase;
            }
            set
            {
                showValueBase = value; OnPropertyChanged("ShowValueBase");
            }
        }
    }
}
