/*
 * Turns text responses from a GSM II module into display state, with one StatusDiscConteiner per
 * phone number. ParseResponce collapses whitespace, splits the message into words, and picks or
 * creates the container. It then takes the first word that matches each field's pattern and fills
 * that field through the private parsers. It also keeps the message in _NumbAndMessages, keyed by
 * number or _DirectKey. Refresh resets every container and replays the kept messages with refresh
 * set, so they are parsed again but not stored twice. Clear drops both the containers and the kept
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ChannelBase;
using GSM2Lib.Parser.ViewModel;
using JaltaRen.utils.Enums;
using ModulLib;
using MVVMSupport;
using ResourcesLib.Properties;

namespace GSM2Lib.Parser
{
    /// <summary>
    /// Разбор ответов модуля GSM II в состояние (как GSM4Lib.Parser.ParseStatusResponce для GSM IV):
    /// по одному StatusDiscConteiner на номер телефона, ответы без номера - в первый.
    /// </summary>
    public class ParseStatusResponce : ViewModelBase
    {
        /// <summary>
        /// Ключ, под которым хранятся ответы без номера телефона.
        /// </summary>
        private const string _DirectKey = "Direct";

        /// <summary>
        /// Containers are found by phone number. Number-less responses go to the first container,
        /// and while only that one exists it has no number.
        /// </summary>
        public ObservableCollection<StatusDiscConteiner> StatusDiscCollection { get; set; } = new ObservableCollection<StatusDiscConteiner>();

        /// <summary>
        /// Gives the platform list and module name (modul), the parameter titles (model.Parameters)
        /// and the module-name lookup for foreign platforms.
        /// </summary>
        GSM2 MainClass { get; set; }

        /// <summary>
        /// Принятые ответы по номеру (или _DirectKey): Refresh разбирает их заново.
        /// </summary>
        Dictionary<string, List<string>> _NumbAndMessages = new Dictionary<string, List<string>>();

        public ParseStatusResponce(GSM2 obj)
        {
            MainClass = obj;
        }

        public void Clear()
        {
            // Both are cleared together so that a later Refresh does not replay messages for
            // containers that no longer exist.
            StatusDiscCollection.Clear();
            _NumbAndMessages.Clear();
        }

        /// <summary>
        /// Разбирает сохранённые ответы заново (например, после смены языка).
        /// </summary>
        public void Refresh()
        {
            foreach (StatusDiscConteiner x in StatusDiscCollection)
            {
                // The reset comes first, so a field missing from the replayed messages does not
                // keep its old text. The reset also empties IncomeOriginalString, which the replay
                // fills again.
                x.ReturnToDefaultAllField();
            }
            foreach (KeyValuePair<string, List<string>> a in _NumbAndMessages)
            {
                foreach (string x in a.Value)
                {
                    // refresh is true so the replayed message is not added to _NumbAndMessages
                    // again; otherwise each Refresh would double the stored list. _DirectKey turns
                    // back into a null number, so those messages go to the first container again.
                    ParseResponce(x, a.Key == _DirectKey ? null : a.Key, true);
                }
            }
        }

        /// <summary>
        /// Разбирает ответ модуля и добавляет его к состоянию номера phoneNumb. Ошибка модуля (ERR_..)
        /// возвращается ошибкой, чужая платформа в версии - WrongModule с именем модуля.
        /// </summary>
        public MessagingResult ParseResponce(string message, string phoneNumb, bool refresh = false)
        {
            // Runs of spaces, tabs and line breaks become one space. For example "IMEI_123\r\n
            // STAT_2A" becomes "IMEI_123 STAT_2A", and the normalized form is what gets stored.
            message = Regex.Replace(message, @"\s+", " ").Trim();
            List<string> arrayString = message.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            StatusDiscConteiner StatusDisc;
            if (!string.IsNullOrEmpty(phoneNumb))
            {
                // When the only container has no number (left by earlier direct responses), the
                // first response with a number clears it, together with its stored messages.
                if (StatusDiscCollection.Count == 1 && string.IsNullOrEmpty(StatusDiscCollection[0].PhoneNumber))
                    Clear();
                StatusDisc = StatusDiscCollection.FirstOrDefault(x => x.PhoneNumber == phoneNumb);
                if (StatusDisc == null)
                {
                    StatusDisc = new StatusDiscConteiner() { PhoneNumber = phoneNumb };
                    StatusDiscCollection.Add(StatusDisc);
                }
            }
            else
            {
                // A response without a number goes to the first container, whatever number that
                // container has.
                if (StatusDiscCollection.Count != 0)
                    StatusDisc = StatusDiscCollection[0];
                else
                {
                    StatusDisc = new StatusDiscConteiner();
                    StatusDiscCollection.Add(StatusDisc);
                }
            }
            // Recorded before parsing, so the message stays in the container even when the version
            // check below returns WrongModule.
            StatusDisc.IncomeOriginalString.Add(message);

            // Each field takes the first word that matches its test, so two matching words never
            // merge. ERR_CCID is excluded from errors because the CCID field shows it.
            string ipStr = arrayString.FirstOrDefault(x => CheckIpDalnovo(x));
            string errStr = arrayString.FirstOrDefault(x => x.Contains("ERR") && x != "ERR_CCID");
            string stateStr = arrayString.FirstOrDefault(x => x.Contains("STAT_"));
            string ipUstr = arrayString.FirstOrDefault(x => x.Contains("IP"));
            string imeiStr = arrayString.FirstOrDefault(x => x.Contains("IMEI"));
            string ccidStr = arrayString.FirstOrDefault(x => CheckIccid(x));
            string extendedStstr = arrayString.FirstOrDefault(x => x.Contains("MODULE_STATUS"));
            // A word counts as a version when the text after its last 'v' is accepted by
            // Scsd.CreateScsd.
            string scsdStr = arrayString.FirstOrDefault(x => x.LastIndexOf('v') != -1 && Scsd.CreateScsd(x.Substring(x.LastIndexOf('v') + 1)) != null);

            if (!string.IsNullOrEmpty(scsdStr))
            {
                MessagingResult parseResult = ParseScsd(StatusDisc, scsdStr);
                // A foreign platform stops parsing here. The other fields stay unset and the
                // message is not kept for Refresh.
                if (parseResult.Result == Results.WrongModule)
                    return parseResult;
            }
            if (!string.IsNullOrEmpty(ipStr))
                StatusDisc.IpDalnovo = string.Join(".", Enumerable.Range(0, 4).Select(i => Convert.ToByte(ipStr.Substring(i * 2, 2), 16).ToString()));
            if (!string.IsNullOrEmpty(errStr))
                ParseError(StatusDisc, errStr);
            else
                StatusDisc.Error = string.Empty;
            if (!string.IsNullOrEmpty(ipUstr))
                StatusDisc.Ip = ValueAfterSeparator(ipUstr);
            if (!string.IsNullOrEmpty(stateStr))
                ParseStat(StatusDisc, stateStr);
            if (!string.IsNullOrEmpty(imeiStr))
                StatusDisc.Imei = ValueAfterSeparator(imeiStr);
            if (!string.IsNullOrEmpty(ccidStr))
                StatusDisc.CCID = ccidStr == "ERR_CCID" ? Resources.Lang_IccidErr : (ccidStr.Length >= 18 && ccidStr.Length <= 20 ? ccidStr : ValueAfterSeparator(ccidStr));
            if (!string.IsNullOrEmpty(extendedStstr))
                ParseExtendedState(StatusDisc, extendedStstr);

            if (!refresh)
            {
                string key = string.IsNullOrEmpty(phoneNumb) ? _DirectKey : phoneNumb;
                // The first message for a key creates its list, and later messages append in the
                // order they arrived, which is the order Refresh replays them.
                if (!_NumbAndMessages.ContainsKey(key))
                    _NumbAndMessages.Add(key, new List<string>());
                _NumbAndMessages[key].Add(message);
            }

            if (StatusDisc.HaveError)
                return MessagingResult.Error(StatusDisc.Error);
            return MessagingResult.Success();
        }

        /// <summary>
        /// Значение после последнего '_' или, без него, после первого ':'.
        /// </summary>
        string ValueAfterSeparator(string text)
        {
            // The last '_' wins over ':'. If neither is present, separator is -1 and the whole
            // text is returned; for example "IMEI_8612" gives "8612".
            int separator = text.LastIndexOf('_');
            if (separator == -1) separator = text.IndexOf(':');
            return text.Substring(separator + 1);
        }

        /// <summary>
        /// STAT_xx: бит 1 - режим Ethernet, бит 3 - соединение TCP, биты 5..7 - состояние Dalnovo.
        /// </summary>
        void ParseStat(StatusDiscConteiner conteiner, string text)
        {
            // STAT_2A gives 0x2A = 00101010: bit 1 and bit 3 are set, so both fields show Yes, and
            // (0x2A >> 5) & 7 = 1 is looked up in DalnovoState. A value with no case leaves
            // DalnovoState as it was.
            byte state = Convert.ToByte(ValueAfterSeparator(text), 16);
            conteiner.EthernetMode = (state & (1 << 1)) != 0 ? Resources.Lang_Yes : Resources.Lang_No;
            conteiner.TcpConnect = (state & (1 << 3)) != 0 ? Resources.Lang_Yes : Resources.Lang_No;
            switch ((DalnovoState)((state >> 5) & 7))
            {
                case DalnovoState.NoConnect:
                    conteiner.DalnovoState = Resources.Lang_DalnovoStateNoConnect;
                    break;
                case DalnovoState.SendRequest:
                    conteiner.DalnovoState = Resources.Lang_DalnovoStateWait;
                    break;
                case DalnovoState.GainAns:
                    conteiner.DalnovoState = Resources.Lang_DalnovoStateGainAns;
                    break;
                case DalnovoState.NoReg:
                    conteiner.DalnovoState = Resources.Lang_DalnovoStateNoReg;
                    break;
                case DalnovoState.Err:
                    conteiner.DalnovoState = Resources.Lang_DalnovoStateErr;
                    break;
            }
        }

        /// <summary>
        /// MODULE_STATUS_xxxxxxxx: по шестнадцатеричной цифре на поле ([3] не читается).
        /// </summary>
        void ParseExtendedState(StatusDiscConteiner conteiner, string text)
        {
            string body = ValueAfterSeparator(text);
            // Reads position i of body as one hex digit, so body must have at least eight
            // characters; position 3 is skipped.
            Func<int, int> digit = i => Convert.ToInt16(body[i].ToString(), 16);
            // Any code other than Undiscover is shown as a discovered SIM.
            conteiner.CsdState = (SimDisc)digit(0) == SimDisc.Undiscover ? Resources.Lang_SimUndiscover : Resources.Lang_SimDiscover;
            switch ((GprsDisc)digit(1))
            {
                case GprsDisc.Off: conteiner.GprsState = Resources.Lang_Disable; break;
                case GprsDisc.DynamicIp: conteiner.GprsState = Resources.Lang_GprsStateDynamicIP; break;
                case GprsDisc.TcpClientDynIp: conteiner.GprsState = Resources.Lang_GprsStateTcpClient; break;
                case GprsDisc.RegDalnovo: conteiner.GprsState = Resources.Lang_GprsStateDalnovoReg; break;
                case GprsDisc.StaticIp: conteiner.GprsState = Resources.Lang_GprsStateStaticIp; break;
                case GprsDisc.TcpStaticIp: conteiner.GprsState = Resources.Lang_GprsStateTcpStatic; break;
                case GprsDisc.GprsMiss: conteiner.GprsState = Resources.Lang_GprsStateMiss; break;
                // Only the GPRS field shows "ERR" for an unknown code. The other switches leave
                // their field unchanged.
                default: conteiner.GprsState = "ERR"; break;
            }
            switch ((MeterStatus)digit(2))
            {
                case MeterStatus.Ok: conteiner.MeterState = Resources.Lang_MeterStateOk; break;
                case MeterStatus.UnknownMeterOrFail:
                    conteiner.MeterState = Resources.Lang_MeterStateUnknownOrFail;
                    // This is the only place that sets MeterConnectError; only
                    // ReturnToDefaultAllField resets it.
                    conteiner.MeterConnectError = true;
                    break;
                case MeterStatus.ReadDateTime1: conteiner.MeterState = Resources.Lang_MeterStateReadDateTime1; break;
                case MeterStatus.ReadDateTime2: conteiner.MeterState = Resources.Lang_MeterStateReadDateTime2; break;
                case MeterStatus.ReadDateTime3: conteiner.MeterState = Resources.Lang_MeterStateReadDateTime3; break;
            }
            switch ((NetRegistrationStatus)digit(4))
            {
                case NetRegistrationStatus.NotRegistered: conteiner.RegistrationState = Resources.Lang_NetRegStateNotReg; break;
                case NetRegistrationStatus.Registered: conteiner.RegistrationState = Resources.Lang_NetRegStateReg; break;
                case NetRegistrationStatus.NetSearch: conteiner.RegistrationState = Resources.Lang_NetRegStateSearchNet; break;
                case NetRegistrationStatus.RegistrationRefused: conteiner.RegistrationState = Resources.Lang_NetRegStateRefused; break;
                case NetRegistrationStatus.UnknownErr: conteiner.RegistrationState = Resources.Lang_NetRegStateUnknownErr; break;
                case NetRegistrationStatus.ReistrationRouming: conteiner.RegistrationState = Resources.Lang_NetRegStateRouming; break;
                case NetRegistrationStatus.SimNotFoundOrPin: conteiner.RegistrationState = Resources.Lang_NetRegStateNoSim; break;
            }
            switch ((CurrentFrequerency)digit(5))
            {
                case CurrentFrequerency.NotDetermine: conteiner.CurrentFreq = Resources.Lang_FrequState0; break;
                case CurrentFrequerency.MHz850: conteiner.CurrentFreq = Resources.Lang_FrequState1; break;
                case CurrentFrequerency.MHz900: conteiner.CurrentFreq = Resources.Lang_FrequState2; break;
                case CurrentFrequerency.MHz1800: conteiner.CurrentFreq = Resources.Lang_FrequState3; break;
                case CurrentFrequerency.MHz1900: conteiner.CurrentFreq = Resources.Lang_FrequState4; break;
            }
            NetSignalLevel signal = (NetSignalLevel)digit(6);
            // Only codes inside the enum range get text. The resource name is built from the
            // numeric code, as "Lang_SignalLevel" followed by that number.
            if (signal >= NetSignalLevel.dBm113 && signal <= NetSignalLevel.dBm61)
                conteiner.NetSignal = Resources.ResourceManager.GetString("Lang_SignalLevel" + (int)signal, Resources.Culture);
            switch ((SimBalance)digit(7))
            {
                case JaltaRen.utils.Enums.SimBalance.Disable: conteiner.SimBalance = Resources.Lang_SimBalanceOff; break;
                case JaltaRen.utils.Enums.SimBalance.EnableOrOk: conteiner.SimBalance = Resources.Lang_SimBalanceOnAndOk; break;
                case JaltaRen.utils.Enums.SimBalance.Fail: conteiner.SimBalance = Resources.Lang_SimBalanceFail; break;
                case JaltaRen.utils.Enums.SimBalance.Empty: conteiner.SimBalance = Resources.Lang_SimBalanceEmpty; break;
            }
        }

        /// <summary>
        /// Версия "...vV0.V1.V2.V3": V2 - платформа, по ней проверяется, тот ли это модуль.
        /// </summary>
        MessagingResult ParseScsd(StatusDiscConteiner conteiner, string text)
        {
            Scsd scsd = Scsd.CreateScsd(text.Substring(text.LastIndexOf('v') + 1));
            conteiner.ModulVers = text;
            // For example 4.6 gives false, while 4.7 and 5.0 give true. The flag is only ever set
            // here, never cleared, until the container is reset.
            if ((scsd.V0 == 4 && scsd.V1 >= 7) || scsd.V0 >= 5)
                conteiner.Is4_7 = true;
            conteiner.Scope = scsd;
            // The version's V2 must be one of this module's platforms; otherwise the host supplies
            // the name of the module that answered.
            if (MainClass.modul.Platforms.Contains(scsd.V2))
            {
                conteiner.ModuleType = MainClass.modul.ModulName;
                return MessagingResult.Success();
            }
            conteiner.ModuleType = MainClass.InvokeGetModuleName(scsd.V2);
            return MessagingResult.WrongModule(conteiner.ModuleType);
        }

        /// <summary>
        /// ERR_NN[_HH]: код ошибки; у ошибки 5 может стоять заголовок параметра, о котором она.
        /// </summary>
        void ParseError(StatusDiscConteiner conteiner, string text)
        {
            int num;
            // The two characters after the first '_' are read as a decimal code, so "ERR_05_2A"
            // gives 5. If they are not digits, TryParse leaves num at 0.
            int.TryParse(text.Substring(text.IndexOf('_') + 1, 2), out num);
            switch ((ModulResponseErr)num)
            {
                case ModulResponseErr.SmsFormatFail: conteiner.Error = Resources.Lang_ERR01; break;
                case ModulResponseErr.WrongPassword: conteiner.Error = Resources.Lang_ERR02; break;
                case ModulResponseErr.UnknownCommandHeader: conteiner.Error = Resources.Lang_ERR03; break;
                case ModulResponseErr.WrongByteCount: conteiner.Error = Resources.Lang_ERR04; break;
                case ModulResponseErr.WrongParamValue:
                    // Longer than six characters means something follows "ERR_05". The two hex
                    // characters after the last '_' are the header; "ERR_05_2A" names the
                    // parameter with header 0x2A.
                    conteiner.Error = text.Length > 6 ? Resources.Lang_ERR05 + ": " + GetParamName(Convert.ToByte(text.Substring(text.LastIndexOf('_') + 1, 2), 16)) : Resources.Lang_ERR05;
                    break;
                case ModulResponseErr.WrongCommand: conteiner.Error = Resources.Lang_ERR06; break;
                default: conteiner.Error = Resources.Lang_ERRXX; break;
            }
        }

        /// <summary>
        /// Восемь заглавных шестнадцатеричных цифр - IP-адрес Dalnovo.
        /// </summary>
        bool CheckIpDalnovo(string message)
        {
            // Only upper-case hex is accepted: "C0A80001" passes, "c0a80001" does not.
            return message.Length == 8 && !Regex.IsMatch(message, "[^0-9A-F]");
        }

        /// <summary>
        /// ICCID: слово с "CCID" или 18-20 цифр и заглавных латинских букв.
        /// </summary>
        bool CheckIccid(string message)
        {
            // Any word containing "CCID" qualifies, including ERR_CCID, which the CCID field
            // handles as a special case.
            return message.Contains("CCID") || (message.Length >= 18 && message.Length <= 20 && !Regex.IsMatch(message, "[^0-9A-Z]"));
        }

        string GetParamName(byte header)
        {
            Parametr param = MainClass.model.Parameters.FirstOrDefault(x => x.Header == header);
            // Stays "Unknown" when no module parameter has this header.
            string name = "Unknown";
            if (param != null)
                param.Title.TryGetValue(CultureInfo.CurrentCulture.Name, out name);
            return name;
        }
    }
}
