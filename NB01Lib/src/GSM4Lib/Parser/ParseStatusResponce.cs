/*
 * Turns the text replies a module sends to a status request into display fields on
 * StatusDiscConteiner objects. ParseResponce collapses whitespace, splits the reply into tokens
 * and picks the first token of each known kind through the Check* predicates. It then hands each
 * found token to a Parse* method that writes into the container chosen by phone number, and the
 * *Check switch helpers turn numeric codes into localized text. A version token is matched against
 * the platforms of the owning NB01 object, and a mismatch ends parsing early with a WrongModule
 * result. Each new reply is stored per phone number so that Refresh can reset the containers and
 * replay every reply.
 */
using ChannelBase;
using MVVMSupport;
using ResourcesLib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Media;
using GSM4Lib.Parser.ViewModel;
using JaltaRen.utils.Enums;

namespace GSM4Lib.Parser
{
    public class ParseStatusResponce : ViewModelBase
    {
        /// <summary>
        /// Owning device object. GainModuleType reads its modul platforms and calls ChangeByV3 and
        /// InvokeGetModuleName on it, and GetParamName reads its model parameters.
        /// </summary>
        private NB01Lib.NB01 MainClass { get; set; }

        /// <summary>
        /// Key in _NumbAndMessages for replies that arrived without a phone number; Refresh turns
        /// it back into a null number when replaying.
        /// </summary>
        private const string _DirectKey = "Direct";
        private int count = 0;
        /// <summary>
        /// Whitespace-normalized replies per phone number or per _DirectKey. It is filled only when
        /// ParseResponce runs with refresh false, so replays from Refresh do not grow it.
        /// </summary>
        private Dictionary<string, List<string>> _NumbAndMessages = new Dictionary<string, List<string>>();
        /// <summary>
        /// RemoveSpace runs before the split and turns every run of whitespace into one space, so
        /// in practice tokens are split on single spaces.
        /// </summary>
        private string[] StateSplitSeparator = new string[] { "\r\n", " ", "  ", "\n\n", "\n\r", "\r\r" };

        /// <summary>
        /// Holds one container per phone number that has sent a reply, or a single container
        /// without a number for direct replies; ParseResponce chooses or appends the entry to
        /// update.
        /// </summary>
        public ObservableCollection<StatusDiscConteiner> StatusDiscCollection { get; set; } =
            new ObservableCollection<StatusDiscConteiner>();

        public ParseStatusResponce(NB01Lib.NB01 obj)
        {
            MainClass = obj;
        }

        /// <summary>
        /// Drops every container and the whole reply history, so a later Refresh has nothing to
        /// replay. ParseResponce also calls this when the first numbered reply arrives while the
        /// only container has no number.
        /// </summary>
        public void Clear()
        {
            StatusDiscCollection.Clear();
            _NumbAndMessages.Clear();
        }

        /// <summary>
        /// Rebuilds the containers from the stored history. Fields are reset to their defaults
        /// first, then each stored reply is parsed again in stored order. Passing refresh true
        /// keeps ParseResponce from adding the replayed messages to the history a second time.
        /// </summary>
        public void Refresh()
        {
            foreach (var item in StatusDiscCollection)
            {
                item.ReturnToDefaultAllField();
            }
            foreach (var item in _NumbAndMessages)
            {
                foreach (var message in item.Value)
                {
                    // Replies stored under _DirectKey were received without a number, so they are
                    // replayed with a null number and update the first container in the
                    // collection.
                    if (item.Key == _DirectKey)
                    {
                        ParseResponce(message, null, true);
                    }
                    else
                    {
                        ParseResponce(message, item.Key, true);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a header byte to a localized parameter label. The resource strings are read once,
        /// when this static field is initialized, so the labels stay in the culture that was active
        /// then. Headers 0x22 and 0x45 share one label, and 0x2C uses fixed text. GetParamName
        /// looks names up in the device model, not in this table.
        /// </summary>
        public static readonly Dictionary<byte, string> ParamsNames = new Dictionary<byte, string>()
        {
            {0x2A, ResourcesLib.Properties.Resources.Lang_NewPass },
            {0x23, ResourcesLib.Properties.Resources.Lang_Apn },
            {0x24, ResourcesLib.Properties.Resources.Lang_User },
            {0x25, ResourcesLib.Properties.Resources.LangPsw },
            {0x26, ResourcesLib.Properties.Resources.Lang_CommServIPorDNS },
            {0x27, ResourcesLib.Properties.Resources.LangPort },
            {0x28, ResourcesLib.Properties.Resources.Lang_TimeRecc },
            {0x2E, ResourcesLib.Properties.Resources.Lang_TimeReinit },
            {0x22, ResourcesLib.Properties.Resources.Lang_ConnChannel },
            {0x2b, ResourcesLib.Properties.Resources.LangNtp },
            {0x2C, "GEO" },
            {0x2D, ResourcesLib.Properties.Resources.Lang_NarodMon},
            {0x3A, ResourcesLib.Properties.Resources.Lang_UserPass },
            {0x3B, ResourcesLib.Properties.Resources.Lang_UserNumb },
            {0x3C, ResourcesLib.Properties.Resources.Lang_BalanceCheck },
            {0x3D, ResourcesLib.Properties.Resources.LangAutoInfo },
            {0x45, ResourcesLib.Properties.Resources.Lang_ConnChannel },
            {0x42, ResourcesLib.Properties.Resources.Lang_MqttLoader },
            {0x46, ResourcesLib.Properties.Resources.Lang_HttpLoader},
            {0x52, ResourcesLib.Properties.Resources.Lang_MqttSetting},
            {0x44, ResourcesLib.Properties.Resources.Lang_NetWork},
            {0x40, ResourcesLib.Properties.Resources.Lang_AuthType },
            {0x50, ResourcesLib.Properties.Resources.Lang_CellularMode },
            {0x51, ResourcesLib.Properties.Resources.Lang_OperatingFreq},
            {0x60, ResourcesLib.Properties.Resources.Lang_PdpContext}
        };

        #region ParseDeviceResponce
        /// <summary>
        /// Parses one reply and updates the container for phoneNumb, where null or empty means a
        /// direct reply. It returns WrongModule early on a platform mismatch, Error with the
        /// container's error text when an error token was found, and Success otherwise. Only the
        /// first matching token of each kind counts. A malformed STAT, MODULE_STATUS or error token
        /// can make a Convert or Substring call throw, and that exception leaves this method.
        /// </summary>
        public ChannelBase.MessagingResult ParseResponce(string message, string phoneNumb, bool refresh = false)
        {
            ChannelBase.MessagingResult result = MessagingResult.Success();
            // Line breaks and repeated spaces become single spaces. The stored history and
            // IncomeOriginalString keep this normalized form.
            message = RemoveSpace(message);
            List<string> splitList = message.Split(StateSplitSeparator, StringSplitOptions.RemoveEmptyEntries).ToList();
            StatusDiscConteiner StatusDisc = null;

            if (!string.IsNullOrEmpty(phoneNumb))
            {
                // When the first numbered reply arrives while the only container has no number,
                // Clear empties the collection and the whole history, including the entries under
                // _DirectKey.
                if (StatusDiscCollection.Count == 1 && string.IsNullOrEmpty(StatusDiscCollection[0].PhoneNumber))
                {
                    Clear();
                }
                // Containers are matched on the exact phone number string; an unknown number gets
                // a new container appended.
                StatusDisc = StatusDiscCollection.FirstOrDefault(x => x.PhoneNumber == phoneNumb);
                if (StatusDisc == null)
                {
                    StatusDisc = new StatusDiscConteiner() { PhoneNumber = phoneNumb };
                    StatusDiscCollection.Add(StatusDisc);
                }
            }
            else
            {
                // Without a number, the first container is reused whatever its phone number. After
                // numbered replies, a direct reply therefore updates the first numbered container.
                // An empty collection gets a new container without a number.
                if (StatusDiscCollection.Count != 0)
                {
                    StatusDisc = StatusDiscCollection[0];
                }
                else
                {
                    StatusDisc = new StatusDiscConteiner();
                    StatusDiscCollection.Add(StatusDisc);
                }
            }
            // Recorded before any check, so a reply rejected below with WrongModule still stays in
            // this container's list of incoming strings.
            StatusDisc.IncomeOriginalString.Add(message);

            // The predicates are independent, so one token can count for several kinds. "ERR_CCID"
            // is excluded from the error kind and accepted as an ICCID.
            var ipDalnovoMessage = splitList.FirstOrDefault(x => CheckIpDalnovo(x));
            var errMessage = splitList.FirstOrDefault(x => ErrorCheck(x));
            var statMessage = splitList.FirstOrDefault(x => CheckStat(x));
            var ipMessage = splitList.FirstOrDefault(x => CheckIp(x));
            var ipMessageV6 = splitList.FirstOrDefault(x => CheckIpv6(x));
            var imeiMessage = splitList.FirstOrDefault(x => CheckImei(x));
            var iccidMessage = splitList.FirstOrDefault(x => CheckIccid(x));
            var passMessage = splitList.FirstOrDefault(x => CheckPass(x));
            var extendMessage = splitList.FirstOrDefault(x => CheckExtendedModuleState(x));

            var modulVers = splitList.FirstOrDefault(x => CheckScsd(x));

            // The version token is handled first because a platform mismatch returns at once,
            // before any other field, the Error field or the history is touched.
            if (!string.IsNullOrEmpty(modulVers))
            {
                var checkResult = ParseScsd(ref StatusDisc, modulVers);
                if (checkResult.Result == Results.WrongModule)
                    return checkResult;
            }
            if (!string.IsNullOrEmpty(ipDalnovoMessage))
                ParseIpDalnovo(ref StatusDisc, ipDalnovoMessage);
            // Error is cleared when the reply has no error token, so an error from an earlier
            // reply on this container does not outlive a later clean reply.
            if (!string.IsNullOrEmpty(errMessage))
                ParseError(ref StatusDisc, errMessage);
            else
                StatusDisc.Error = string.Empty;
            if (!string.IsNullOrEmpty(ipMessage))
                ParseIp(ref StatusDisc, ipMessage);
            if (!string.IsNullOrEmpty(statMessage))
                ParseStat(ref StatusDisc, statMessage);
            if (!string.IsNullOrEmpty(imeiMessage))
                ParseImei(ref StatusDisc, imeiMessage);
            if (!string.IsNullOrEmpty(iccidMessage))
                ParseIccid(ref StatusDisc, iccidMessage);
            if (!string.IsNullOrEmpty(extendMessage))
                ParseExtendedState(ref StatusDisc, extendMessage);
            if (!string.IsNullOrEmpty(ipMessageV6))
                ParseIpv6(ref StatusDisc, ipMessageV6);

            // Only fresh replies are stored, and the stored message is the whitespace-normalized
            // one.
            if (!refresh)
            {
                if (string.IsNullOrEmpty(phoneNumb))
                {
                    if (_NumbAndMessages.ContainsKey(_DirectKey))
                    {
                        _NumbAndMessages[_DirectKey].Add(message);
                    }
                    else
                    {
                        _NumbAndMessages.Add(_DirectKey, new List<string>() { message });
                    }
                }
                else
                {
                    if (_NumbAndMessages.ContainsKey(phoneNumb))
                    {
                        _NumbAndMessages[phoneNumb].Add(message);
                    }
                    else
                    {
                        _NumbAndMessages.Add(phoneNumb, new List<string>() { message });
                    }
                }
            }

            // The result depends only on the container's Error after this reply, which the error
            // step above either set or cleared.
            if (!string.IsNullOrEmpty(StatusDisc.Error))
            {
                return MessagingResult.Error(StatusDisc.Error);
            }

            return MessagingResult.Success();
        }

        private void ParseImei(ref StatusDiscConteiner conteiner, string text)
        {
            // The value is what follows the last underscore, or the first colon if there is none.
            // With neither, index stays -1 and the whole token is taken. For example, "IMEI:12345"
            // gives "12345".
            int index = text.LastIndexOf('_');
            if (index == -1)
            {
                index = text.IndexOf(':');
            }
            conteiner.Imei = text.Substring(index + 1);
        }

        private void ParseIp(ref StatusDiscConteiner conteiner, string text)
        {
            // Same separator rule as ParseImei. CheckIp chose this token, so it contains "IP" and
            // not "v6".
            int index = text.LastIndexOf('_');
            if (index == -1)
            {
                index = text.IndexOf(':');
            }
            conteiner.Ip = text.Substring(index + 1);
        }

        /// <summary>
        /// Reads the token as four pairs of hex digits and writes them as a dotted decimal address:
        /// "C0A80101" gives 192.168.1.1. CheckIpDalnovo has already ensured exactly eight
        /// characters from 0–9 and A–F, so each Convert.ToByte call succeeds.
        /// </summary>
        private void ParseIpDalnovo(ref StatusDiscConteiner conteiner, string text)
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

        private void ParseStat(ref StatusDiscConteiner conteiner, string text)
        {
            // CheckStat requires "STAT_", so an underscore is always found here and the colon
            // fallback is not reached.
            int index = text.LastIndexOf('_');
            if (index == -1)
            {
                index = text.IndexOf(':');
            }
            // The value after the separator is one hex byte. "STAT_A6" gives 0xA6 = 1010 0110: bit
            // 1 (EthernetMode) and bit 2 (GainIp) are set, and bits 5..7 give 5 for DalnovoState. A
            // value over FF throws OverflowException; a non-hex one throws FormatException.
            byte converted = Convert.ToByte(text.Substring(index + 1), 16);
            if (IsBitSet(converted, 1))
            {
                conteiner.EthernetMode = ResourcesLib.Properties.Resources.Lang_Yes;
            }
            else
            {
                conteiner.EthernetMode = ResourcesLib.Properties.Resources.Lang_No;
            }

            if (IsBitSet(converted, 2))
            {
                conteiner.GainIp = ResourcesLib.Properties.Resources.Lang_Yes;
            }
            else
            {
                conteiner.GainIp = ResourcesLib.Properties.Resources.Lang_No;
            }

            // Widened to uint because GetBitFrame takes and returns uint.
            uint source = converted;
            // Three bits from bit 5 upward. A value not listed in the switch leaves DalnovoState as
            // it was.
            switch ((DalnovoState)GetBitFrame(source, 5, 3))
            {
                case DalnovoState.NoConnect:
                    {
                        conteiner.DalnovoState = ResourcesLib.Properties.Resources.Lang_DalnovoStateNoConnect;
                        break;
                    }
                case DalnovoState.SendRequest:
                    {
                        conteiner.DalnovoState = ResourcesLib.Properties.Resources.Lang_DalnovoStateWait;
                        break;
                    }
                case DalnovoState.GainAns:
                    {
                        conteiner.DalnovoState = ResourcesLib.Properties.Resources.Lang_DalnovoStateGainAns;
                        break;
                    }
                case DalnovoState.NoReg:
                    {
                        conteiner.DalnovoState = ResourcesLib.Properties.Resources.Lang_DalnovoStateNoReg;
                        break;
                    }
                case DalnovoState.Err:
                    {
                        conteiner.DalnovoState = ResourcesLib.Properties.Resources.Lang_DalnovoStateErr;
                        break;
                    }
            }
        }

        private void ParseExtendedState(ref StatusDiscConteiner conteiner, string text)
        {
            // The token contains "MODULE_STATUS", which itself has an underscore, so LastIndexOf
            // always finds one and the value is whatever follows the last underscore.
            int index = text.LastIndexOf('_');
            if (index == -1)
            {
                index = text.IndexOf(':');
            }
            string converted = text.Substring(index + 1);

            // Characters 1 to 6 of the value are read one by one as single hex digits; character 0
            // is skipped. For the value "0A1231B", GprsCheck gets 10, MqttCheck 1, LoaderCheck 2,
            // RegistrerionStateCheck 3 and NetSignalCheck 1, and TransiverVers becomes "B". A
            // value shorter than seven characters throws IndexOutOfRangeException, and a non-hex
            // character throws FormatException.
            GprsCheck((GprsDisc)Convert.ToInt16(converted[1].ToString(), 16), ref conteiner);
            MqttCheck((SimDisc)Convert.ToInt16(converted[2].ToString(), 16), ref conteiner);
            LoaderCheck((NbLoader)Convert.ToInt16(converted[3].ToString(), 16), ref conteiner);
            RegistrerionStateCheck((NetRegistrationStatus)Convert.ToInt16(converted[4].ToString(), 16), ref conteiner);
            NetSignalCheck((NetSignalLevel)Convert.ToInt16(converted[5].ToString(), 16), ref conteiner);
            // Kept as the raw character, not converted.
            conteiner.TransiverVers = converted[6].ToString();
        }

        private void ParseIccid(ref StatusDiscConteiner conteiner, string text)
        {
            bool check = true;
            // A token of 18 to 20 characters is taken whole as the ICCID. This includes a token
            // whose prefix brings the total length into that range, such as "CCID_" followed by 13
            // digits.
            if (text.Length == 18 || text.Length == 19 || text.Length == 20)//какое нибудь оператор передает ICCID==20 										
            {
                if (check)
                {
                    conteiner.CCID = text;
                }
            }
            else
            {
                // "ERR_CCID" reaches this point because ErrorCheck skips it and CheckIccid accepts
                // it. It is shown as the localized ICCID error rather than parsed.
                if (text == "ERR_CCID")
                {
                    conteiner.CCID = ResourcesLib.Properties.Resources.Lang_IccidErr;
                    return;
                }
                // Other lengths use the ParseImei separator rule: text after the last underscore,
                // else after the first colon, else the whole token.
                int index = text.LastIndexOf('_');
                if (index == -1)
                {
                    index = text.IndexOf(':');
                }
                conteiner.CCID = text.Substring(index + 1);
            }
        }

        private void ParseIpv6(ref StatusDiscConteiner conteiner, string text)
        {
            // CheckIpv6 chose this token, so it contains "IPv6"; the value uses the same separator
            // rule as ParseImei.
            int index = text.LastIndexOf('_');
            if (index == -1)
            {
                index = text.IndexOf(':');
            }
            conteiner.Ipv6 = text.Substring(index + 1);
        }

        private ChannelBase.MessagingResult ParseScsd(ref StatusDiscConteiner conteiner, string text)
        {
            // CheckScsd only passes tokens for which CreateScsd returned an object on this same
            // substring after the last 'v'. The whole token, not just the parsed part, is kept as
            // ModulVers.
            Scsd obj = Scsd.CreateScsd(text.Substring(text.LastIndexOf('v') + 1));
            conteiner.ModulVers = text;
            // V0 = 4 with V1 = 7 sets the flag, V0 = 4 with V1 = 6 does not, and V0 = 5 sets it
            // for any V1. This class only ever sets it to true, so a container keeps the flag once
            // it is set.
            if (((obj.V0 == 4) && (obj.V1 >= 7)) || ((obj.V0 >= 5)))
            {
                conteiner.Is4_7 = true;
            }
            conteiner.Scope = obj;
            // V2 and V3 are passed as strings and parsed back to int in GainModuleType.
            return GainModuleType(obj.V2.ToString(), obj.V3.ToString(), ref conteiner);
        }

        private void ParseError(ref StatusDiscConteiner conteiner, string text)
        {
            int responceNumb;
            // Takes the two characters after the first underscore and parses them as decimal:
            // "ERR_05" gives 5 and "ERR_03" gives 3. If parsing fails, for example with "0A",
            // responceNumb stays 0. With no underscore, the first two characters of the token are
            // used. Fewer than two characters after the underscore make Substring throw.
            var tmp = text.Substring(text.IndexOf('_') + 1, 2);
            Int32.TryParse(tmp, out responceNumb);

            // Code 5 may carry a parameter header. If the token is longer than six characters
            // ("ERR_05" is exactly six), the two characters after the last underscore are read as
            // a hex byte. "ERR_05_2A" gives header 0x2A, and the error becomes the ERR05 text
            // followed by ": " and the name GetParamName returns for that header.
            if (responceNumb == 0x05)
            {
                if (text.Length > 6)
                {
                    int index = text.LastIndexOf('_');
                    byte converted = Convert.ToByte(text.Substring(index + 1, 2), 16);
                    conteiner.Error = ResourcesLib.Properties.Resources.Lang_ERR05.Substring(0, ResourcesLib.Properties.Resources.Lang_ERR05.Length) + ": " + GetParamName(converted);
                }
                else
                {
                    conteiner.Error = ResourcesLib.Properties.Resources.Lang_ERR05;
                }
            }
            else
            {
                // Other codes are compared with ModulResponseErr values cast to byte. Any code not
                // listed gets the generic ERRXX text.
                switch (responceNumb)
                {
                    case (byte)ModulResponseErr.SmsFormatFail:
                        {
                            conteiner.Error = ResourcesLib.Properties.Resources.Lang_ERR01;
                            return;
                        }
                    case (byte)ModulResponseErr.WrongPassword:
                        {
                            conteiner.Error = ResourcesLib.Properties.Resources.Lang_ERR02;
                            return;
                        }
                    case (byte)ModulResponseErr.UnknownCommandHeader:
                        {
                            conteiner.Error = ResourcesLib.Properties.Resources.Lang_ERR03;
                            return;
                        }
                    case (byte)ModulResponseErr.WrongByteCount:
                        {
                            conteiner.Error = ResourcesLib.Properties.Resources.Lang_ERR04;
                            return;
                        }
                    case (byte)ModulResponseErr.WrongCommand:
                        {
                            conteiner.Error = ResourcesLib.Properties.Resources.Lang_ERR06;
                            return;
                        }
                    default:
                        {
                            conteiner.Error = ResourcesLib.Properties.Resources.Lang_ERRXX;
                            return;
                        }
                }
            }
        }

        private ChannelBase.MessagingResult GainModuleType(string v2, string v3, ref StatusDiscConteiner StatusDisc)
        {
            int iNumb2;
            // An unparseable V2 or V3 text leaves the number at 0.
            int.TryParse(v2, out iNumb2);
            int iNumb3;
            int.TryParse(v3, out iNumb3);
            // If the device module lists the V2 number among its platforms, the module name is
            // shown in black and ChangeByV3 is called with the V3 number before Success is
            // returned.
            if (MainClass.modul.Platforms.Contains(iNumb2))
            {
                StatusDisc.ModuleType = MainClass.modul.ModulName;
                MainClass.ChangeByV3(iNumb3);
                StatusDisc.ModuleTypeColor = Brushes.Black;

                return MessagingResult.Success();
            }
            else
            {
                // Otherwise the result is WrongModule carrying the name InvokeGetModuleName gives
                // for the V2 number. The same name is shown in red with alpha 220, and
                // ParseResponce stops handling this reply.
                var result = MessagingResult.WrongModule(MainClass.InvokeGetModuleName(iNumb2));
                StatusDisc.ModuleType = MainClass.InvokeGetModuleName(iNumb2);
                StatusDisc.ModuleTypeColor = new SolidColorBrush(Color.FromArgb(220, 255, 0, 0));
                return result;
            }
        }

        private void CsdCheck(CsdDisc numb, ref StatusDiscConteiner StatusDisc)
        {
            // Off and Off2 both map to the disabled text, and On and On2 to the enabled text; any
            // other value leaves CsdState as it was.
            switch (numb)
            {
                case (CsdDisc.Off):
                    {
                        StatusDisc.CsdState = ResourcesLib.Properties.Resources.Lang_Disable;
                        break;
                    }
                case (CsdDisc.On):
                    {
                        StatusDisc.CsdState = ResourcesLib.Properties.Resources.Lang_Enable;
                        break;
                    }
                case (CsdDisc.Off2):
                    {
                        StatusDisc.CsdState = ResourcesLib.Properties.Resources.Lang_Disable;
                        break;
                    }
                case (CsdDisc.On2):
                    {
                        StatusDisc.CsdState = ResourcesLib.Properties.Resources.Lang_Enable;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        private void MqttCheck(SimDisc numb, ref StatusDiscConteiner StatusDisc)
        {
            // Only SimDisc.Off counts as disabled. Every other value, including ones the enum does
            // not define, shows MQTT as enabled.
            if (numb == SimDisc.Off)
            {
                StatusDisc.MQTTState = ResourcesLib.Properties.Resources.Lang_Disable;
            }
            else
            {
                StatusDisc.MQTTState = ResourcesLib.Properties.Resources.Lang_Enable;
            }
        }

        private void LoaderCheck(NbLoader numb, ref StatusDiscConteiner StatusDisc)
        {
            // Four loader states map to their texts; other values leave LoaderState unchanged.
            switch (numb)
            {
                case (NbLoader.Off):
                    {
                        StatusDisc.LoaderState = ResourcesLib.Properties.Resources.Lang_State_Loader_0;
                        break;
                    }
                case (NbLoader.On):
                    {
                        StatusDisc.LoaderState = ResourcesLib.Properties.Resources.Lang_State_Loader_1;
                        break;
                    }
                case (NbLoader.Download):
                    {
                        StatusDisc.LoaderState = ResourcesLib.Properties.Resources.Lang_State_Loader_2;
                        break;
                    }
                case (NbLoader.Apply):
                    {
                        StatusDisc.LoaderState = ResourcesLib.Properties.Resources.Lang_State_Loader_3;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        private void GprsCheck(GprsDisc numb, ref StatusDiscConteiner StatusDisc)
        {
            switch (numb)
            {
                case (GprsDisc.Off):
                    {
                        StatusDisc.GprsState = ResourcesLib.Properties.Resources.Lang_Disable;
                        break;
                    }
                case (GprsDisc.DynamicIp):
                    {
                        StatusDisc.GprsState = ResourcesLib.Properties.Resources.Lang_GprsStateDynamicIP;
                        break;
                    }
                case (GprsDisc.TcpClientDynIp):
                    {
                        StatusDisc.GprsState = ResourcesLib.Properties.Resources.Lang_GprsStateTcpClient;
                        break;
                    }
                case (GprsDisc.RegDalnovo):
                    {
                        StatusDisc.GprsState = ResourcesLib.Properties.Resources.Lang_GprsStateDalnovoReg;
                        break;
                    }
                case (GprsDisc.StaticIp):
                    {
                        StatusDisc.GprsState = ResourcesLib.Properties.Resources.Lang_GprsStateStaticIp;
                        break;
                    }
                case (GprsDisc.TcpStaticIpOpenPort):
                    {
                        StatusDisc.GprsState = ResourcesLib.Properties.Resources.Lang_GprsStateTcpStatic;
                        break;
                    }
                case (GprsDisc.TcpStaticIpClientConnect):
                    {
                        StatusDisc.GprsState = ResourcesLib.Properties.Resources.Lang_GprsStateTcpStaticConnect;
                        break;
                    }
                case (GprsDisc.NiidConfig):
                    {
                        StatusDisc.GprsState = ResourcesLib.Properties.Resources.Lang_GprsStateNiddConfig;
                        break;
                    }
                case (GprsDisc.NiddWork):
                    {
                        StatusDisc.GprsState = ResourcesLib.Properties.Resources.Lang_GprsStateNiddWork;
                        break;
                    }
                // Unlike most of the other mapping helpers, an unknown GPRS code here overwrites
                // the field with the literal "ERR" instead of keeping the old text.
                default:
                    {
                        StatusDisc.GprsState = "ERR";
                        break;
                    }
            }
        }

        private void MeterStateCheck(MeterStatus numb, ref StatusDiscConteiner StatusDisc)
        {
            switch (numb)
            {
                case (MeterStatus.Ok):
                    {
                        StatusDisc.MeterState = ResourcesLib.Properties.Resources.Lang_MeterStateOk;
                        break;
                    }
                // This case also sets MeterConnectError; nothing in this class sets it back to
                // false.
                case (MeterStatus.UnknownMeterOrFail):
                    {
                        StatusDisc.MeterState = ResourcesLib.Properties.Resources.Lang_MeterStateUnknownOrFail;
                        StatusDisc.MeterConnectError = true;
                        break;
                    }
                case (MeterStatus.ReadDateTime1):
                    {
                        StatusDisc.MeterState = ResourcesLib.Properties.Resources.Lang_MeterStateReadDateTime1;
                        break;
                    }
                case (MeterStatus.ReadDateTime2):
                    {
                        StatusDisc.MeterState = ResourcesLib.Properties.Resources.Lang_MeterStateReadDateTime2;
                        break;
                    }
                case (MeterStatus.ReadDateTime3):
                    {
                        StatusDisc.MeterState = ResourcesLib.Properties.Resources.Lang_MeterStateReadDateTime3;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        private void RegistrerionStateCheck(NetRegistrationStatus numb, ref StatusDiscConteiner StatusDisc)
        {
            // Only the listed registration codes change the text; other codes keep the previous
            // state.
            switch (numb)
            {
                case (NetRegistrationStatus.NotRegistered):
                    {
                        StatusDisc.RegistrationState = ResourcesLib.Properties.Resources.Lang_NetRegStateNotReg;
                        break;
                    }
                case (NetRegistrationStatus.Registered):
                    {
                        StatusDisc.RegistrationState = ResourcesLib.Properties.Resources.Lang_State_NetRegr_1;
                        break;
                    }
                case NetRegistrationStatus.GainIp:
                    {
                        StatusDisc.RegistrationState = ResourcesLib.Properties.Resources.Lang_State_NetRegr_3;
                        break;
                    }
                case (NetRegistrationStatus.RegistredNidd):
                    {
                        StatusDisc.RegistrationState = ResourcesLib.Properties.Resources.Lang_State_NetRegr_9;
                        break;
                    }
                case (NetRegistrationStatus.SimNotFound):
                    {
                        StatusDisc.RegistrationState = ResourcesLib.Properties.Resources.Lang_State_NetRegr_F;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        private void CurrentFreqCheck(CurrentFrequerency numb, ref StatusDiscConteiner StatusDisc)
        {
            // Codes not listed leave CurrentFreq unchanged.
            switch (numb)
            {
                case (CurrentFrequerency.NotDetermine):
                    {
                        StatusDisc.CurrentFreq = ResourcesLib.Properties.Resources.Lang_FrequState0;
                        break;
                    }
                case (CurrentFrequerency.MHz900):
                    {
                        StatusDisc.CurrentFreq = ResourcesLib.Properties.Resources.Lang_FrequState2;
                        break;
                    }
                case (CurrentFrequerency.MHz1800):
                    {
                        StatusDisc.CurrentFreq = ResourcesLib.Properties.Resources.Lang_FrequState3;
                        break;
                    }
                case (CurrentFrequerency.B1):
                    {
                        StatusDisc.CurrentFreq = ResourcesLib.Properties.Resources.Lang_FrequBand1;
                        break;
                    }
                case (CurrentFrequerency.B3):
                    {
                        StatusDisc.CurrentFreq = ResourcesLib.Properties.Resources.Lang_FrequBand3;
                        break;
                    }
                case (CurrentFrequerency.B5):
                    {
                        StatusDisc.CurrentFreq = ResourcesLib.Properties.Resources.Lang_FrequBand5;
                        break;
                    }
                case (CurrentFrequerency.B7):
                    {
                        StatusDisc.CurrentFreq = ResourcesLib.Properties.Resources.Lang_FrequBand7;
                        break;
                    }
                case (CurrentFrequerency.B8):
                    {
                        StatusDisc.CurrentFreq = ResourcesLib.Properties.Resources.Lang_FrequBand8;
                        break;
                    }
                case (CurrentFrequerency.B20):
                    {
                        StatusDisc.CurrentFreq = ResourcesLib.Properties.Resources.Lang_FrequBand20;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        private void NetSignalCheck(NetSignalLevel numb, ref StatusDiscConteiner StatusDisc)
        {
            // Each of the ten levels has its own text, but the icon is shared by pairs of levels:
            // 0–1, 2–3, 4–5, 6–7 and 8–9. A value not listed leaves both the text and the icon
            // unchanged.
            switch (numb)
            {
                case (NetSignalLevel.dBm113):
                    {
                        StatusDisc.NetSignal = ResourcesLib.Properties.Resources.Lang_SignalLevel0;
                        // The icons come from the running WPF application's resource dictionary by
                        // key, so this needs Application.Current and those keys to be defined in
                        // its resources.
                        StatusDisc.NetSignalImage = (DrawingImage)System.Windows.Application.Current.Resources["SignalLevel0_1DrawingImage"];
                        break;
                    }
                case (NetSignalLevel.dBm109):
                    {
                        StatusDisc.NetSignal = ResourcesLib.Properties.Resources.Lang_SignalLevel1;
                        StatusDisc.NetSignalImage = (DrawingImage)System.Windows.Application.Current.Resources["SignalLevel0_1DrawingImage"];
                        break;
                    }
                case (NetSignalLevel.dBm103):
                    {
                        StatusDisc.NetSignal = ResourcesLib.Properties.Resources.Lang_SignalLevel2;
                        StatusDisc.NetSignalImage = (DrawingImage)System.Windows.Application.Current.Resources["SignalLevel2_3DrawingImage"];
                        break;
                    }
                case (NetSignalLevel.dBm97):
                    {
                        StatusDisc.NetSignal = ResourcesLib.Properties.Resources.Lang_SignalLevel3;
                        StatusDisc.NetSignalImage = (DrawingImage)System.Windows.Application.Current.Resources["SignalLevel2_3DrawingImage"];
                        break;
                    }
                case (NetSignalLevel.dBm91):
                    {
                        StatusDisc.NetSignal = ResourcesLib.Properties.Resources.Lang_SignalLevel4;
                        StatusDisc.NetSignalImage = (DrawingImage)System.Windows.Application.Current.Resources["SignalLevel4_5DrawingImage"];
                        break;
                    }
                case (NetSignalLevel.dBm85):
                    {
                        StatusDisc.NetSignal = ResourcesLib.Properties.Resources.Lang_SignalLevel5;
                        StatusDisc.NetSignalImage = (DrawingImage)System.Windows.Application.Current.Resources["SignalLevel4_5DrawingImage"];
                        break;
                    }
                case (NetSignalLevel.dBm79):
                    {
                        StatusDisc.NetSignal = ResourcesLib.Properties.Resources.Lang_SignalLevel6;
                        StatusDisc.NetSignalImage = (DrawingImage)System.Windows.Application.Current.Resources["SignalLevel6_7DrawingImage"];
                        break;
                    }
                case (NetSignalLevel.dBm73):
                    {
                        StatusDisc.NetSignal = ResourcesLib.Properties.Resources.Lang_SignalLevel7;
                        StatusDisc.NetSignalImage = (DrawingImage)System.Windows.Application.Current.Resources["SignalLevel6_7DrawingImage"];
                        break;
                    }
                case (NetSignalLevel.dBm67):
                    {
                        StatusDisc.NetSignal = ResourcesLib.Properties.Resources.Lang_SignalLevel8;
                        StatusDisc.NetSignalImage = (DrawingImage)System.Windows.Application.Current.Resources["SignalLevel8_9DrawingImage"];
                        break;
                    }
                case (NetSignalLevel.dBm61):
                    {
                        StatusDisc.NetSignal = ResourcesLib.Properties.Resources.Lang_SignalLevel9;
                        StatusDisc.NetSignalImage = (DrawingImage)System.Windows.Application.Current.Resources["SignalLevel8_9DrawingImage"];
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        private void SimBalanceCheck(SimBalance numb, ref StatusDiscConteiner StatusDisc)
        {
            // Codes not listed leave SimBalance unchanged.
            switch (numb)
            {
                case (SimBalance.Disable):
                    {
                        StatusDisc.SimBalance = ResourcesLib.Properties.Resources.Lang_SimBalanceOff;
                        break;
                    }
                case (SimBalance.EnableOrOk):
                    {
                        StatusDisc.SimBalance = ResourcesLib.Properties.Resources.Lang_SimBalanceOnAndOk;
                        break;
                    }
                case (SimBalance.Fail):
                    {
                        StatusDisc.SimBalance = ResourcesLib.Properties.Resources.Lang_SimBalanceFail;
                        break;
                    }
                case (SimBalance.Empty):
                    {
                        StatusDisc.SimBalance = ResourcesLib.Properties.Resources.Lang_SimBalanceEmpty;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        private string RemoveSpace(string resp)
        {
            // \s+ matches any run of whitespace, including CR and LF, so "A\r\n  B " becomes "A
            // B".
            resp = System.Text.RegularExpressions.Regex.Replace(resp, @"\s+", " ").Trim();
            return resp;
        }

        private bool CheckIpDalnovo(string message)
        {
            bool nobreak = true;
            // Accepts exactly eight characters, each a digit or an uppercase A–F; lowercase hex
            // fails. Any such token qualifies, so an eight-digit decimal number such as 12345678
            // also counts.
            if (message.Length == 8)
            {
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9A-F]");
                nobreak = !regex.IsMatch(message);
            }
            else
            {
                nobreak = false;
            }
            return nobreak;
        }

        private bool ErrorCheck(string message)
        {
            bool nobreak = true;
            // True for any token that contains "ERR", except exactly "ERR_CCID", which goes to the
            // ICCID path instead.
            if (!message.Contains("ERR") || message == "ERR_CCID")
            {
                nobreak = false;
            }
            return nobreak;
        }

        private bool CheckStat(string message)
        {
            bool nobreak = true;
            // Case-sensitive; ParseStat relies on the underscore in "STAT_" being present.
            if (!message.Contains("STAT_"))
            {
                nobreak = false;
            }
            return nobreak;
        }

        private bool CheckIp(string message)
        {
            bool nobreak = true;
            // The token needs "IP" and must not contain "v6", so "IPv6" tokens go only to
            // CheckIpv6. Matching is case-sensitive.
            if (!message.Contains("IP") || message.Contains("v6"))
            {
                nobreak = false;
            }
            return nobreak;
        }

        private bool CheckIpv6(string message)
        {
            bool nobreak = true;
            if (!message.Contains("IPv6"))
            {
                nobreak = false;
            }
            return nobreak;
        }

        private bool CheckImei(string message)
        {
            bool nobreak = true;
            if (!message.Contains("IMEI"))
            {
                nobreak = false;
            }
            return nobreak;
        }

        private bool CheckIccid(string message)
        {
            bool nobreak = true;
            // A token qualifies if it contains "CCID", or is 18 to 20 characters long and made
            // only of digits and uppercase letters. The later checks set the result to true
            // whenever "CCID" appears, whatever the length test gave.
            if (!(message.Contains("CCID")))
            {
                if (!message.Contains("CCID"))
                {
                    if (message.Length >= 18 && message.Length <= 20)
                    {
                        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9A-Z]");
                        if (regex.IsMatch(message))
                        {
                            nobreak = false;
                        }
                    }
                    else
                    {
                        nobreak = false;
                    }
                }
                else
                {
                    nobreak = false;
                }
            }
            if (message.Contains("CCID"))
            {
                nobreak = true;
            }
            if (message == "ERR_CCID")
            {
                nobreak = true;
            }
            return nobreak;
        }

        private bool CheckPass(string message)
        {
            bool nobreak = true;
            if (!message.Contains("PASS"))
            {
                nobreak = false;
            }
            return nobreak;
        }

        private bool CheckExtendedModuleState(string message)
        {
            bool nobreak = true;
            // Case-sensitive match. ParseExtendedState expects at least seven characters after the
            // last underscore of this token.
            if (!message.Contains("MODULE_STATUS"))
            {
                nobreak = false;
            }
            return nobreak;
        }

        private bool CheckScsd(string message)
        {
            bool nobreak = true;
            // A token qualifies when it has a 'v' and CreateScsd returns an object for the text
            // after the last 'v'. ParseScsd parses the same text a second time.
            int index = message.LastIndexOf('v');
            if (index == -1)
            {
                nobreak = false;
            }
            else
            {
                var result = Scsd.CreateScsd(message.Substring(index + 1));
                if (result == null)
                {
                    nobreak = false;
                }
            }
            return nobreak;
        }
        #endregion

        private bool IsBitSet(int b, int pos)
        {
            // Bit 0 is the least significant bit: with 0xA6, IsBitSet(…, 1) is true and
            // IsBitSet(…, 0) is false.
            return (b & (1 << pos)) != 0;
        }

        private uint GetBitFrame(uint source, int position, int length)
        {
            // Shifts the wanted bits down and masks them with length ones; for length 3 the mask
            // is uint.MaxValue >> 29 = 7. C# uses only the low five bits of a uint shift count, so
            // length 0 shifts by 32 → 0 and returns the whole shifted value rather than 0.
            return (source >> position) & (uint.MaxValue >> (32 - length));
        }

        private string GetParamName(byte header)
        {
            // Looks the header up in the device model's parameter list, not in ParamsNames.
            // "Unknown" is returned when no parameter has that header.
            var parameter = MainClass.model.Parameters.FirstOrDefault(x => x.Header == header);
            string res = "Unknown";

            if (parameter != null)
            {
                // The title is chosen by the current culture's name, for example "en-US".
                parameter.Title.TryGetValue(System.Globalization.CultureInfo.CurrentCulture.Name, out res);
            }

            return res;
        }
    }
}
