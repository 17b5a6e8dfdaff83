/*
 * Backs the GSM II user-mode page by binding its text fields, flags and index pickers straight to
 * parameter values in the GSM2 model. Every getter reads through GetValue, which finds a value by
 * parameter header and MarkForUserMode. Text setters go through SetText: the text is validated
 * only while its send group is ticked, and it reaches the model only if its ValidCollection entry
 * is true. Otherwise the text is parked in _Texts, so the user's input stays on screen.
 * ValidCollection, shared with the base class, records each field's validity, and CheckValid reads
 * it filtered by group flags and visibility. The channel mode byte holds the mode in its low
 * nibble and the band in its high nibble, and the mode decides which server fields are visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GSM2Lib;
using JaltaRen.utils.validation;
using ModulLib;
using MVVMSupport;
using NSwag.Collections;
using ResourcesLib.Properties;

namespace CommunicationModule.ViewModel.UserMode
{
    /// <summary>
    /// Пользовательский режим GSM II: то же, что GSM4FrameVM (GPRS, новый пароль, канал связи) с частью NTP
    /// из NB01FrameVM. Значения живут в параметрах MainModulClass.model; поле хранит только текст, не
    /// прошедший проверку, или значение параметра, которого нет в модели. Группы отправки - флаги модели.
    /// </summary>
    public class GSM2FrameVM : ViewModelBaseWithValidate
    {
        /// <summary>
        /// The module whose model holds every parameter value and send flag this view model reads
        /// and writes. It is set once, in the constructor.
        /// </summary>
        private GSM2 MainModulClass { get; set; }

        /// <summary>
        /// Тексты полей, пока они не в модели (ключ - имя свойства).
        /// </summary>
        private readonly Dictionary<string, string> _Texts = new Dictionary<string, string>();
        /// <summary>
        /// Last enable state read from the model. It is returned unchanged while the model has no
        /// NTP parameter, and is false until a read succeeds.
        /// </summary>
        private bool _NtpEnabled;
        /// <summary>
        /// Last list position computed from the model's offset. It stays 0, the GMT-11 position,
        /// while the model has no NTP parameter.
        /// </summary>
        private int _NtpTimeZone;

        /// <summary>
        /// Поле видно, если его параметр есть в модели; режим канала скрывает поля сервера.
        /// </summary>
        public ObservableDictionary<string, Visibility> VisibleField { get; set; } = new ObservableDictionary<string, Visibility>()
        {
            { "GprsApn", Visibility.Collapsed },
            { "AuthTypeIndex", Visibility.Collapsed },
            { "GprsUser", Visibility.Collapsed },
            { "GprsPassword", Visibility.Collapsed },
            { "NewPassword", Visibility.Collapsed },
            { "IpOrDnsCommServer", Visibility.Collapsed },
            { "TcpPortCommServer", Visibility.Collapsed },
            { "PeriodTimeControlConnectionServer", Visibility.Collapsed },
            { "SelectedIndexChannel", Visibility.Collapsed },
            { "NtpRefresh", Visibility.Collapsed }
        };

        /// <summary>
        /// Часовые пояса по порядку от GMT-11 до GMT+12: позиция в списке = смещение + 11 (NtpTimeZone).
        /// </summary>
        public ObservableDictionary<string, int> TimeZone { get; set; } = new ObservableDictionary<string, int>()
        {
            { Resources.GMT_Minus_11, -11 }, { Resources.GMT_Minus_10, -10 }, { Resources.GMT_Minus_9, -9 },
            { Resources.GMT_Minus_8, -8 }, { Resources.GMT_Minus_7, -7 }, { Resources.GMT_Minus_6, -6 },
            { Resources.GMT_Minus_5, -5 }, { Resources.GMT_Minus_4, -4 }, { Resources.GMT_Minus_3, -3 },
            { Resources.GMT_Minus_2, -2 }, { Resources.GMT_Minus_1, -1 }, { Resources.GMT_Plus_0, 0 },
            { Resources.GMT_Plus_1, 1 }, { Resources.GMT_Plus_2, 2 }, { Resources.GMT_Plus_3, 3 },
            { Resources.GMT_Plus_4, 4 }, { Resources.GMT_Plus_5, 5 }, { Resources.GMT_Plus_6, 6 },
            { Resources.GMT_Plus_7, 7 }, { Resources.GMT_Plus_8, 8 }, { Resources.GMT_Plus_9, 9 },
            { Resources.GMT_Plus_10, 10 }, { Resources.GMT_Plus_11, 11 }, { Resources.GMT_Plus_12, 12 }
        };

        /// <summary>
        /// Позиция в списке режимов -> режим в младших 4 битах параметра 0x22 (старшие 4 - частоты).
        /// </summary>
        private readonly Dictionary<IndexChannel, ChannelValue> ChannelIndexAndValue = new Dictionary<IndexChannel, ChannelValue>
        {
            { IndexChannel.Client, ChannelValue.Client },
            { IndexChannel.ClientDalnovo, ChannelValue.ClientDalnovo },
            { IndexChannel.Server, ChannelValue.Server },
            { IndexChannel.SmsOnly, ChannelValue.SmsOnly }
        };

        private readonly IService _PasswordService = new ValidationServicePassword();
        private readonly IService _IpOrDnsService = new ValidationServiceIpOrDns();
        private readonly IService _AddressService = new ValidationAddres();
        private readonly IService _ApnService = new ValidationApnService();
        private readonly IService _WrongSymbolServiceApnUserPass = new ValidationServiceWrongSymbolApnUserPass();
        /// <summary>
        /// SetText compares the service by reference with this instance to choose its numeric path,
        /// so numeric fields must pass exactly this field.
        /// </summary>
        private readonly IService _intService = new GSM2Lib.Util.Validation.ValidationServiceIntField();

        public GSM2FrameVM(GSM2 obj)
        {
            MainModulClass = obj;
            // These nine names are the text fields. GetText and SetText index _Texts by them, so a
            // text property whose name is missing here would make _Texts[name] throw
            // KeyNotFoundException.
            foreach (string name in new[] { "GprsApn", "GprsUser", "GprsPassword", "NewPassword", "IpOrDnsCommServer", "TcpPortCommServer", "PeriodTimeControlConnectionServer", "NtpRefresh", "NtpServerAddres" })
            {
                // Each field starts valid with empty text, so before any input the getters show
                // the model value.
                ValidCollection.Add(name, true);
                _Texts.Add(name, string.Empty);
            }
            // Visibility is first set from which parameters exist. RefreshAll then lets the
            // channel mode hide the three server fields, so the order of these two calls decides
            // their final visibility.
            ChangeVisible();
            RefreshAll();
        }

        #region Methods

        private IGsmValue GetValue(ParamHeaders header, ntpMark mark = 0)
        {
            // Takes the first parameter with this header byte, then that parameter's first value
            // with the given MarkForUserMode, and returns null if either is absent. The default
            // mark 0 is the NTP enable value, so GetValue(ParamHeaders.Ntp) tests for that value.
            return MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)header)?.GsmValues.FirstOrDefault(x => x.MarkForUserMode == (int)mark);
        }

        private void ChangeVisible()
        {
            // A field is shown only if its parameter has a value with mark 0. The server fields
            // may be hidden again later by the channel mode.
            Action<string, ParamHeaders> show = (name, header) => VisibleField[name] = GetValue(header) != null ? Visibility.Visible : Visibility.Collapsed;
            show("GprsApn", ParamHeaders.Apn);
            show("GprsUser", ParamHeaders.GprsUser);
            show("GprsPassword", ParamHeaders.GprsPassword);
            show("AuthTypeIndex", ParamHeaders.GsmAuthType);
            show("NewPassword", ParamHeaders.NewPassword);
            show("IpOrDnsCommServer", ParamHeaders.IpOrDnsCommServ);
            show("TcpPortCommServer", ParamHeaders.TcpPortCommServ);
            show("PeriodTimeControlConnectionServer", ParamHeaders.TimeReconnectToServ);
            show("SelectedIndexChannel", ParamHeaders.GsmModuleModeWork);
            show("NtpRefresh", ParamHeaders.Ntp);
        }

        /// <summary>
        /// Ложь при первом неверном поле, которое уйдёт: поля сервера - пока видны, GPRS, новый пароль
        /// и NTP - пока отмечена их группа.
        /// </summary>
        public bool CheckValid()
        {
            foreach (var item in ValidCollection)
            {
                bool counts;
                switch (item.Key)
                {
                    // Server fields count only while they are visible, whatever
                    // ConnectionChannelSend says. Hidden ones were already marked valid by
                    // ApplyModeVisibility.
                    case "IpOrDnsCommServer":
                    case "TcpPortCommServer":
                    case "PeriodTimeControlConnectionServer":
                        counts = VisibleField[item.Key] != Visibility.Collapsed;
                        break;
                    case "GprsApn":
                    case "GprsUser":
                    case "GprsPassword":
                        counts = GprsSettingSend;
                        break;
                    case "NewPassword":
                        counts = NewPasswordSend;
                        break;
                    // Of the names added in the constructor, only NtpRefresh and NtpServerAddres
                    // reach this branch.
                    default:
                        counts = NtpSettingSend;
                        break;
                }
                if (counts && !item.Value)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Истина, если отмечена хоть одна группа.
        /// </summary>
        public bool CheckNotEmpty()
        {
            // ConnectionChannelSend counts here, although CheckValid never consults it.
            return ConnectionChannelSend || GprsSettingSend || NewPasswordSend || NtpSettingSend;
        }

        /// <summary>
        /// Перечитывает поля из модели через их сеттеры (с проверкой по текущим флагам групп).
        /// </summary>
        public void RefreshAll()
        {
            // Each step assigns through setters, so fields are validated under whatever group
            // flags are ticked at this moment.
            RefreshApn();
            RefreshNewPassword();
            RefreshNtp();
            RefreshChannel();
        }

        private void RefreshApn()
        {
            // Assigning through the setter runs SetText, which validates the model text against
            // the current GprsSettingSend and raises PropertyChanged. A missing parameter leaves
            // the field untouched.
            if (GetValue(ParamHeaders.Apn) != null) GprsApn = GetValue(ParamHeaders.Apn).Value.ToString();
            if (GetValue(ParamHeaders.GprsUser) != null) GprsUser = GetValue(ParamHeaders.GprsUser).Value.ToString();
            if (GetValue(ParamHeaders.GprsPassword) != null) GprsPassword = GetValue(ParamHeaders.GprsPassword).Value.ToString();
            // AuthTypeIndex reads the model directly, so a notification is enough.
            OnPropertyChanged("AuthTypeIndex");
        }

        private void RefreshNewPassword()
        {
            if (GetValue(ParamHeaders.NewPassword) != null) NewPassword = GetValue(ParamHeaders.NewPassword).Value.ToString();
        }

        private void RefreshNtp()
        {
            if (GetValue(ParamHeaders.Ntp) != null)
            {
                // Only refresh and server are text fields. Enable and time zone are computed in
                // their getters, so they are only re-announced.
                NtpRefresh = GetValue(ParamHeaders.Ntp, ntpMark.refresh).Value.ToString();
                NtpServerAddres = GetValue(ParamHeaders.Ntp, ntpMark.server).Value.ToString();
            }
            OnPropertyChanged("NtpEnabled");
            OnPropertyChanged("NtpTimeZone");
        }

        /// <summary>
        /// Видимость полей сервера по режиму из модели (сам режим не переписывается), затем поля сервера.
        /// </summary>
        private void RefreshChannel()
        {
            IGsmValue mode = GetValue(ParamHeaders.GsmModuleModeWork);
            if (mode != null)
            {
                // The mode is the low nibble: for a parameter value of 0x16, GetBitFrame gives 6
                // (Client), which shows the address, port and period fields.
                ApplyModeVisibility((ChannelValue)GetBitFrame(Convert.ToUInt32(mode.Value), 0, 4));
                // The mode byte is not rewritten here; both pickers are only re-announced so they
                // read it again.
                OnPropertyChanged("SelectedIndexChannel");
                OnPropertyChanged("SelectedIndexFrequ");
            }
            RefreshChannel2();
        }

        /// <summary>
        /// Адрес сервера нужен клиенту, порт и время переподключения - всем режимам, кроме SMS и CSD;
        /// со скрытого поля ошибка снимается.
        /// </summary>
        private void ApplyModeVisibility(ChannelValue channel)
        {
            // For example, Server (2) and ServerAcdCSD (4) show port and period but hide the
            // address, while SmsOnly (0) and CSDOnly (5) hide all three.
            bool client = channel == ChannelValue.Client || channel == ChannelValue.ClientDalnovo || channel == ChannelValue.ClientAndCSD || channel == ChannelValue.ClientDalnovoAndCSD;
            bool server = channel != ChannelValue.SmsOnly && channel != ChannelValue.CSDOnly;
            VisibleField["IpOrDnsCommServer"] = client ? Visibility.Visible : Visibility.Collapsed;
            VisibleField["TcpPortCommServer"] = server ? Visibility.Visible : Visibility.Collapsed;
            VisibleField["PeriodTimeControlConnectionServer"] = server ? Visibility.Visible : Visibility.Collapsed;
            foreach (string name in new[] { "IpOrDnsCommServer", "TcpPortCommServer", "PeriodTimeControlConnectionServer" })
            {
                if (VisibleField[name] == Visibility.Collapsed)
                {
                    // Marking a hidden field valid makes GetText show the model value again,
                    // instead of rejected text left in _Texts.
                    ValidCollection[name] = true;
                }
            }
        }

        private void RefreshChannel2()
        {
            // Re-assigning through the setters revalidates the server fields under the current
            // ConnectionChannelSend.
            if (GetValue(ParamHeaders.IpOrDnsCommServ) != null) IpOrDnsCommServer = GetValue(ParamHeaders.IpOrDnsCommServ).Value.ToString();
            if (GetValue(ParamHeaders.TcpPortCommServ) != null) TcpPortCommServer = GetValue(ParamHeaders.TcpPortCommServ).Value.ToString();
            if (GetValue(ParamHeaders.TimeReconnectToServ) != null) PeriodTimeControlConnectionServer = GetValue(ParamHeaders.TimeReconnectToServ).Value.ToString();
        }

        /// <summary>
        /// Пока группа не отмечена, ошибки поля снимаются; иначе текст проверяется.
        /// </summary>
        private void ValidateValue(bool needValidate, string validateValue, string nameValue, IService service, string[] warningMessages = null, int minValue = int.MinValue, int maxValue = int.MaxValue)
        {
            if (!needValidate)
            {
                // Errors are removed, and ErrorsChanged raised, only when the field has an entry,
                // so refreshing an unticked group raises nothing.
                if (ValidationErrors.ContainsKey(nameValue))
                {
                    ValidationErrors.Remove(nameValue);
                    RaiseErrorsChanged(nameValue);
                }
            }
            else
            {
                ValidationText(validateValue, nameValue, service, warningMessages, minValue, maxValue);
            }
        }

        /// <summary>
        /// Пока поле верно, показывается значение модели, иначе - введённый текст.
        /// </summary>
        private string GetText(string name, ParamHeaders header, ntpMark mark = 0)
        {
            IGsmValue value = GetValue(header, mark);
            // Example: after typed port text is rejected, its entry is false, so this returns the
            // typed text rather than the model port until the entry turns true.
            if (ValidCollection[name] && value != null)
            {
                _Texts[name] = value.Value.ToString();
            }
            return _Texts[name];
        }

        /// <summary>
        /// Проверенный текст уходит в модель, неверный (или без параметра) остаётся в поле.
        /// Числа проверяются по MinValue / MaxValue значения.
        /// </summary>
        private void SetText(string name, ParamHeaders header, string text, bool needValidate, IService service, ntpMark mark = 0, string[] warningMessages = null)
        {
            IGsmValue value = GetValue(header, mark);
            if (service == _intService)
            {
                // Numeric text longer than 25 characters is cut to its first 25 before checking.
                if (text.Length > 25)
                {
                    text = text.Substring(0, 25);
                }
                // The range comes from the model value's MinValue and MaxValue. Without a
                // parameter, the numeric text is not checked at all and only lands in _Texts.
                if (value != null)
                {
                    ValidateValue(needValidate, text, name, service, null, value.MinValue, value.MaxValue);
                }
            }
            else
            {
                ValidateValue(needValidate, text, name, service, warningMessages);
            }
            // The model receives the text only when the field is valid and its parameter exists;
            // otherwise _Texts keeps it for the getter.
            if (ValidCollection[name] && value != null)
            {
                value.Value = text;
            }
            else
            {
                _Texts[name] = text;
            }
            // Raised in both cases so the bound field re-reads through GetText.
            OnPropertyChanged(name);
        }

        #endregion

        #region Properties

        public bool NewPasswordSend
        {
            get { return MainModulClass.model.NewPasswordSend; }
            set
            {
                // The flag is stored before the refresh because the setters that
                // RefreshNewPassword calls validate against NewPasswordSend.
                MainModulClass.model.NewPasswordSend = value;
                RefreshNewPassword();
                if (!value)
                {
                    // An unticked group cannot block CheckValid, and forcing the entry valid also
                    // lets GetText return the model value.
                    ValidCollection["NewPassword"] = true;
                }
                OnPropertyChanged("NewPasswordSend");
            }
        }

        /// <summary>
        /// Группа GPRS; флаг хранится в модели как ApnSettingSend.
        /// </summary>
        public bool GprsSettingSend
        {
            get { return MainModulClass.model.ApnSettingSend; }
            set
            {
                // Same order as NewPasswordSend: the flag is stored first, the fields are
                // refreshed under it, and the three GPRS fields are forced valid if the flag was
                // cleared.
                MainModulClass.model.ApnSettingSend = value;
                RefreshApn();
                if (!value)
                {
                    ValidCollection["GprsApn"] = true;
                    ValidCollection["GprsUser"] = true;
                    ValidCollection["GprsPassword"] = true;
                }
                OnPropertyChanged("GprsSettingSend");
            }
        }

        /// <summary>
        /// Группа канала связи (режим 0x22 и поля сервера); флаг - ChannelSettingSend модели.
        /// </summary>
        public bool ConnectionChannelSend
        {
            get { return MainModulClass.model.ChannelSettingSend; }
            set
            {
                // RefreshChannel reapplies mode visibility before revalidating the server fields
                // under the new flag.
                MainModulClass.model.ChannelSettingSend = value;
                RefreshChannel();
                if (!value)
                {
                    ValidCollection["IpOrDnsCommServer"] = true;
                    ValidCollection["TcpPortCommServer"] = true;
                    ValidCollection["PeriodTimeControlConnectionServer"] = true;
                }
                OnPropertyChanged("ConnectionChannelSend");
            }
        }

        public bool NtpSettingSend
        {
            get { return MainModulClass.model.NtpSettingSend; }
            set
            {
                // Clearing the flag forces both NTP text fields valid; NtpEnabled and NtpTimeZone
                // have no validation.
                MainModulClass.model.NtpSettingSend = value;
                RefreshNtp();
                if (!value)
                {
                    ValidCollection["NtpRefresh"] = true;
                    ValidCollection["NtpServerAddres"] = true;
                }
                OnPropertyChanged("NtpSettingSend");
            }
        }

        /// <summary>
        /// Пустой APN - предупреждение, а не ошибка.
        /// </summary>
        public string GprsApn
        {
            get { return GetText("GprsApn", ParamHeaders.Apn); }
            set { SetText("GprsApn", ParamHeaders.Apn, value, GprsSettingSend, _ApnService, warningMessages: new[] { Resources.Lang_ValidateNotEmpty }); }
        }

        public string GprsUser
        {
            get { return GetText("GprsUser", ParamHeaders.GprsUser); }
            set { SetText("GprsUser", ParamHeaders.GprsUser, value, GprsSettingSend, _WrongSymbolServiceApnUserPass); }
        }

        public string GprsPassword
        {
            get { return GetText("GprsPassword", ParamHeaders.GprsPassword); }
            set { SetText("GprsPassword", ParamHeaders.GprsPassword, value, GprsSettingSend, _WrongSymbolServiceApnUserPass); }
        }

        /// <summary>
        /// Позиция типа авторизации (0x40: нет, PAP, CHAP); без параметра - 0.
        /// </summary>
        public int AuthTypeIndex
        {
            // Without the parameter, the getter gives 0 and the setter only notifies.
            get { return GetValue(ParamHeaders.GsmAuthType) != null ? Convert.ToInt32(GetValue(ParamHeaders.GsmAuthType).Value) : 0; }
            set
            {
                if (GetValue(ParamHeaders.GsmAuthType) != null)
                {
                    GetValue(ParamHeaders.GsmAuthType).Value = value;
                }
                OnPropertyChanged("AuthTypeIndex");
            }
        }

        public string NewPassword
        {
            get { return GetText("NewPassword", ParamHeaders.NewPassword); }
            set { SetText("NewPassword", ParamHeaders.NewPassword, value, NewPasswordSend, _PasswordService); }
        }

        public string IpOrDnsCommServer
        {
            get { return GetText("IpOrDnsCommServer", ParamHeaders.IpOrDnsCommServ); }
            set { SetText("IpOrDnsCommServer", ParamHeaders.IpOrDnsCommServ, value, ConnectionChannelSend, _IpOrDnsService); }
        }

        public string TcpPortCommServer
        {
            get { return GetText("TcpPortCommServer", ParamHeaders.TcpPortCommServ); }
            set { SetText("TcpPortCommServer", ParamHeaders.TcpPortCommServ, value, ConnectionChannelSend, _intService); }
        }

        public string PeriodTimeControlConnectionServer
        {
            get { return GetText("PeriodTimeControlConnectionServer", ParamHeaders.TimeReconnectToServ); }
            set { SetText("PeriodTimeControlConnectionServer", ParamHeaders.TimeReconnectToServ, value, ConnectionChannelSend, _intService); }
        }

        /// <summary>
        /// Позиция режима (0 - клиент, 1 - клиент Dalnovo, 2 - сервер, 3 - только SMS); режим не из списка
        /// читается как 0. Сеттер сохраняет биты частот и скрывает поля сервера, ненужные режиму.
        /// </summary>
        public uint SelectedIndexChannel
        {
            get
            {
                IGsmValue mode = GetValue(ParamHeaders.GsmModuleModeWork);
                if (mode == null)
                {
                    return 0;
                }
                uint value = GetBitFrame(Convert.ToUInt32(mode.Value), 0, 4);
                // An unmapped mode falls to FirstOrDefault's default pair, whose key is
                // IndexChannel 0. For example, a byte of 0x25 (CSDOnly) shows as position 0.
                return (uint)ChannelIndexAndValue.FirstOrDefault(x => (uint)x.Value == value).Key;
            }
            set
            {
                IGsmValue mode = GetValue(ParamHeaders.GsmModuleModeWork);
                if (mode == null)
                {
                    return;
                }
                // An index outside 0..3 is not a key of ChannelIndexAndValue, so the indexer
                // throws KeyNotFoundException.
                ChannelValue channel = ChannelIndexAndValue[(IndexChannel)value];
                // Example: mode 0x16 with index 2 chosen gives (0x16 & 0xF0) | 2 = 0x12, keeping
                // band nibble 1.
                mode.Value = (Convert.ToUInt32(mode.Value) & 0xF0) | (uint)channel;
                ApplyModeVisibility(channel);
                // After visibility changes, the server fields are re-read so their validation
                // matches what is now shown.
                RefreshChannel2();
                OnPropertyChanged("SelectedIndexChannel");
            }
        }

        /// <summary>
        /// Частоты (0 - авто, 1 - 900 МГц, 2 - 1800 МГц) - биты 4..7 параметра режима.
        /// </summary>
        public uint SelectedIndexFrequ
        {
            get
            {
                IGsmValue mode = GetValue(ParamHeaders.GsmModuleModeWork);
                // Example: mode 0x26 gives band 2.
                return mode == null ? 0 : GetBitFrame(Convert.ToUInt32(mode.Value), 4, 4);
            }
            set
            {
                IGsmValue mode = GetValue(ParamHeaders.GsmModuleModeWork);
                if (mode != null)
                {
                    // The mode nibble is kept and the index is masked to 4 bits: mode 0x06 with
                    // index 2 becomes 0x26, and index 17 would store 1.
                    mode.Value = (Convert.ToUInt32(mode.Value) & 0x0F) | ((value & 0x0F) << 4);
                }
                OnPropertyChanged("SelectedIndexFrequ");
            }
        }

        /// <summary>
        /// Синхронизация времени: 1 - включена, 255 - выключена.
        /// </summary>
        public bool NtpEnabled
        {
            get
            {
                if (GetValue(ParamHeaders.Ntp) != null)
                {
                    // Any stored value other than 1, not only 255, reads as off.
                    _NtpEnabled = Convert.ToByte(GetValue(ParamHeaders.Ntp, ntpMark.enable).Value) == 1;
                }
                return _NtpEnabled;
            }
            set
            {
                if (GetValue(ParamHeaders.Ntp) != null)
                {
                    GetValue(ParamHeaders.Ntp, ntpMark.enable).Value = value ? 1 : 255;
                }
                OnPropertyChanged("NtpEnabled");
            }
        }

        public string NtpRefresh
        {
            get { return GetText("NtpRefresh", ParamHeaders.Ntp, ntpMark.refresh); }
            // NtpRefresh takes the numeric path, so it is checked against the MinValue and
            // MaxValue of the refresh value.
            set { SetText("NtpRefresh", ParamHeaders.Ntp, value, NtpSettingSend, _intService, ntpMark.refresh); }
        }

        public string NtpServerAddres
        {
            get { return GetText("NtpServerAddres", ParamHeaders.Ntp, ntpMark.server); }
            set { SetText("NtpServerAddres", ParamHeaders.Ntp, value, NtpSettingSend, _AddressService, ntpMark.server); }
        }

        /// <summary>
        /// Позиция в TimeZone = смещение + 11.
        /// </summary>
        public int NtpTimeZone
        {
            get
            {
                if (GetValue(ParamHeaders.Ntp) != null)
                {
                    // Example: stored offset 3 gives position 14, the GMT+3 entry; offset -11
                    // gives 0.
                    _NtpTimeZone = Convert.ToInt32(GetValue(ParamHeaders.Ntp, ntpMark.timezone).Value) + 11;
                }
                return _NtpTimeZone;
            }
            set
            {
                if (GetValue(ParamHeaders.Ntp) != null)
                {
                    // The inverse: position 14 stores 3.
                    GetValue(ParamHeaders.Ntp, ntpMark.timezone).Value = value - 11;
                }
                OnPropertyChanged("NtpTimeZone");
            }
        }

        #endregion

        public static uint GetBitFrame(uint source, int position, int length)
        {
            // Shifts the field down and masks length bits: source 0x26, position 4, length 4 gives
            // 0x26 >> 4 = 2, and 2 & 0xF = 2. With length 0, the shift count 32 wraps to 0 in C#,
            // so the mask is all ones.
            return (source >> position) & (uint.MaxValue >> (32 - length));
        }

        /// <summary>
        /// Режим в младших 4 битах параметра 0x22.
        /// </summary>
        private enum ChannelValue
        {
            /// <summary>
            /// Only four of these eight values have list positions. The others can only be read
            /// from the model: the picker shows them as position 0, and ApplyModeVisibility still
            /// handles them.
            /// </summary>
            SmsOnly = 0,
            ClientDalnovo = 1,
            Server = 2,
            ClientDalnovoAndCSD = 3,
            ServerAcdCSD = 4,
            CSDOnly = 5,
            Client = 6,
            ClientAndCSD = 7
        }

        /// <summary>
        /// Позиции в списке режимов.
        /// </summary>
        private enum IndexChannel
        {
            /// <summary>
            /// SelectedIndexChannel returns these numbers as list positions, so their order must
            /// match the order of modes in the list.
            /// </summary>
            Client = 0,
            ClientDalnovo = 1,
            Server = 2,
            SmsOnly = 3
        }

        /// <summary>
        /// MarkForUserMode значений параметра NTP.
        /// </summary>
        private enum ntpMark
        {
            enable = 0,
            refresh = 1,
            timezone = 2,
            server = 3
        }
    }
}
