/*
 * Turns a module's text reply into display fields. ParseResponce collapses whitespace and splits
 * the reply into tokens. It then picks the first token of each kind with the Check methods and
 * passes it to the matching Parse method, which writes into a StatusDiscConteiner chosen by the
 * sender's phone number. Containers live in StatusDiscCollection, one per number, or a single
 * shared one when no number is given. Each new raw reply is also kept in _NumbAndMessages, so
 * Refresh can reset every container and replay the stored replies. The version token is decoded
 * first, because an unsupported platform ends parsing before any other field or the raw reply is
 * stored.
 */
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using ChannelBase;
using System.Windows.Media;
using ResourcesLib.Properties;
using ModulLib;
using System.Linq;
using MVVMSupport;
using System.Windows;
using System.Text;
using System.Text.RegularExpressions;
using GSM4Lib.Parser.ViewModel;
using JaltaRen.utils.Enums;
using System.Globalization;

namespace GSM4Lib.Parser
{
    /** @brief Парсер ответов модуля
     * @details Данный класс достаёт из ответа модуля статус
     */
	public class ParseStatusResponce : ViewModelBase
    {
        /// <summary>
        /// Dictionary key for replies that came without a phone number; Refresh turns it back into
        /// a null number when replaying them.
        /// </summary>
        private const string _DirectKey = "Direct";
        /** @brief Коллекция обработанных ответов от модуля. За один запрос/счётчик может прийти от 1 до 3 СМС
         * @details Каждый экземпляр класса представляет информацию от счётчика/периферии, подключённого через модуль.
         */
        public ObservableCollection<StatusDiscConteiner> StatusDiscCollection { get; set; } = new ObservableCollection<StatusDiscConteiner>();

        /** @brief Клсасс GSM
         * @details Необходимо для получения информации по определённому полю быз статических ссылок в классе GSM
         */
        GSM4 MainClass { get; set; }

        /// <summary>
        /// Raw replies, already whitespace-collapsed, grouped by phone number or _DirectKey in
        /// arrival order. This is the only input Refresh replays, so anything removed here is gone
        /// after the next refresh.
        /// </summary>
        Dictionary<string, List<string>> _NumbAndMessages = new Dictionary<string, List<string>>();

        /// <summary>
        /// Token separators for ParseResponce. RemoveSpace has already turned every whitespace run
        /// into one space, so in practice only the single space still splits. For example, a reply
        /// with STAT_AA and IMEI_12 on two lines becomes "STAT_AA IMEI_12" and then two tokens.
        /// </summary>
        string[] StateSplitSeparator = { "\r\n", " ", "  ", "\n\n", "\n\r", "\r\r" };

        public ParseStatusResponce(GSM4 obj)
        {
            // The GSM4 instance supplies the supported platform list and module names for
            // GainModuleType, and the parameter list for GetParamName.
            MainClass = obj;
        }

        /// <summary>
        /// Очистка парсера
        /// </summary>
        public void Clear()
        {
            // Both collections are emptied together, so a later Refresh has no stored replies to
            // replay and the view shows no containers.
            StatusDiscCollection.Clear();
            _NumbAndMessages.Clear();
        }

        /// <summary>
        /// Обновляет данные согласно «сырым» ответам от различных модулей.
        /// </summary>
        public void Refresh()
        {
            // Every container's fields go back to their defaults first, so values from replies
            // that are no longer stored don't survive the replay.
            foreach (StatusDiscConteiner x in StatusDiscCollection)
            {
                x.ReturnToDefaultAllField();
            }
            foreach (KeyValuePair<string, List<string>> a in _NumbAndMessages)
            {
                foreach (string x in a.Value)
                {
                    // Replies stored under _DirectKey are replayed with a null number, so they
                    // land in the shared container again. refresh=true keeps ParseResponce from
                    // appending them to _NumbAndMessages a second time.
                    if (a.Key == _DirectKey)
                        ParseResponce(x, null, true);
                    else
                        ParseResponce(x, a.Key, true);
                }
            }
        }

        /// <summary>
        /// Распарсить ответ от модуля и присовокупть к отображаемым данным.
        /// </summary>
        /// <param name="message">Ответ в СМС-сообщении. Остальные сообщения, не относящиеся к разбору ответов от модуля, должны быть отфильтрованы ранее.</param>
        /// <param name="phoneNumb">Номер телефона; если номер телефона не распознан, то message помещается в отдельную группу без номера телефона.</param>
        /// <param name="refresh">Отображать ли распарсенный ответ как новый, если false, либо обновить существующее отображение, если true.</param>
        public MessagingResult ParseResponce(string message, string phoneNumb, bool refresh = false)
        {
            var result = MessagingResult.Success();
            // Whitespace is normalized before splitting, so the stored copy and the
            // IncomeOriginalString entry both hold the collapsed text.
            message = RemoveSpace(message);
            List<string> arrayString = message.Split(StateSplitSeparator, StringSplitOptions.RemoveEmptyEntries).ToList();
            StatusDiscConteiner StatusDisc = null;
            // Container choice: with a number, the container for that number is found or created.
            // Without one, the first container in the collection is reused, or a new one without a
            // number is created when the collection is empty.
            if (!string.IsNullOrEmpty(phoneNumb))
            {
                // A lone numberless container, left by replies parsed without a number, is dropped
                // when the first numbered reply arrives. All stored replies are dropped with it,
                // so direct and numbered results are not shown side by side.
                if (StatusDiscCollection.Count == 1 && string.IsNullOrEmpty(StatusDiscCollection[0].PhoneNumber))
                    Clear();

                StatusDisc = StatusDiscCollection.FirstOrDefault(x => x.PhoneNumber == phoneNumb);
                if (StatusDisc == null)
                {
                    StatusDisc = new StatusDiscConteiner();
                    StatusDisc.PhoneNumber = phoneNumb;
                    StatusDiscCollection.Add(StatusDisc);
                }
            }
            else
            {
                if (StatusDiscCollection.Count != 0)
                    StatusDisc = StatusDiscCollection[0];
                else
                {
                    StatusDisc = new StatusDiscConteiner();
                    StatusDiscCollection.Add(StatusDisc);
                }
            }

            // The raw reply is added to the container even when refresh is true, and even if
            // parsing later stops on a wrong module.
            StatusDisc.IncomeOriginalString.Add(message);

            // Теперь парсим
            string ipStr = arrayString.FirstOrDefault(x => CheckIpDalnovo(x));
            string errStr = arrayString.FirstOrDefault(x => ErrorCheck(x));
            string stateStr = arrayString.FirstOrDefault(x => CheckStat(x));
            string ipUstr = arrayString.FirstOrDefault(x => CheckIp(x));
            string imeiStr = arrayString.FirstOrDefault(x => CheckImei(x));
            string ccidStr = arrayString.FirstOrDefault(x => CheckIccid(x));
            string passwordStr = arrayString.FirstOrDefault(x => CheckPass(x));
            string extendedStstr = arrayString.FirstOrDefault(x => CheckExtendedModuleState(x));
            string scsdStr = arrayString.FirstOrDefault(x => CheckScsd(x));
            // Версия Scsd для корректного отображения расширенного состояния
            if (!String.IsNullOrEmpty(scsdStr))
            {
                // On WrongModule the method returns the version result at once. No other field is
                // parsed, Error keeps its previous value, and the reply is not stored for Refresh.
                var parseResult = ParseScsd(ref StatusDisc, scsdStr);
                if (parseResult.Result == Results.WrongModule)
                    return parseResult;
            }

            // The Dalnovo address token is decoded before the plain IP token; both may appear in
            // one reply and go to different fields.
            if (!string.IsNullOrEmpty(ipStr))
            {
                ParseIpDalnovo(ref StatusDisc, ipStr);
            }

            // An error token does not stop parsing; the remaining fields are still decoded, and
            // the error only decides the result returned at the end.
            if (!string.IsNullOrEmpty(errStr))
            {
                ParseError(ref StatusDisc, errStr);
            }
            else
            {
                // Without an error token, the previous error text is cleared, so an old error
                // doesn't outlive a later good reply for the same container.
                StatusDisc.Error = String.Empty;
            }

            if (!string.IsNullOrEmpty(ipUstr))
            {
                ParseIp(ref StatusDisc, ipUstr);
            }

            if (!string.IsNullOrEmpty(stateStr))
            {
                ParseStat(ref StatusDisc, stateStr);
            }

            if (!string.IsNullOrEmpty(imeiStr))
            {
                ParseImei(ref StatusDisc, imeiStr);
            }

            if (!string.IsNullOrEmpty(ccidStr))
            {
                ParseIccid(ref StatusDisc, ccidStr);
            }

            if (!string.IsNullOrEmpty(extendedStstr))
            {
                ParseExtendedState(ref StatusDisc, extendedStstr);
            }

            // рефреш не сохраняем введённые ответы
            if (!refresh)
            {
                // Only fresh replies are stored. The key mirrors the container choice above, with
                // _DirectKey standing for no number.
                if (string.IsNullOrEmpty(phoneNumb))
                {
                    if (_NumbAndMessages.ContainsKey(_DirectKey))
                        _NumbAndMessages[_DirectKey].Add(message);
                    else
                        _NumbAndMessages.Add(_DirectKey, new List<string>() { message });
                }
                else
                {
                    if (_NumbAndMessages.ContainsKey(phoneNumb))
                        _NumbAndMessages[phoneNumb].Add(message);
                    else
                        _NumbAndMessages.Add(phoneNumb, new List<string>() { message });
                }
            }

            // The result reflects the container's Error after this reply: either set by ParseError
            // here, or cleared above when the reply had no error token.
            if (!String.IsNullOrEmpty(StatusDisc.Error))
                return MessagingResult.Error(StatusDisc.Error);

            return MessagingResult.Success();
        }

        /// <summary>
        /// Определить и сохранить IMEI модуля
        /// </summary>
        /// <param name="conteiner">Рабочий модуль в соответствии с указанным номером</param>
        /// <param name="text">Стринга спарсенная в ConnectionParse</param>
        void ParseImei(ref StatusDiscConteiner conteiner, string text)
        {
            // The value is whatever follows the last '_', or the first ':' if there is no '_'.
            // With neither, IndexOf gives -1 and the whole token is kept. For example,
            // "IMEI_12345" gives "12345".
            int separator = text.LastIndexOf('_');
            if (separator == -1) separator = text.IndexOf(':');
            conteiner.Imei = text.Substring(separator + 1);

        }


        /// <summary>
        /// Определить и сохранить IP адрес
        /// </summary>
        /// <param name="conteiner">Рабочий модуль в соответствии с указанным номером</param>
        /// <param name="text">Стринга спарсенная в ConnectionParse</param>
        void ParseIp(ref StatusDiscConteiner conteiner, string text)
        {
            int separator = text.LastIndexOf('_');
            if (separator == -1) separator = text.IndexOf(':');
            conteiner.Ip = text.Substring(separator + 1);
        }

        void ParseIpDalnovo(ref StatusDiscConteiner conteiner, string text)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(Convert.ToByte(text.Substring(0, 2), 16).ToString());
            builder.Append('.');
            builder.Append(Convert.ToByte(text.Substring(2, 2), 16).ToString());
            builder.Append('.');
            builder.Append(Convert.ToByte(text.Substring(4, 2), 16).ToString());
            builder.Append('.');
            builder.Append(Convert.ToByte(text.Substring(6, 2), 16).ToString());
            conteiner.IpDalnovo = builder.ToString();
        }

        /// <summary>
        /// Распарсить "хеадер_отсылающего_:_контен"
        /// </summary>
        /// <param name="conteiner">Рабочий модуль в соответствии с указанным номером</param>
        /// <param name="text">Стринга спарсенная в ConnectionParse</param>
        void ParseStat(ref StatusDiscConteiner conteiner, string text)
        {
            // The hex value starts after the last '_', or after the first ':' when there is no
            // '_'. For example, "STAT_AA" parses "AA" to 0xAA.
            int separator = text.LastIndexOf('_');
            if (separator == -1) separator = text.IndexOf(':');
            // The status is one hex byte and Convert.ToByte throws on anything else. Bit 1 is the
            // Ethernet mode, bit 3 the TCP connection, and bits 5..7 the DalnovoState.
            byte state = Convert.ToByte(text.Substring(separator + 1), 16);
            if (IsBitSet(state, 1))
                conteiner.EthernetMode = Resources.Lang_Yes;
            else
                conteiner.EthernetMode = Resources.Lang_No;

            if (IsBitSet(state, 3))
                conteiner.TcpConnect = Resources.Lang_Yes;
            else
                conteiner.TcpConnect = Resources.Lang_No;

            // Example: 0xAA (1010 1010) gives Ethernet yes, TCP yes and state (0xAA >> 5) & 7 = 5.
            // Values with no case leave DalnovoState unchanged.
            switch ((DalnovoState)GetBitFrame(state, 5, 3))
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
        /// Maps parameter header bytes to localized titles. Headers 34 and 69 share the
        /// connection-channel title, and header 44 has a fixed text.
        /// </summary>
        public static readonly Dictionary<byte, string> ParamsNames = new Dictionary<byte, string>
        {
            { 42, Resources.Lang_NewPass },
            { 35, Resources.Lang_Apn },
            { 36, Resources.Lang_User },
            { 37, Resources.LangPsw },
            { 38, Resources.Lang_CommServIPorDNS },
            { 39, Resources.LangPort },
            { 40, Resources.Lang_TimeRecc },
            { 46, Resources.Lang_TimeReinit },
            { 34, Resources.Lang_ConnChannel },
            { 43, Resources.LangNtp },
            { 44, "GEO" },
            { 45, Resources.Lang_NarodMon },
            { 58, Resources.Lang_UserPass },
            { 59, Resources.Lang_UserNumb },
            { 60, Resources.Lang_BalanceCheck },
            { 61, Resources.LangAutoInfo },
            { 69, Resources.Lang_ConnChannel },
            { 66, Resources.Lang_MqttLoader },
            { 70, Resources.Lang_HttpLoader },
            { 82, Resources.Lang_MqttSetting },
            { 68, Resources.Lang_NetWork },
            { 64, Resources.Lang_AuthType },
            { 80, Resources.Lang_CellularMode },
            { 81, Resources.Lang_OperatingFreq },
            { 96, Resources.Lang_PdpContext }
        };

        /// <summary>
        /// Reads the part after the last '_' (or first ':') as a row of single hex digits, each
        /// field at a fixed index; index 3 is not read. The body needs at least eight characters,
        /// or indexing throws IndexOutOfRangeException. A non-hex digit makes Convert.ToInt16 throw
        /// FormatException.
        /// </summary>
        void ParseExtendedState(ref StatusDiscConteiner conteiner, string text)
        {
            int separator = text.LastIndexOf('_');
            if (separator == -1) separator = text.IndexOf(':');
            string body = text.Substring(separator + 1);

            // For example, body "1230A457" gives SIM 1, GPRS 2, meter 3, registration 0xA = 10,
            // band 4, signal 5 and balance 7. Each digit is cast to its enum, and the Check method
            // maps it to text.
            SimCheck((SimDisc)Convert.ToInt16(body[0].ToString(), 16), ref conteiner); // Disc СИМ карты [0]
            CurrentFreqCheck((CurrentFrequerency)Convert.ToInt16(body[5].ToString(), 16), ref conteiner); // Полоса работы модуля [5]
            GprsCheck((GprsDisc)Convert.ToInt16(body[1].ToString(), 16), ref conteiner); // Режим работы модема [1]
            MeterStateCheck((MeterStatus)Convert.ToInt16(body[2].ToString(), 16), ref conteiner); // Статус работы модема по Д/О счётчика [2]
            RegistrerionStateCheck((NetRegistrationStatus)Convert.ToInt16(body[4].ToString(), 16), ref conteiner); // Заригастрирован ли модуль в Опер [4]
            NetSignalCheck((NetSignalLevel)Convert.ToInt16(body[6].ToString(), 16), ref conteiner); // Уровень сигнала [6]
            SimBalanceCheck((SimBalance)Convert.ToInt16(body[7].ToString(), 16), ref conteiner); // Баланс СИМ карты [7]
        }

        /// <summary>
        /// Tokens of 18 to 20 characters are taken whole as the ICCID. "ERR_CCID", which has 8
        /// characters, becomes the localized ICCID error. Any other token keeps what follows the
        /// last '_' or first ':', so "CCID:ABC" gives "ABC".
        /// </summary>
        void ParseIccid(ref StatusDiscConteiner conteiner, string text)
        {
            bool isHex = true;
            if (text.Length == 18 || text.Length == 19 || text.Length == 20)
            {
                if (isHex) conteiner.CCID = text;
            }
            else
            {
                if (text == "ERR_CCID") 
                    conteiner.CCID = Resources.Lang_IccidErr;
                else
                {
                    int separator = text.LastIndexOf('_');
                    if (separator == -1) separator = text.IndexOf(':');
                    conteiner.CCID = text.Substring(separator + 1);
                }
            }
        }

        /// <summary>
        /// Everything after the last 'v' is passed to Scsd.CreateScsd; CheckScsd has already seen
        /// that call return non-null for this token. The full token becomes ModulVers, and
        /// GainModuleType's result on V2 decides whether ParseResponce goes on.
        /// </summary>
        MessagingResult ParseScsd(ref StatusDiscConteiner conteiner, string text)
        {
            Scsd scsd = Scsd.CreateScsd(text.Substring(text.LastIndexOf('v') + 1));
            conteiner.ModulVers = text;

            // Is4_7 is set for 4.7 and later. V0 4 with V1 7 gives true, and 5.0 gives true. 4.6
            // leaves the flag as it was, because this method only sets it and never clears it.
            if ((scsd.V0 == 4 && scsd.V1 >= 7) || scsd.V0 >= 5)
                conteiner.Is4_7 = true;

            conteiner.Scope = scsd;
            return GainModuleType(scsd.V2.ToString(), scsd.V3.ToString(), ref conteiner);
        }

        /// <summary>
        /// The two characters after the first '_' are the error code, read as decimal; if TryParse
        /// fails, num stays 0. The token needs at least two characters after that '_', or Substring
        /// throws.
        /// </summary>
        void ParseError(ref StatusDiscConteiner conteiner, string text)
        {
            int num; int.TryParse(text.Substring(text.IndexOf('_') + 1, 2), out num);
            // For the missing-parameter code, a token longer than six characters also carries the
            // parameter header as two hex digits after its last '_'. For example, a final "_23"
            // gives 0x23 = 35, and GetParamName's title for it is appended after ": ".
            if (num == (int)ModulResponseErr.ParamIsNotPresent)
            {
                if (text.Length > 6)
                {
                    int pos = text.LastIndexOf('_');
                    byte parmHead = Convert.ToByte(text.Substring(pos + 1, 2), 16);
                    string paramName = GetParamName(parmHead);
                    conteiner.Error = Resources.Lang_ERR05.Substring(0, Resources.Lang_ERR05.Length) + ": " + paramName;
                }
                else
                {
                    conteiner.Error = Resources.Lang_ERR05;
                }
            }
            else
            {
                // Every other code maps to its own text; codes without a case get the generic
                // Lang_ERRXX text.
                switch ((ModulResponseErr)num)
                {
                    case ModulResponseErr.SmsFormatFail:
                        conteiner.Error = Resources.Lang_ERR01;
                        break;
                    case ModulResponseErr.WrongPassword:
                        conteiner.Error = Resources.Lang_ERR02;
                        break;
                    case ModulResponseErr.UnknownCommandHeader:
                        conteiner.Error = Resources.Lang_ERR03;
                        break;
                    case ModulResponseErr.WrongByteCount:
                        conteiner.Error = Resources.Lang_ERR04;
                        break;
                    case ModulResponseErr.WrongCommand:
                        conteiner.Error = Resources.Lang_ERR06;
                        break;
                    default:
                        conteiner.Error = Resources.Lang_ERRXX;
                        break;
                }
            }
        }

        /// <summary>
        /// The platform number comes from v2, parsed as int (0 if not numeric) and checked against
        /// the platforms of MainClass.modul. A listed platform shows the configured module name in
        /// black and succeeds. Any other shows the name MainClass gives for that number in red with
        /// alpha 220 and returns WrongModule, which stops ParseResponce.
        /// </summary>
        MessagingResult GainModuleType(string v2, string v3, ref StatusDiscConteiner StatusDisc)
        {
            int num;
            int.TryParse(v2, out num);
            if (MainClass.modul.Platforms.Contains(num))
            {
                StatusDisc.ModuleType = MainClass.modul.ModulName;
                StatusDisc.ModuleTypeColor = Brushes.Black;
                return MessagingResult.Success();
            }
            else
            {
                var result = MessagingResult.WrongModule(MainClass.InvokeGetModuleName(num));
                StatusDisc.ModuleType = MainClass.InvokeGetModuleName(num);
                StatusDisc.ModuleTypeColor = new SolidColorBrush(Color.FromArgb(220, 255, 0, 0));
                return result;
            }
        }

        void CsdCheck(CsdDisc numb, ref StatusDiscConteiner StatusDisc)
        {
            switch (numb)
            {
                case CsdDisc.Off:
                    StatusDisc.CsdState = Resources.Lang_Disable;
                    break;
                case CsdDisc.On:
                    StatusDisc.CsdState = Resources.Lang_Enable;
                    break;
                case CsdDisc.Off2:
                    StatusDisc.CsdState = Resources.Lang_Disable;
                    break;
                case CsdDisc.On2:
                    StatusDisc.CsdState = Resources.Lang_Enable;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only Noneness gives the undiscovered-SIM text. Every other digit, including values with
        /// no enum name, gives the discovered text.
        /// </summary>
        void SimCheck(SimDisc numb, ref StatusDiscConteiner StatusDisc)
        {
            switch (numb)
            {
                case SimDisc.Noneness:
                    StatusDisc.CsdState = Resources.Lang_SimUndiscover;
                    break;

                default:
                    StatusDisc.CsdState = Resources.Lang_SimDiscover;
                    break;
            }
        }

        /// <summary>
        /// Each named mode gets its localized text. Any other value shows the literal "ERR", so an
        /// unknown mode never keeps the previous text.
        /// </summary>
        void GprsCheck(GprsDisc numb, ref StatusDiscConteiner StatusDisc)
        {
            switch (numb)
            {
                case GprsDisc.Off:
                    StatusDisc.GprsState = Resources.Lang_Disable;
                    break;
                case GprsDisc.DynamicIp:
                    StatusDisc.GprsState = Resources.Lang_GprsStateDynamicIP;
                    break;
                case GprsDisc.TcpClientDynIp:
                    StatusDisc.GprsState = Resources.Lang_GprsStateTcpClient;
                    break;
                case GprsDisc.RegDalnovo:
                    StatusDisc.GprsState = Resources.Lang_GprsStateDalnovoReg;
                    break;
                case GprsDisc.StaticIp:
                    StatusDisc.GprsState = Resources.Lang_GprsStateStaticIp;
                    break;
                case GprsDisc.TcpStaticIp:
                    StatusDisc.GprsState = Resources.Lang_GprsStateTcpStatic;
                    break;
                case GprsDisc.GprsMiss:
                    StatusDisc.GprsState = Resources.Lang_GprsStateMiss;
                    break;
                default:
                    StatusDisc.GprsState = "ERR";
                    break;
            }
        }

        /// <summary>
        /// UnknownMeterOrFail also raises MeterConnectError, and nothing here lowers it again.
        /// Values without a case leave MeterState as it was.
        /// </summary>
        void MeterStateCheck(MeterStatus numb, ref StatusDiscConteiner StatusDisc)
        {
            switch (numb)
            {
                case MeterStatus.Ok:
                    StatusDisc.MeterState = Resources.Lang_MeterStateOk;
                    break;
                case MeterStatus.UnknownMeterOrFail:
                    StatusDisc.MeterState = Resources.Lang_MeterStateUnknownOrFail;
                    StatusDisc.MeterConnectError = true;
                    break;
                case MeterStatus.ReadDateTime1:
                    StatusDisc.MeterState = Resources.Lang_MeterStateReadDateTime1;
                    break;
                case MeterStatus.ReadDateTime2:
                    StatusDisc.MeterState = Resources.Lang_MeterStateReadDateTime2;
                    break;
                case MeterStatus.ReadDateTime3:
                    StatusDisc.MeterState = Resources.Lang_MeterStateReadDateTime3;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Values without a case leave RegistrationState as it was, so an earlier value remains
        /// until the container is reset.
        /// </summary>
        void RegistrerionStateCheck(NetRegistrationStatus numb, ref StatusDiscConteiner StatusDisc)
        {
            switch (numb)
            {
                case NetRegistrationStatus.NotRegistered:
                    StatusDisc.RegistrationState = Resources.Lang_NetRegStateNotReg;
                    break;
                case NetRegistrationStatus.Registered:
                    StatusDisc.RegistrationState = Resources.Lang_NetRegStateReg;
                    break;
                case NetRegistrationStatus.NetSearch:
                    StatusDisc.RegistrationState = Resources.Lang_NetRegStateSearchNet;
                    break;
                case NetRegistrationStatus.RegistrationRefused:
                    StatusDisc.RegistrationState = Resources.Lang_NetRegStateRefused;
                    break;
                case NetRegistrationStatus.UnknownErr:
                    StatusDisc.RegistrationState = Resources.Lang_NetRegStateUnknownErr;
                    break;
                case NetRegistrationStatus.ReistrationRouming:
                    StatusDisc.RegistrationState = Resources.Lang_NetRegStateRouming;
                    break;
                case NetRegistrationStatus.SimNotFoundOrPin:
                    StatusDisc.RegistrationState = Resources.Lang_NetRegStateNoSim;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Band digit to text; values without a case leave CurrentFreq unchanged.
        /// </summary>
        void CurrentFreqCheck(CurrentFrequerency numb, ref StatusDiscConteiner StatusDisc)
        {
            switch (numb)
            {
                case CurrentFrequerency.NotDetermine:
                    StatusDisc.CurrentFreq = Resources.Lang_FrequState0;
                    break;
                case CurrentFrequerency.MHz900:
                    StatusDisc.CurrentFreq = Resources.Lang_FrequState2;
                    break;
                case CurrentFrequerency.MHz1800:
                    StatusDisc.CurrentFreq = Resources.Lang_FrequState3;
                    break;
                case CurrentFrequerency.B1:
                    StatusDisc.CurrentFreq = Resources.Lang_FrequBand1;
                    break;
                case CurrentFrequerency.B3:
                    StatusDisc.CurrentFreq = Resources.Lang_FrequBand3;
                    break;
                case CurrentFrequerency.B5:
                    StatusDisc.CurrentFreq = Resources.Lang_FrequBand5;
                    break;
                case CurrentFrequerency.B7:
                    StatusDisc.CurrentFreq = Resources.Lang_FrequBand7;
                    break;
                case CurrentFrequerency.B8:
                    StatusDisc.CurrentFreq = Resources.Lang_FrequBand8;
                    break;
                case CurrentFrequerency.B20:
                    StatusDisc.CurrentFreq = Resources.Lang_FrequBand20;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each level sets both a text and an icon, with two neighbouring levels sharing one icon
        /// from the application resources. Application.Current must therefore exist when this runs.
        /// Values without a case leave both unchanged.
        /// </summary>
        void NetSignalCheck(NetSignalLevel numb, ref StatusDiscConteiner StatusDisc)
        {
            switch (numb)
            {
                case NetSignalLevel.dBm113:
                    StatusDisc.NetSignal = Resources.Lang_SignalLevel0;
                    StatusDisc.NetSignalImage = (DrawingImage)Application.Current.Resources["SignalLevel0_1DrawingImage"];
                    break;
                case NetSignalLevel.dBm109:
                    StatusDisc.NetSignal = Resources.Lang_SignalLevel1;
                    StatusDisc.NetSignalImage = (DrawingImage)Application.Current.Resources["SignalLevel0_1DrawingImage"];
                    break;
                case NetSignalLevel.dBm103:
                    StatusDisc.NetSignal = Resources.Lang_SignalLevel2;
                    StatusDisc.NetSignalImage = (DrawingImage)Application.Current.Resources["SignalLevel2_3DrawingImage"];
                    break;
                case NetSignalLevel.dBm97:
                    StatusDisc.NetSignal = Resources.Lang_SignalLevel3;
                    StatusDisc.NetSignalImage = (DrawingImage)Application.Current.Resources["SignalLevel2_3DrawingImage"];
                    break;
                case NetSignalLevel.dBm91:
                    StatusDisc.NetSignal = Resources.Lang_SignalLevel4;
                    StatusDisc.NetSignalImage = (DrawingImage)Application.Current.Resources["SignalLevel4_5DrawingImage"];
                    break;
                case NetSignalLevel.dBm85:
                    StatusDisc.NetSignal = Resources.Lang_SignalLevel5;
                    StatusDisc.NetSignalImage = (DrawingImage)Application.Current.Resources["SignalLevel4_5DrawingImage"];
                    break;
                case NetSignalLevel.dBm79:
                    StatusDisc.NetSignal = Resources.Lang_SignalLevel6;
                    StatusDisc.NetSignalImage = (DrawingImage)Application.Current.Resources["SignalLevel6_7DrawingImage"];
                    break;
                case NetSignalLevel.dBm73:
                    StatusDisc.NetSignal = Resources.Lang_SignalLevel7;
                    StatusDisc.NetSignalImage = (DrawingImage)Application.Current.Resources["SignalLevel6_7DrawingImage"];
                    break;
                case NetSignalLevel.dBm67:
                    StatusDisc.NetSignal = Resources.Lang_SignalLevel8;
                    StatusDisc.NetSignalImage = (DrawingImage)Application.Current.Resources["SignalLevel8_9DrawingImage"];
                    break;
                case NetSignalLevel.dBm61:
                    StatusDisc.NetSignal = Resources.Lang_SignalLevel9;
                    StatusDisc.NetSignalImage = (DrawingImage)Application.Current.Resources["SignalLevel8_9DrawingImage"];
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Values without a case leave SimBalance unchanged.
        /// </summary>
        void SimBalanceCheck(SimBalance numb, ref StatusDiscConteiner StatusDisc)
        {
            switch (numb)
            {
                case SimBalance.Disable:
                    StatusDisc.SimBalance = Resources.Lang_SimBalanceOff;
                    break;
                case SimBalance.EnableOrOk:
                    StatusDisc.SimBalance = Resources.Lang_SimBalanceOnAndOk;
                    break;
                case SimBalance.Fail:
                    StatusDisc.SimBalance = Resources.Lang_SimBalanceFail;
                    break;
                case SimBalance.Empty:
                    StatusDisc.SimBalance = Resources.Lang_SimBalanceEmpty;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Этот метод нужен для удаления лишних пробелов из текста
        /// </summary>
        /// <param name="resp">В данном параметре передатся данный после обработки 7d</param>
        string RemoveSpace(string resp)
        {
            // Every run of whitespace, line breaks included, becomes one space, and the ends are
            // trimmed. For example, two words separated by a line break and two spaces come out
            // separated by a single space.
            resp = Regex.Replace(resp, @"\s+", " ").Trim();
            return resp;
        }

        /// <summary>
        /// Accepts exactly eight characters from 0-9 and A-F; lowercase hex or any other length
        /// fails. This guarantee is what lets ParseIpDalnovo slice fixed pairs without further
        /// checks.
        /// </summary>
        bool CheckIpDalnovo(string message)
        {
            bool result = true;
            if (message.Length == 8)
            {
                Regex regex = new Regex(@"[^0-9A-F]");
                result = !regex.IsMatch(message);
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Any token containing "ERR" counts as an error, except exactly "ERR_CCID", which belongs
        /// to the ICCID field.
        /// </summary>
        bool ErrorCheck(string message)
        {
            bool result = true;

            if (!message.Contains("ERR") || message == "ERR_CCID")
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Needs "STAT_" anywhere in the token; ParseStat then requires the rest after the
        /// separator to be one hex byte.
        /// </summary>
        bool CheckStat(string message)
        {
            bool result = true;

            if (!message.Contains("STAT_"))
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Any token containing "IP" matches, wherever it appears in the token.
        /// </summary>
        bool CheckIp(string message)
        {
            bool result = true;

            if (!message.Contains("IP"))
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Matches any token containing "IMEI".
        /// </summary>
        bool CheckImei(string message)
        {
            bool result = true;

            if (!message.Contains("IMEI"))
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// True for any token containing "CCID", so "ERR_CCID" too. Also true for an 18 to 20
        /// character token made only of digits and uppercase Latin letters. Everything else is
        /// false.
        /// </summary>
        bool CheckIccid(string message)
        {
            bool result = true;

            if (!message.Contains("CCID"))
            {
                if (!message.Contains("CCID"))
                {
                    if (message.Length >= 18 && message.Length <= 20)
                    {
                        Regex regex = new Regex(@"[^0-9A-Z]");
                        // Проверяем, что Iccid состоит только из цифр и заглавных букв латиницы]
                        if (regex.IsMatch(message))
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }
            }

            if (message.Contains("CCID")) result = true;
            if (message == "ERR_CCID") result = true;

            return result;
        }

        bool CheckPass(string message)
        {
            bool result = true;

            if (!message.Contains("PASS"))
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Matches tokens containing "MODULE_STATUS"; ParseExtendedState then reads its body by
        /// fixed positions.
        /// </summary>
        bool CheckExtendedModuleState(string message)
        {
            bool result = true;

            if (!message.Contains("MODULE_STATUS"))
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// A token counts as a version only if it has a 'v' and Scsd.CreateScsd returns non-null
        /// for the text after the last 'v'. ParseScsd repeats that call on the same text.
        /// </summary>
        bool CheckScsd(string message)
        {
            bool result = true;

            int separator = message.LastIndexOf('v');
            if (separator == -1)
            {
                result = false;
            }
            else
            {
                Scsd scsd = Scsd.CreateScsd(message.Substring(separator + 1));
                if (scsd == null)
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Метод возвращает имя параметра, в зависимости от его хедера
        /// </summary>
        /// <param name="header">Хедер параметра</param>
        string GetParamName(byte header)
        {
            // The header is looked up in MainClass.model.Parameters, and its title is taken for
            // the current culture name, such as "ru-RU". With no matching parameter, the result
            // stays "Unknown".
            Parametr param = MainClass.model.Parameters.FirstOrDefault(x => x.Header == header);
            string name = "Unknown";
            if (param != null)
                param.Title.TryGetValue(CultureInfo.CurrentCulture.Name, out name);
            return name;
        }

        /// <summary>
        /// Метод проверяет установлен ли определённый бит в переменной
        /// </summary>
        /// <param name="b">Байт в котором надо проверить установлен бит или нет</param>
        /// <param name="pos">Позиция бита, лучше бит маской</param>
        bool IsBitSet(int b, int pos)
        {
            // For example, b = 0xAA and pos = 3 give 0xAA & 0x08 = 0x08, which is not zero, so
            // true. pos 0 gives 0xAA & 1 = 0, so false.
            return (b & (1 << pos)) != 0;
        }

        /// <summary>
        /// Shifts the wanted bits to the bottom and keeps length bits. length 3 gives uint.MaxValue
        /// &gt;&gt; 29 = 7, so source 0xAA at position 5 gives 0xAA &gt;&gt; 5 = 5, then 5 &amp; 7
        /// = 5. length must be 1 to 32.
        /// </summary>
        uint GetBitFrame(uint source, int position, int length)
        {
            return (source >> position) & (uint.MaxValue >> (32 - length));
        }
    }
}
