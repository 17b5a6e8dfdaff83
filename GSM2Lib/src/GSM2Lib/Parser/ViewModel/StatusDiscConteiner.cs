/*
 * Holds one module's parsed status as display strings that raise change notification, together
 * with the normalized responses it was built from. ParseStatusResponce fills the fields as it
 * parses each response. Before a replay it calls ReturnToDefaultAllField, which empties everything
 * except PhoneNumber, so that Refresh can rebuild the fields from the stored messages.
 */
using System.Collections.Generic;
using ChannelBase;
using MVVMSupport;

namespace GSM2Lib.Parser.ViewModel
{
    /// <summary>
    /// Разобранное состояние одного модуля (по номеру телефона или без номера для прямого канала и TCP)
    /// и ответы, из которых оно собрано.
    /// </summary>
    public class StatusDiscConteiner : ViewModelBase
    {
        /// <summary>
        /// Stays null for the container that collects responses sent without a phone number.
        /// </summary>
        private string _PhoneNumber;
        /// <summary>
        /// Starts empty rather than null, so HaveError is false on a new container.
        /// </summary>
        private string _Error = string.Empty;
        private string _ModulVers;
        private string _ModuleType;
        private string _IpDalnovo;
        private string _Ip;
        private string _Imei;
        private string _CCID;
        private string _EthernetMode;
        private string _TcpConnect;
        private string _DalnovoState;
        private string _CsdState;
        private string _GprsState;
        private string _MeterState;
        private string _RegistrationState;
        private string _CurrentFreq;
        private string _NetSignal;
        private string _SimBalance;

        /// <summary>
        /// Ответы модуля (без лишних пробелов); чтение настроек берёт из них текст настроек.
        /// </summary>
        public List<string> IncomeOriginalString { get; set; } = new List<string>();

        public string PhoneNumber { get { return _PhoneNumber; } set { _PhoneNumber = value; OnPropertyChanged("PhoneNumber"); } }

        /// <summary>
        /// HaveError is computed from Error, so the setter raises the notification for both
        /// properties.
        /// </summary>
        public string Error { get { return _Error; } set { _Error = value; OnPropertyChanged("Error"); OnPropertyChanged("HaveError"); } }

        public bool HaveError { get { return !string.IsNullOrEmpty(Error); } }

        /// <summary>
        /// Версия модуля 4.7 и новее (расширенное состояние, IMEI, IP).
        /// </summary>
        public bool Is4_7 { get; set; }

        /// <summary>
        /// The parsed version from the last response that had one; it is null after a reset. Like
        /// Is4_7 and MeterConnectError, it raises no change notification.
        /// </summary>
        public Scsd Scope { get; set; }

        public bool MeterConnectError { get; set; }

        public string ModulVers { get { return _ModulVers; } set { _ModulVers = value; OnPropertyChanged("ModulVers"); } }

        public string ModuleType { get { return _ModuleType; } set { _ModuleType = value; OnPropertyChanged("ModuleType"); } }

        public string IpDalnovo { get { return _IpDalnovo; } set { _IpDalnovo = value; OnPropertyChanged("IpDalnovo"); } }

        public string Ip { get { return _Ip; } set { _Ip = value; OnPropertyChanged("Ip"); } }

        public string Imei { get { return _Imei; } set { _Imei = value; OnPropertyChanged("Imei"); } }

        public string CCID { get { return _CCID; } set { _CCID = value; OnPropertyChanged("CCID"); } }

        public string EthernetMode { get { return _EthernetMode; } set { _EthernetMode = value; OnPropertyChanged("EthernetMode"); } }

        public string TcpConnect { get { return _TcpConnect; } set { _TcpConnect = value; OnPropertyChanged("TcpConnect"); } }

        public string DalnovoState { get { return _DalnovoState; } set { _DalnovoState = value; OnPropertyChanged("DalnovoState"); } }

        public string CsdState { get { return _CsdState; } set { _CsdState = value; OnPropertyChanged("CsdState"); } }

        public string GprsState { get { return _GprsState; } set { _GprsState = value; OnPropertyChanged("GprsState"); } }

        public string MeterState { get { return _MeterState; } set { _MeterState = value; OnPropertyChanged("MeterState"); } }

        public string RegistrationState { get { return _RegistrationState; } set { _RegistrationState = value; OnPropertyChanged("RegistrationState"); } }

        public string CurrentFreq { get { return _CurrentFreq; } set { _CurrentFreq = value; OnPropertyChanged("CurrentFreq"); } }

        public string NetSignal { get { return _NetSignal; } set { _NetSignal = value; OnPropertyChanged("NetSignal"); } }

        public string SimBalance { get { return _SimBalance; } set { _SimBalance = value; OnPropertyChanged("SimBalance"); } }

        /// <summary>
        /// Сбрасывает разобранные поля и ответы перед повторным разбором (Refresh добавит ответы заново);
        /// номер остаётся.
        /// </summary>
        public void ReturnToDefaultAllField()
        {
            // Emptied because Refresh adds each replayed message again; without this, every
            // refresh would duplicate the list.
            IncomeOriginalString.Clear();
            Error = string.Empty;
            Is4_7 = false;
            Scope = null;
            MeterConnectError = false;
            // Each setter in the chain still runs, so every cleared field raises its own change
            // notification.
            ModulVers = ModuleType = IpDalnovo = Ip = Imei = CCID = null;
            EthernetMode = TcpConnect = DalnovoState = CsdState = GprsState = null;
            MeterState = RegistrationState = CurrentFreq = NetSignal = SimBalance = null;
        }
    }
}
