/*
 * Exposes the Port, Ip and WaitResponceTime of a TcpIpConnectionSetting to a settings panel. Each
 * setter validates the new value with a validation service, writes it to the model whether or not
 * it passed, and raises a change notification. Validity is tracked by property name in
 * ValidCollection, which CheckValid scans, so the constructor must register every key before any
 * setter runs.
 */
using MVVMSupport;
using System.Collections.Generic;
using ChannelTcpIP.Validation;

namespace ChannelTcpIP.SettingPanel.ViewModel
{
    public class LeftPanelViewModel : ViewModelBaseWithValidate
    {
        #region private fields

        private TcpIpConnectionSetting model;

        /// <summary>
        /// The IP-or-DNS service checks Ip, and the integer service checks Port and
        /// WaitResponceTime.
        /// </summary>
        private IService _ipService = new ValidationServiceIpOrDns();
        private IService _IntService = new ValidationServiceIntField();

        #endregion //private fields

        #region .ctor

        public LeftPanelViewModel(TcpIpConnectionSetting setting)
        {
            // The setting object is held by reference, so the setters change the caller's instance
            // directly.
            model = setting;

            //инициализируем поля валидации. В начале они все true ВАЖНО! записать тут все переменные валидации        
            ValidCollection.Add("Port", true);
            ValidWarningCollection.Add("Port", null);

            ValidCollection.Add("Ip", true);
            ValidWarningCollection.Add("Ip", null);

            ValidCollection.Add("WaitResponceTime", true);
            ValidWarningCollection.Add("WaitResponceTime", null);
        }

        /// <summary>
        /// Returns false at the first entry marked invalid, and true only when every registered
        /// entry is valid.
        /// </summary>
        public bool CheckValid()
        {
            bool valid = true;

            foreach (KeyValuePair<string, bool> keyValuePair in ValidCollection)
            {
                if(!keyValuePair.Value)
                {
                    valid = false;
                    break;
                }
            }

            return valid;
        }

        #endregion //.ctor

        #region public parameters

        public int Port
        {
            get { return model.Port; }
            set
            {
                // Ports are accepted in the range 1..65535.
                ValidationText(value.ToString(), nameof(Port), _IntService, null, 1, 65535);
                model.Port = value;
                OnPropertyChanged(nameof(Port));
            }
        }
        public string Ip
        {
            get { return model.Ip; }
            set
            {
                // The IP-or-DNS service's bounded overload ignores the bounds, so int.MinValue and
                // int.MaxValue have no effect.
                ValidationText(value, nameof(Ip), _ipService, null, int.MinValue, int.MaxValue);
                model.Ip = value;
                OnPropertyChanged(nameof(Ip));
            }
        }
        public int WaitResponceTime
        {
            get { return model.WaitResponceTime; }
            set
            {
                // The wait time is accepted in the range 5..120.
                ValidationText(value.ToString(), nameof(WaitResponceTime), _IntService, null, 5, 120);
                model.WaitResponceTime = value;
                OnPropertyChanged(nameof(WaitResponceTime));
            }
        }
        #endregion //public parameters      
    }
}
