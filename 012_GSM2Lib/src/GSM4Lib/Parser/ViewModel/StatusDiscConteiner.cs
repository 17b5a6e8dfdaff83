using ChannelBase;
using MVVMSupport;
using System.Collections.Generic;
using System.Windows.Media;

namespace GSM4Lib.Parser.ViewModel
{
    /// <summary>
    /// Состояние модуля NB-IoT, отвечающего с одного номера (или по прямому каналу), как его
    /// заполняет ParseStatusResponce; показывается на вкладке состояния.
    /// </summary>
    public class StatusDiscConteiner : ViewModelBase
    {
        private string _PhoneNumber;
        public string PhoneNumber { get => _PhoneNumber; set { _PhoneNumber = value; OnPropertyChanged(); } }

        /// <summary>
        /// Ответы модуля как пришли (после сжатия пробелов), по порядку.
        /// </summary>
        public List<string> IncomeOriginalString { get; set; } = new List<string>();

        private string _ModuleType;
        public string ModuleType { get => _ModuleType; set { _ModuleType = value; OnPropertyChanged(); } }

        private Brush _ModuleTypeColor;
        public Brush ModuleTypeColor { get => _ModuleTypeColor; set { _ModuleTypeColor = value; OnPropertyChanged(); } }

        private string _ModulVers;
        public string ModulVers { get => _ModulVers; set { _ModulVers = value; OnPropertyChanged(); } }

        /// <summary>
        /// Версия модуля из ответа (V0.V1.V2.V3); по ней решается, какие запросы слать.
        /// </summary>
        public Scsd Scope { get; set; }

        public bool Is4_7 { get; set; }

        private string _Error = string.Empty;
        public string Error
        {
            get => _Error;
            set
            {
                _Error = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(HaveError));
            }
        }

        public bool HaveError => !string.IsNullOrEmpty(Error);

        private string _EthernetMode;
        public string EthernetMode { get => _EthernetMode; set { _EthernetMode = value; OnPropertyChanged(); } }

        private string _GainIp;
        public string GainIp { get => _GainIp; set { _GainIp = value; OnPropertyChanged(); } }

        private string _DalnovoState;
        public string DalnovoState { get => _DalnovoState; set { _DalnovoState = value; OnPropertyChanged(); } }

        private string _IpDalnovo;
        public string IpDalnovo { get => _IpDalnovo; set { _IpDalnovo = value; OnPropertyChanged(); } }

        private string _Ip;
        public string Ip { get => _Ip; set { _Ip = value; OnPropertyChanged(); } }

        private string _Ipv6;
        public string Ipv6 { get => _Ipv6; set { _Ipv6 = value; OnPropertyChanged(); } }

        private string _Imei;
        public string Imei { get => _Imei; set { _Imei = value; OnPropertyChanged(); } }

        private string _CCID;
        public string CCID { get => _CCID; set { _CCID = value; OnPropertyChanged(); } }

        private string _GprsState;
        public string GprsState { get => _GprsState; set { _GprsState = value; OnPropertyChanged(); } }

        private string _MQTTState;
        public string MQTTState { get => _MQTTState; set { _MQTTState = value; OnPropertyChanged(); } }

        private string _LoaderState;
        public string LoaderState { get => _LoaderState; set { _LoaderState = value; OnPropertyChanged(); } }

        private string _RegistrationState;
        public string RegistrationState { get => _RegistrationState; set { _RegistrationState = value; OnPropertyChanged(); } }

        private string _NetSignal;
        public string NetSignal { get => _NetSignal; set { _NetSignal = value; OnPropertyChanged(); } }

        private ImageSource _NetSignalImage;
        public ImageSource NetSignalImage { get => _NetSignalImage; set { _NetSignalImage = value; OnPropertyChanged(); } }

        private string _TransiverVers;
        public string TransiverVers { get => _TransiverVers; set { _TransiverVers = value; OnPropertyChanged(); } }

        private string _CsdState;
        public string CsdState { get => _CsdState; set { _CsdState = value; OnPropertyChanged(); } }

        private string _CurrentFreq;
        public string CurrentFreq { get => _CurrentFreq; set { _CurrentFreq = value; OnPropertyChanged(); } }

        private string _MeterState;
        public string MeterState { get => _MeterState; set { _MeterState = value; OnPropertyChanged(); } }

        public bool MeterConnectError { get; set; }

        private string _SimBalance;
        public string SimBalance { get => _SimBalance; set { _SimBalance = value; OnPropertyChanged(); } }

        /// <summary>
        /// Сбрасывает всё, кроме номера, перед тем как Refresh заново разберёт сохранённые ответы
        /// (они снова попадут в IncomeOriginalString).
        /// </summary>
        public void ReturnToDefaultAllField()
        {
            IncomeOriginalString.Clear();
            ModuleType = null;
            ModuleTypeColor = null;
            ModulVers = null;
            Scope = null;
            Is4_7 = false;
            Error = string.Empty;
            EthernetMode = null;
            GainIp = null;
            DalnovoState = null;
            IpDalnovo = null;
            Ip = null;
            Ipv6 = null;
            Imei = null;
            CCID = null;
            GprsState = null;
            MQTTState = null;
            LoaderState = null;
            RegistrationState = null;
            NetSignal = null;
            NetSignalImage = null;
            TransiverVers = null;
            CsdState = null;
            CurrentFreq = null;
            MeterState = null;
            MeterConnectError = false;
            SimBalance = null;
        }
    }
}
