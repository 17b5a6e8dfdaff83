/*
 * A bindable view model holding one text value and one command. Each setter stores the value and
 * then raises change notification under the property's own name, so bound views refresh.
 */
namespace JaltaRen.ViewModel
{
    using MVVMSupport;

    public class HintInfoViewModel : ViewModelBase
    {
        private string _dialHostName;
        private RelayCommand _closeInfo;
        public string DialHostName
        {
            get { return _dialHostName; }
            set
            {
                _dialHostName = value;
                this.OnPropertyChanged("DialHostName");
            }
        }
        /// <summary>
        /// Unlike the commands in the other dialog models here, this one is not created lazily. It
        /// stays null until a caller assigns one.
        /// </summary>
        public RelayCommand CloseInfo
        {
            get { return _closeInfo; }
            set
            {
                _closeInfo = value;
                this.OnPropertyChanged("CloseInfo");
            }
        }
    }
}
