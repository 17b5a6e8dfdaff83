/*
 * Presents the user-mode settings of an NB01 model, namely GPRS access, new password, server
 * channel, NTP and work mode, as bindable properties that read and write
 * MainModulClass.model.Parameters. Four send flags stored on the model decide which groups
 * CheckValid enforces, and a text field whose ValidCollection entry is false keeps its text
 * locally instead of in the model. The work mode is one byte in the NbIotModuleModeWork parameter:
 * UpdateFromModel decodes it into SelectedModeIndex and the check boxes, and each check-box change
 * repacks it through UpdateInModel. Getters and setters index ValidCollection, so it is filled
 * first.
 */
using ModulLib;
using MVVMSupport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GSM4Lib.Util;
using JaltaRen.utils.validation;
using NSwag.Collections;
using ResourcesLib.Properties;

namespace CommunicationModule.ViewModel.UserMode
{
    /// <summary>
    /// The base class provides ValidCollection, ValidationErrors, ValidationText,
    /// RaiseErrorsChanged and OnPropertyChanged, which every setter here relies on to report
    /// validity and refresh bindings.
    /// </summary>
    public class NB01FrameVM : MVVMSupport.ViewModelBaseWithValidate
    {
        // common part
        private bool _NewPasswordSend;
        private bool _GprsSettingSend;
        private bool _ConnectionChannelSend;
        private bool _NtpSettingSend;

        /// <summary>
        /// Fallback text for the nine text properties. A getter returns one of these only when the
        /// field's ValidCollection entry is false or its parameter is not in the model; otherwise
        /// the getter first overwrites it with the model's value.
        /// </summary>
        private string _GprsApn;
        private string _GprsUser;
        private string _GprsPassword;
        private string _NewPassword;
        private string _IpOrDnsCommServer;
        private string _TcpPortCommServer;
        private string _PeriodTimeControlConnectionServer;
        private string _NtpRefresh;
        private string _NtpServerAddress;

        /// <summary>
        /// Cached results of the last NTP read. They are returned unchanged when the model has no
        /// Ntp parameter.
        /// </summary>
        private bool _NtpEnabled;
        private int _NtpTimeZone;

        // client and server part
        private int _SelectedModeIndex;

        //ver3
        private bool _CheckedClientDalnovo;
        private bool _CheckedClientMQTT;
        private bool _CheckedClientMQTTVPO;
        private bool _CheckedServer;
        private bool _CheckedUDP;
        private bool _CheckedClientHTTPVPO;
        private bool _CheckedClientClear;
        private bool _CheckedNIDD;
        /// <summary>
        /// Set only by ChangeVisibleByV3, which shows or collapses the client, NIDD and other
        /// panels together.
        /// </summary>
        private Visibility _ClientVisibility;
        private Visibility _NiddModeVisibility;
        private Visibility _OtherVisibility;
        /// <summary>
        /// Enable flags for the optional protocol check boxes. SelectedModeIndex sets all four true
        /// in every mode except Nidd, which sets them false.
        /// </summary>
        private bool _EnableUdp;
        private bool _EnableClientMQTT;
        private bool _EnableClientMQTTVPO;
        private bool _EnableClientHTTPVPO;

        /// <summary>
        /// The model whose Parameters list every property reads and writes. A parameter is found by
        /// its Header byte, and one of its GsmValues is picked by MarkForUserMode.
        /// </summary>
        private NB01Lib.NB01 MainModulClass { get; set; }

        enum ChannelValue
        {
            SmsOnly = 0,
            ClientDalnovo = 1,
            Server = 2,
            ClientDalnovoAndCSD = 3,
            ServerAcdCSD = 4,
            CSDOnly = 5,
            Client = 6,
            ClientAndCSD = 7
        }

        enum IndexChannel
        {
            SmsOnly = 3,
            ClientDalnovo = 1,
            Server = 2,
            Client = 0
        }

        /// <summary>
        /// Values of SelectedModeIndex. UpdateFromModel picks one from the mode byte, and the
        /// SelectedModeIndex switch casts the integer back to this type.
        /// </summary>
        enum ModeIndex
        {
            Nothing=0,
            Client=1,
            ClientDalnovo=2,
            Server=3,
            Nidd=4
        }

        Dictionary<IndexChannel, ChannelValue> ChannelIndexAndValue = new Dictionary<IndexChannel, ChannelValue>()
        {
           {IndexChannel.Client, ChannelValue.Client},
           {IndexChannel.ClientDalnovo, ChannelValue.ClientDalnovo},
           {IndexChannel.Server, ChannelValue.Server},
           {IndexChannel.SmsOnly, ChannelValue.SmsOnly}
        };

        /// <summary>
        /// MarkForUserMode keys of the four values held by the Ntp parameter, used by RefreshNtp
        /// and the NTP properties.
        /// </summary>
        enum ntpMark
        {
            enable = 0,
            refresh = 1,
            timezone = 2,
            server = 3
        }
        /// <summary>
        /// Runs from -11 to +12 in order, 24 entries. NtpTimeZone adds 11 to the stored offset, so
        /// offset -11 maps to position 0 and +12 to position 23, the same order as these entries.
        /// </summary>
        private ObservableDictionary<string, int> TimeZone { get; set; } = new ObservableDictionary<string, int>()
        {
             {Resources.GMT_Minus_11, -11},
             {Resources.GMT_Minus_10, -10},
             {Resources.GMT_Minus_9, -9},
             {Resources.GMT_Minus_8, -8},
             {Resources.GMT_Minus_7, -7},
             {Resources.GMT_Minus_6, -6},
             {Resources.GMT_Minus_5, -5},
             {Resources.GMT_Minus_4, -4},
             {Resources.GMT_Minus_3, -3},
             {Resources.GMT_Minus_2, -2},
             {Resources.GMT_Minus_1, -1},
             {Resources.GMT_Plus_0, 0},
             {Resources.GMT_Plus_1, 1},
             {Resources.GMT_Plus_2, 2},
             {Resources.GMT_Plus_3, 3},
             {Resources.GMT_Plus_4, 4},
             {Resources.GMT_Plus_5, 5},
             {Resources.GMT_Plus_6, 6},
             {Resources.GMT_Plus_7, 7},
             {Resources.GMT_Plus_8, 8},
             {Resources.GMT_Plus_9, 9},
             {Resources.GMT_Plus_10, 10},
             {Resources.GMT_Plus_11, 11},
             {Resources.GMT_Plus_12, 12} };

        /// <summary>
        /// One validator per field kind. GprsApn uses _ApnService, GprsUser and GprsPassword use
        /// _WrongSymbolServiceApnUserPass, NewPassword uses _PasswordService, IpOrDnsCommServer
        /// uses _IpOrDnsService, NtpServerAddres uses _AddressService, and the numeric fields use
        /// _intService with model bounds.
        /// </summary>
        private readonly IService _EmptyService = new ValidationServiceEmpty();
        private readonly IService _PasswordService = new ValidationServicePassword();
        private readonly IService _IpOrDnsService = new ValidationServiceIpOrDns();
        private readonly IService _AddressService = new ValidationAddres();
        private readonly IService _ApnService = new ValidationApnService();
        private readonly IService _WrongSymbolService = new ValidationServiceWrongSymbol();
        private readonly IService _WrongSymbolServiceApnUserPass = new ValidationServiceWrongSymbolApnUserPass();
        private readonly IService _intService = new ValidationServiceIntField();

        /// <summary>
        /// Default maximum lengths. Each length getter replaces its value with the model's MaxValue
        /// when the matching parameter exists, so these numbers apply only without that parameter.
        /// </summary>
        private int _IpLenght = 50;
        private int _ApnLenght = 40;
        private int _ApnUserLenght = 15;
        private int _ApnPassLenght = 15;
        private int _NtpServLenght = 50;
        private int _NewPassLenght = 8;

        /// <summary>
        /// Keyed by property name, all collapsed at first. ChangeVisible sets each key from the
        /// headers present in the model, SelectedModeIndex then overrides the three channel keys,
        /// and CheckValid reads those three keys to skip hidden fields.
        /// </summary>
        public ObservableDictionary<string, Visibility> VisibleField { get; set; } = new ObservableDictionary<string, Visibility>()
        {
            {"GprsApn",Visibility.Collapsed },
            {"AuthTypeIndex",Visibility.Collapsed },
            {"GprsUser",Visibility.Collapsed },
            {"GprsPassword",Visibility.Collapsed },
            {"NewPassword",Visibility.Collapsed },
            {"IpOrDnsCommServer",Visibility.Collapsed },
            {"TcpPortCommServer",Visibility.Collapsed },
            {"PeriodTimeControlConnectionServer",Visibility.Collapsed },
            {"NtpRefresh",Visibility.Collapsed }
        };

        /// <summary>
        /// Initial opacity for the UDP control. ConnectionChannelSend and EnableUdp switch it
        /// between 1.0 and 0.5, and the latest setter call wins.
        /// </summary>
        private double _UpdOpacity = 0.5;
        /// <summary>
        /// Last value passed to ChangeVisibleByV3. It starts at 2, so the panels count as shown
        /// until a call passes 1.
        /// </summary>
        private int V3 = 2;

        /// <summary>
        /// Requires obj.model to be set, because every step below reads its Parameters.
        /// </summary>
        public NB01FrameVM(NB01Lib.NB01 obj)
        {
            MainModulClass = obj;
            // This must run before RefreshAll: the property setters called during refresh read
            // ValidCollection entries that are created here.
            FillValidCollection();
            // Runs before RefreshAll so that, when the mode byte is present, the SelectedModeIndex
            // call made by UpdateFromModel can override the channel visibility set here.
            ChangeVisible();
            RefreshAll();
            // Sets the model flag, makes the UDP control fully opaque and runs RefreshChannel once
            // more.
            ConnectionChannelSend = true;
        }

        /// <summary>
        /// Shows each field whose parameter header is in the model and collapses the rest, one key
        /// per header. For example, a model with only Apn and Ntp shows GprsApn and NtpRefresh and
        /// collapses the other seven keys.
        /// </summary>
        private void ChangeVisible()
        {
            // The header list is built once here and reused for all nine checks.
            List<ParamHeaders> parList = GetContainsHeaders();
            if (parList.Contains(ParamHeaders.Apn))
            {
                VisibleField["GprsApn"] = Visibility.Visible;
            }
            else
            {
                VisibleField["GprsApn"] = Visibility.Collapsed;
            }
            if (parList.Contains(ParamHeaders.GprsUser))
            {
                VisibleField["GprsUser"] = Visibility.Visible;
            }
            else
            {
                VisibleField["GprsUser"] = Visibility.Collapsed;
            }
            if (parList.Contains(ParamHeaders.GprsPassword))
            {
                VisibleField["GprsPassword"] = Visibility.Visible;
            }
            else
            {
                VisibleField["GprsPassword"] = Visibility.Collapsed;
            }
            if (parList.Contains(ParamHeaders.NewPassword))
            {
                VisibleField["NewPassword"] = Visibility.Visible;
            }
            else
            {
                VisibleField["NewPassword"] = Visibility.Collapsed;
            }
            if (parList.Contains(ParamHeaders.IpOrDnsCommServ))
            {
                VisibleField["IpOrDnsCommServer"] = Visibility.Visible;
            }
            else
            {
                VisibleField["IpOrDnsCommServer"] = Visibility.Collapsed;
            }
            if (parList.Contains(ParamHeaders.TcpPortCommServ))
            {
                VisibleField["TcpPortCommServer"] = Visibility.Visible;
            }
            else
            {
                VisibleField["TcpPortCommServer"] = Visibility.Collapsed;
            }
            if (parList.Contains(ParamHeaders.TimeReconnectToServ))
            {
                VisibleField["PeriodTimeControlConnectionServer"] = Visibility.Visible;
            }
            else
            {
                VisibleField["PeriodTimeControlConnectionServer"] = Visibility.Collapsed;
            }
            if (parList.Contains(ParamHeaders.Ntp))
            {
                VisibleField["NtpRefresh"] = Visibility.Visible;
            }
            else
            {
                VisibleField["NtpRefresh"] = Visibility.Collapsed;
            }
            if (parList.Contains(ParamHeaders.GsmAuthType))
            {
                VisibleField["AuthTypeIndex"] = Visibility.Visible;
            }
            else
            {
                VisibleField["AuthTypeIndex"] = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Returns true only if every ValidCollection entry that counts is true. Channel entries
        /// count while their field is not collapsed. GPRS, password and NTP entries count only
        /// while their send flag is on. For example, with GprsSettingSend off, a false GprsApn
        /// entry is ignored; with it on, the result is false.
        /// </summary>
        public bool CheckValid()
        {
            bool toret = true;
            foreach (var value in ValidCollection)
            {
                switch (value.Key)
                {
                    // These three keys follow VisibleField instead of ConnectionChannelSend, so a
                    // field hidden by Server or Nidd mode never blocks the result.
                    case "IpOrDnsCommServer":
                        if (VisibleField["IpOrDnsCommServer"] != Visibility.Collapsed && !value.Value)
                            toret = false;
                        break;
                    case "TcpPortCommServer":
                        if (VisibleField["TcpPortCommServer"] != Visibility.Collapsed && !value.Value)
                            toret = false;
                        break;
                    case "PeriodTimeControlConnectionServer":
                        if (VisibleField["PeriodTimeControlConnectionServer"] != Visibility.Collapsed && !value.Value)
                            toret = false;
                        break;
                    case "GprsApn":
                        if (GprsSettingSend && !value.Value)
                        {
                            toret = false;
                        }
                        break;
                    case "GprsUser":
                        if (GprsSettingSend && !value.Value)
                        {
                            toret = false;
                        }
                        break;
                    case "GprsPassword":
                        if (GprsSettingSend && !value.Value)
                        {
                            toret = false;
                        }
                        break;
                    case "NewPassword":
                        if (NewPasswordSend && !value.Value)
                        {
                            toret = false;
                        }
                        break;
                    case "NtpRefresh":
                        if (NtpSettingSend && !value.Value)
                        {
                            toret = false;
                        }
                        break;
                    // The key is spelled as it is in FillValidCollection and the NtpServerAddres
                    // property. All three places must use the same string.
                    case "NtpServerAddres":
                        if (NtpSettingSend && !value.Value)
                        {
                            toret = false;
                        }
                        break;
                    // Keys with no case of their own are required no matter which send flags are
                    // set.
                    default:
                        if (!value.Value)
                            toret = false;
                        break;
                }
                // Stops at the first failure. Once toret is false, later entries cannot change the
                // result.
                if (!toret)
                {
                    break;
                }
            }
            return toret;
        }

        /// <summary>
        /// True when at least one of ConnectionChannelSend, GprsSettingSend and NewPasswordSend is
        /// on. NtpSettingSend is not part of this test.
        /// </summary>
        public bool CheckNotEmpty()
        {
            bool emptyValue = false;
            if (ConnectionChannelSend || GprsSettingSend || NewPasswordSend)
            {
                emptyValue = true;
            }
            return emptyValue;
        }

        /// <summary>
        /// Casts each parameter's Header byte to ParamHeaders, keeping model order and any
        /// duplicates. An empty Parameters list gives an empty list, so the refresh methods then
        /// change nothing.
        /// </summary>
        private List<ParamHeaders> GetContainsHeaders()
        {
            List<ParamHeaders> ParametrsHeader = new List<ParamHeaders>();

            foreach (var par in MainModulClass.model.Parameters)
            {
                ParametrsHeader.Add((ParamHeaders)par.Header);
            }

            return ParametrsHeader;
        }

        /// <summary>
        /// Reloads the GPRS fields and the auth type from the model. Each assignment goes through a
        /// property setter, which runs validation, writes the value back into the model when valid,
        /// and raises PropertyChanged.
        /// </summary>
        private void RefreshApn()
        {
            foreach (ParamHeaders ParametrsHeader in GetContainsHeaders())
            {
                switch (ParametrsHeader)
                {
                    case ParamHeaders.Apn:
                        // The case runs only when the Apn header is present, so the outer
                        // FirstOrDefault finds a parameter. The inner lookup also needs a value
                        // with the gprsApn mark.
                        GprsApn =
                                MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Apn).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)UdpSettingMark.gprsApn).Value.ToString();
                        break;
                    case ParamHeaders.GprsUser:
                        GprsUser =
                                MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GprsUser).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)UdpSettingMark.gprsApn).Value.ToString();
                        break;
                    case ParamHeaders.GprsPassword:
                        GprsPassword =
                                MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GprsPassword).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)UdpSettingMark.gprsApn).Value.ToString();
                        break;
                    case ParamHeaders.GsmAuthType:
                        // Convert.ToInt32 turns the stored value into the index that the
                        // AuthTypeIndex setter writes back unchanged.
                        AuthTypeIndex =
                                Convert.ToInt32(MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GsmAuthType).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)UdpSettingMark.gprsApn).Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Reloads the server address, port and reconnect period, then decodes the mode byte. The
        /// body does not use par, so it runs once for each parameter in the model, and not at all
        /// when the model has none.
        /// </summary>
        private void RefreshChannel()
        {
            foreach (var par in GetContainsHeaders())
            {
                if (GetContainsHeaders().Any(x => x == ParamHeaders.IpOrDnsCommServ))
                {
                    IpOrDnsCommServer =
                               MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.IpOrDnsCommServ).GsmValues
                                .FirstOrDefault(x => x.MarkForUserMode == (int)ServerSettingMark.address).Value.ToString();
                }
                if (GetContainsHeaders().Any(x => x == ParamHeaders.TcpPortCommServ))
                {
                    TcpPortCommServer =
                               MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TcpPortCommServ).GsmValues
                                .FirstOrDefault(x => x.MarkForUserMode == (int)ServerSettingMark.address).Value.ToString();
                }
                if (GetContainsHeaders().Any(x => x == ParamHeaders.TimeReconnectToServ))
                {
                    PeriodTimeControlConnectionServer =
                               MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TimeReconnectToServ).GsmValues
                                .FirstOrDefault(x => x.MarkForUserMode == (int)ServerSettingMark.address).Value.ToString();
                }
                // UpdateFromModel sets SelectedModeIndex, whose setter calls RefreshChannel2.
                // Calling RefreshChannel there would re-enter UpdateFromModel and this same setter
                // again.
                if (GetContainsHeaders().Any(x => x == ParamHeaders.NbIotModuleModeWork))
                {
                    UpdateFromModel();
                }
            }
        }

        /// <summary>
        /// Reloads only the three channel text fields and never touches the mode byte. This is why
        /// the SelectedModeIndex setter can call it without recursion.
        /// </summary>
        private void RefreshChannel2()
        {
            foreach (var par in GetContainsHeaders())
            {
                switch (par)
                {
                    case ParamHeaders.IpOrDnsCommServ:
                        IpOrDnsCommServer =
                               MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.IpOrDnsCommServ).GsmValues
                                .FirstOrDefault(x => x.MarkForUserMode == (int)ServerSettingMark.address).Value.ToString();
                        break;
                    case ParamHeaders.TcpPortCommServ:
                        TcpPortCommServer =
                               MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TcpPortCommServ).GsmValues
                                .FirstOrDefault(x => x.MarkForUserMode == (int)ServerSettingMark.address).Value.ToString();
                        break;
                    case ParamHeaders.TimeReconnectToServ:
                        PeriodTimeControlConnectionServer =
                               MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TimeReconnectToServ).GsmValues
                                .FirstOrDefault(x => x.MarkForUserMode == (int)ServerSettingMark.address).Value.ToString();
                        break;
                }
            }
        }

        /// <summary>
        /// Reloads all four NTP values from the Ntp parameter through their setters. NtpEnabled and
        /// NtpTimeZone write back what they read, so the model ends up holding the same values.
        /// </summary>
        private void RefreshNtp()
        {
            foreach (ParamHeaders ParametrsHeader in GetContainsHeaders())
            {
                if (ParametrsHeader == ParamHeaders.Ntp)
                {
                    NtpRefresh =
                                MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Ntp).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ntpMark.refresh).Value.ToString();

                    NtpServerAddres =
                                MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Ntp).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ntpMark.server).Value.ToString();

                    // The enable value is read as a byte and compared with EnableNtpMark.enable.
                    // Any other byte turns NTP off.
                    if (Convert.ToByte(
                            MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Ntp).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ntpMark.enable).Value
                            ) == (byte)(int)EnableNtpMark.enable)
                    {
                        NtpEnabled = true;
                    }
                    else
                    {
                        NtpEnabled = false;
                    }

                    // The stored offset becomes a zero-based position. For example, a stored 3
                    // gives 14, and the NtpTimeZone setter then writes 14 - 11 = 3 back.
                    NtpTimeZone = Convert.ToInt32(
                                 MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Ntp).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ntpMark.timezone).Value
                            ) + 11;
                }
            }
        }

        /// <summary>
        /// Reloads the new password through its setter. If the NewPassword header is absent,
        /// nothing changes.
        /// </summary>
        private void RefreshNewPassword()
        {
            foreach (ParamHeaders ParametrsHeader in GetContainsHeaders())
            {
                if (ParametrsHeader == ParamHeaders.NewPassword)
                {
                    NewPassword =
                            MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.NewPassword).GsmValues
                             .FirstOrDefault(x => x.MarkForUserMode == (int)UserPasswordValue.password).Value.ToString();
                }
            }
        }

        /// <summary>
        /// RefreshChannel runs last, so its mode decode, with the SelectedModeIndex and check-box
        /// updates it triggers, happens after the other groups are loaded.
        /// </summary>
        public void RefreshAll()
        {
            RefreshApn();
            RefreshNewPassword();
            RefreshNtp();
            RefreshChannel();
        }

        /// <summary>
        /// Clears the collection and adds one entry per text field, each starting true. The keys
        /// must match the strings used by the property setters, the getters and CheckValid.
        /// </summary>
        private void FillValidCollection()
        {
            ValidCollection.Clear();
            ValidCollection.Add("GprsApn", true);
            ValidCollection.Add("GprsUser", true);
            ValidCollection.Add("GprsPassword", true);
            ValidCollection.Add("NewPassword", true);
            ValidCollection.Add("IpOrDnsCommServer", true);
            ValidCollection.Add("TcpPortCommServer", true);
            ValidCollection.Add("PeriodTimeControlConnectionServer", true);
            ValidCollection.Add("NtpRefresh", true);
            ValidCollection.Add("NtpServerAddres", true);
        }

        /// <summary>
        /// When needValidate is false, drops any error stored under nameValue and raises
        /// ErrorsChanged for it. If no error is stored, it does nothing. When needValidate is true,
        /// the value is passed to the base ValidationText with the service, messages and numeric
        /// bounds. The defaults int.MinValue and int.MaxValue leave the range open.
        /// </summary>
        private protected void ValidateValue(bool needValidate, string validateValue, string nameValue
                                   , IService service, string[] warningMessages = null, int minValue = int.MinValue, int maxValue = int.MaxValue)
        {
            if (!needValidate)
            {
                if (ValidationErrors.ContainsKey(nameValue))
                {
                    ValidationErrors.Remove(nameValue);
                    RaiseErrorsChanged(nameValue);
                    return;
                }
            }
            else
            {
                // The setters read ValidCollection right after this call to choose between the
                // model and the backing field.
                ValidationText(validateValue, nameValue, service, warningMessages, minValue, maxValue);
            }
        }

        //Length values

        public int IpLenght
        {
            // Each length getter re-reads MaxValue from the model on every access. For example, if
            // the address value's MaxValue is 64, 64 replaces the default 50 and is kept in
            // _IpLenght.
            get
            {
                if (CheckContainsParamInModel(ParamHeaders.IpOrDnsCommServ))
                    _IpLenght = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.IpOrDnsCommServ).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ServerSettingMark.address).MaxValue;
                return _IpLenght;
            }
            // The assigned value is discarded. The setter only raises PropertyChanged, so bindings
            // call the getter again and get the model's current maximum.
            set
            {
                OnPropertyChanged("IpLenght");
            }
        }

        public int ApnLenght
        {
            get
            {
                if (CheckContainsParamInModel(ParamHeaders.Apn))
                    _ApnLenght = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Apn).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)UdpSettingMark.gprsApn).MaxValue;
                return _ApnLenght;
            }
            set
            {
                OnPropertyChanged("ApnLenght");
            }
        }

        public int ApnUserLenght
        {
            get
            {
                if (CheckContainsParamInModel(ParamHeaders.GprsUser))
                    _ApnUserLenght = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GprsUser).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)UdpSettingMark.gprsApn).MaxValue;
                return _ApnUserLenght;
            }
            set
            {
                OnPropertyChanged("ApnUserLenght");
            }
        }

        public int ApnPassLenght
        {
            get
            {
                if (CheckContainsParamInModel(ParamHeaders.GprsPassword))
                    _ApnPassLenght = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GprsPassword).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)UdpSettingMark.gprsApn).MaxValue;
                return _ApnPassLenght;
            }
            set
            {
                OnPropertyChanged("ApnPassLenght");
            }
        }

        public int NtpServLenght
        {
            get
            {
                if (CheckContainsParamInModel(ParamHeaders.Ntp))
                    _NtpServLenght = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Ntp).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ntpMark.server).MaxValue;
                return _NtpServLenght;
            }
            set
            {
                OnPropertyChanged("NtpServLenght");
            }
        }

        public int NewPassLenght
        {
            get
            {
                if (CheckContainsParamInModel(ParamHeaders.NewPassword))
                    _NewPassLenght = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.NewPassword).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)UserPasswordValue.password).MaxValue;
                return _NewPassLenght;
            }
            set
            {
                OnPropertyChanged("NewPassLenght");
            }
        }

        /// <summary>
        /// True when any parameter has the given header. The property getters and setters test this
        /// before each model lookup, so a missing parameter falls back to the backing field.
        /// </summary>
        private bool CheckContainsParamInModel(ParamHeaders header)
        {
            Parametr p = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)header);
            if (p != null)
                return true;
            else
                return false;
        }

        // common part

        public bool NewPasswordSend
        {
            // The send flags live on the model rather than in this class, so they persist wherever
            // MainModulClass.model is shared.
            get
            {
                return MainModulClass.model.NewPasswordSend;
            }
            // Both branches reload the password. Turning the flag off also marks the field valid,
            // so a rejected password no longer blocks CheckValid, and the getter reads the model
            // again.
            set
            {
                MainModulClass.model.NewPasswordSend = value;
                if (value)
                    RefreshNewPassword();
                else
                {
                    RefreshNewPassword();
                    ValidCollection["NewPassword"] = true;
                }
                OnPropertyChanged("NewPasswordSend");
            }
        }

        /// <summary>
        /// Stored on the model as ApnSettingSend. Turning it off resets all three GPRS validity
        /// entries after reloading, so the model values show again in place of any rejected text.
        /// </summary>
        public bool GprsSettingSend
        {
            get
            {
                return MainModulClass.model.ApnSettingSend;
            }
            set
            {
                MainModulClass.model.ApnSettingSend = value;
                if (value)
                    RefreshApn();
                else
                {
                    RefreshApn();
                    ValidCollection["GprsApn"] = true;
                    ValidCollection["GprsUser"] = true;
                    ValidCollection["GprsPassword"] = true;
                }
                OnPropertyChanged("GprsSettingSend");
            }
        }

        /// <summary>
        /// Besides storing the flag and reloading the channel fields, this sets UdpOpacity to 1.0
        /// when on and 0.5 when off. Turning it off marks the three channel fields valid.
        /// </summary>
        public bool ConnectionChannelSend
        {
            get
            {
                return MainModulClass.model.ChannelSettingSend;
            }
            set
            {
                MainModulClass.model.ChannelSettingSend = value;
                if (value)
                {
                    UdpOpacity = 1.0;
                    RefreshChannel();
                }
                else
                {
                    UdpOpacity = 0.5;
                    RefreshChannel();
                    ValidCollection["TcpPortCommServer"] = true;
                    ValidCollection["IpOrDnsCommServer"] = true;
                    ValidCollection["PeriodTimeControlConnectionServer"] = true;
                }
                OnPropertyChanged("ConnectionChannelSend");
            }
        }

        /// <summary>
        /// Turning the flag off reloads NTP and marks the refresh period and server address valid,
        /// so CheckValid stops reporting them.
        /// </summary>
        public bool NtpSettingSend
        {
            get
            {
                return MainModulClass.model.NtpSettingSend;
            }
            set
            {
                MainModulClass.model.NtpSettingSend = value;
                if (value)
                    RefreshNtp();
                else
                {
                    RefreshNtp();
                    ValidCollection["NtpRefresh"] = true;
                    ValidCollection["NtpServerAddres"] = true;
                }
                OnPropertyChanged("NtpSettingSend");
            }
        }

        /// <summary>
        /// The getter returns the model value while the field is valid. After a rejected entry it
        /// returns the user's text held in _GprsApn, so that text stays on screen until it is fixed
        /// or the send flag is cleared.
        /// </summary>
        public string GprsApn
        {
            get
            {
                if (ValidCollection["GprsApn"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.Apn))
                    {
                        _GprsApn = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Apn).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)UdpSettingMark.gprsApn).Value.ToString();
                    }
                }
                return _GprsApn;
            }
            set
            {
                // Validation runs only while GPRS sending is on. With the flag off, any earlier
                // error is removed and the value is treated as valid.
                ValidateValue(GprsSettingSend, value, "GprsApn", _ApnService, new string[] { Resources.Lang_ValidateNotEmpty });
                // A valid value is written straight into the model and _GprsApn is left as is; the
                // getter reads the model anyway. Without an Apn parameter, the text is kept only
                // locally.
                if (ValidCollection["GprsApn"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.Apn))
                    {
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Apn).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)UdpSettingMark.gprsApn).Value
                                  = value.ToString();
                    }
                    else
                    {
                        _GprsApn = value;
                    }
                }
                else
                {
                    _GprsApn = value;
                }
                OnPropertyChanged("GprsApn");
            }
        }

        /// <summary>
        /// Not validated and not tracked in ValidCollection. Without a GsmAuthType parameter, the
        /// getter returns 0 and the setter only raises PropertyChanged.
        /// </summary>
        public int AuthTypeIndex
        {
            get
            {
                if (CheckContainsParamInModel(ParamHeaders.GsmAuthType))
                {
                    return Convert.ToInt32(MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GsmAuthType).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)UdpSettingMark.gprsApn).Value);
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (CheckContainsParamInModel(ParamHeaders.GsmAuthType))
                {
                    MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GsmAuthType).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)UdpSettingMark.gprsApn).Value
                                  = value;
                }
                OnPropertyChanged("AuthTypeIndex");
            }
        }

        /// <summary>
        /// Follows the same read, validate and store pattern as GprsApn. It checks only for
        /// characters the user and password validator rejects, and uses no not-empty message.
        /// </summary>
        public string GprsUser
        {
            get
            {
                if (ValidCollection["GprsUser"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.GprsUser))
                    {
                        _GprsUser = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GprsUser).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)UdpSettingMark.gprsApn).Value.ToString();
                    }
                }
                return _GprsUser;
            }
            set
            {
                ValidateValue(GprsSettingSend, value, "GprsUser", _WrongSymbolServiceApnUserPass);
                if (ValidCollection["GprsUser"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.GprsUser))
                    {
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GprsUser).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)UdpSettingMark.gprsApn).Value
                                 = value.ToString();
                    }
                    else
                    {
                        _GprsUser = value;
                    }
                }
                else
                {
                    _GprsUser = value;
                }
                OnPropertyChanged("GprsUser");
            }
        }

        /// <summary>
        /// Same pattern and validator as GprsUser. A rejected password is kept in _GprsPassword
        /// until it is corrected or GprsSettingSend is turned off.
        /// </summary>
        public string GprsPassword
        {
            get
            {
                if (ValidCollection["GprsPassword"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.GprsPassword))
                    {
                        _GprsPassword = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GprsPassword).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)UdpSettingMark.gprsApn).Value.ToString();
                    }
                }
                return _GprsPassword;
            }
            set
            {
                ValidateValue(GprsSettingSend, value, "GprsPassword", _WrongSymbolServiceApnUserPass);

                if (ValidCollection["GprsPassword"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.GprsPassword))
                    {
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GprsPassword).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)UdpSettingMark.gprsApn).Value
                                 = value.ToString();
                    }
                    else
                    {
                        _GprsPassword = value;
                    }
                }
                else
                {
                    _GprsPassword = value;
                }
                OnPropertyChanged("GprsPassword");
            }
        }

        /// <summary>
        /// Validated by _PasswordService only while NewPasswordSend is on. The maximum input length
        /// comes from NewPassLenght.
        /// </summary>
        public string NewPassword
        {
            get
            {
                if (ValidCollection["NewPassword"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.NewPassword))
                    {
                        _NewPassword = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.NewPassword).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)UserPasswordValue.password).Value.ToString();
                    }
                }
                return _NewPassword;
            }
            set
            {
                ValidateValue(NewPasswordSend, value, "NewPassword", _PasswordService);
                if (ValidCollection["NewPassword"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.NewPassword))
                    {
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.NewPassword).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)UserPasswordValue.password).Value
                                  = value.ToString();
                    }
                    else
                    {
                        _NewPassword = value;
                    }
                }
                else
                {
                    _NewPassword = value;
                }
                OnPropertyChanged("NewPassword");
            }
        }

        /// <summary>
        /// Validated as an IP address or DNS name while ConnectionChannelSend is on. Server and
        /// Nidd modes mark it valid and hide it, so CheckValid ignores it.
        /// </summary>
        public string IpOrDnsCommServer
        {
            get
            {
                if (ValidCollection["IpOrDnsCommServer"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.IpOrDnsCommServ))
                    {
                        _IpOrDnsCommServer = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.IpOrDnsCommServ).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ServerSettingMark.address).Value.ToString();
                    }
                }
                return _IpOrDnsCommServer;
            }
            set
            {
                ValidateValue(ConnectionChannelSend, value, "IpOrDnsCommServer", _IpOrDnsService);
                if (ValidCollection["IpOrDnsCommServer"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.IpOrDnsCommServ))
                    {
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.IpOrDnsCommServ).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ServerSettingMark.address).Value
                                  = value.ToString();
                    }
                    else
                    {
                        _IpOrDnsCommServer = value;
                    }
                }
                else
                {
                    _IpOrDnsCommServer = value;
                }
                OnPropertyChanged("IpOrDnsCommServer");
            }
        }

        /// <summary>
        /// Numeric field. The setter cuts the input to 25 characters, then checks it against the
        /// MinValue and MaxValue of the port value stored in the model.
        /// </summary>
        public string TcpPortCommServer
        {
            get
            {
                if (ValidCollection["TcpPortCommServer"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.TcpPortCommServ))
                    {
                        _TcpPortCommServer = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TcpPortCommServ).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ServerSettingMark.address).Value.ToString();
                    }
                }
                return _TcpPortCommServer;
            }
            set
            {
                string newValue = value;
                // For example, a 30-character input keeps only its first 25 characters before
                // validation and storage.
                if (value.Length > 25)
                {
                    newValue = value.Substring(0, 25);
                }
                // Bounds come from the model. Without a TcpPortCommServ parameter no validation
                // runs, the ValidCollection entry keeps its previous state, and the text goes to
                // the backing field.
                if (CheckContainsParamInModel(ParamHeaders.TcpPortCommServ))
                {
                    int minV = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TcpPortCommServ).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ServerSettingMark.address).MinValue;
                    int maxV = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TcpPortCommServ).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ServerSettingMark.address).MaxValue;
                    ValidateValue(ConnectionChannelSend, newValue, "TcpPortCommServer", _intService, null, minV, maxV);
                }
                if (ValidCollection["TcpPortCommServer"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.TcpPortCommServ))
                    {
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TcpPortCommServ).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ServerSettingMark.address).Value
                                  = newValue.ToString();
                    }
                    else
                    {
                        _TcpPortCommServer = newValue;
                    }
                }
                else
                {
                    _TcpPortCommServer = newValue;
                }
                OnPropertyChanged("TcpPortCommServer");
            }
        }

        /// <summary>
        /// Numeric field handled like TcpPortCommServer: input is cut to 25 characters and
        /// validated against the reconnect parameter's MinValue and MaxValue while
        /// ConnectionChannelSend is on.
        /// </summary>
        public string PeriodTimeControlConnectionServer
        {
            get
            {
                if (ValidCollection["PeriodTimeControlConnectionServer"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.TimeReconnectToServ))
                    {
                        _PeriodTimeControlConnectionServer = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TimeReconnectToServ).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ServerSettingMark.address).Value.ToString();
                    }
                }
                return _PeriodTimeControlConnectionServer;
            }
            set
            {
                string newValue = value;
                if (value.Length > 25)
                {
                    newValue = value.Substring(0, 25);
                }
                // With no TimeReconnectToServ parameter there are no bounds, so validation is
                // skipped and the entry stays as it was.
                if (CheckContainsParamInModel(ParamHeaders.TimeReconnectToServ))
                {
                    int minV = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TimeReconnectToServ).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ServerSettingMark.address).MinValue;
                    int maxV = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TimeReconnectToServ).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ServerSettingMark.address).MaxValue;
                    ValidateValue(ConnectionChannelSend, newValue, "PeriodTimeControlConnectionServer", _intService, null, minV, maxV);
                }
                if (ValidCollection["PeriodTimeControlConnectionServer"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.TimeReconnectToServ))
                    {
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TimeReconnectToServ).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ServerSettingMark.address).Value
                                  = value.ToString();
                    }
                    else
                    {
                        _PeriodTimeControlConnectionServer = newValue;
                    }
                }
                else
                {
                    _PeriodTimeControlConnectionServer = newValue;
                }
                OnPropertyChanged("PeriodTimeControlConnectionServer");
            }
        }

        /// <summary>
        /// Numeric refresh period of the Ntp parameter. Input is cut to 25 characters and checked
        /// against the refresh value's bounds, but only while NtpSettingSend is on.
        /// </summary>
        public string NtpRefresh
        {
            get
            {
                if (ValidCollection["NtpRefresh"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.Ntp))
                    {
                        _NtpRefresh = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Ntp).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ntpMark.refresh).Value.ToString();
                    }
                }
                return _NtpRefresh;
            }
            set
            {
                string newValue = value;
                if (value.Length > 25)
                {
                    newValue = value.Substring(0, 25);
                }
                if (CheckContainsParamInModel(ParamHeaders.Ntp))
                {
                    int minV = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Ntp).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ntpMark.refresh).MinValue;
                    int maxV = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Ntp).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ntpMark.refresh).MaxValue;
                    ValidateValue(NtpSettingSend, newValue, "NtpRefresh", _intService, null, minV, maxV);
                }
                if (ValidCollection["NtpRefresh"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.Ntp))
                    {
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Ntp).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ntpMark.refresh).Value
                                  = newValue.ToString();
                    }
                    else
                    {
                        _NtpRefresh = newValue;
                    }
                }
                else
                {
                    _NtpRefresh = newValue;
                }
                OnPropertyChanged("NtpRefresh");
            }
        }

        /// <summary>
        /// Server address held in the Ntp parameter's server value and validated by
        /// _AddressService. The key and property name are spelled NtpServerAddres everywhere, so
        /// bindings must use that spelling.
        /// </summary>
        public string NtpServerAddres
        {
            get
            {
                if (ValidCollection["NtpServerAddres"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.Ntp))
                    {
                        _NtpServerAddress = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Ntp).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ntpMark.server).Value.ToString();
                    }
                }
                return _NtpServerAddress;
            }
            set
            {
                ValidateValue(NtpSettingSend, value, "NtpServerAddres", _AddressService);
                if (ValidCollection["NtpServerAddres"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.Ntp))
                    {
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Ntp).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ntpMark.server).Value
                                  = value.ToString();
                    }
                    else
                    {
                        _NtpServerAddress = value;
                    }
                }
                else
                {
                    _NtpServerAddress = value;
                }
                OnPropertyChanged("NtpServerAddres");
            }
        }

        /// <summary>
        /// The getter converts the model's enable byte to a bool each time it is read. The setter
        /// writes EnableNtpMark.enable or disable, and without an Ntp parameter it only raises
        /// PropertyChanged.
        /// </summary>
        public bool NtpEnabled
        {
            get
            {
                if (CheckContainsParamInModel(ParamHeaders.Ntp))
                {
                    if (Convert.ToByte(MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Ntp).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ntpMark.enable).Value) == (byte)(int)EnableNtpMark.enable)
                    {
                        _NtpEnabled = true;
                    }
                    else
                    {
                        _NtpEnabled = false;
                    }
                }
                return _NtpEnabled;
            }
            set
            {
                if (CheckContainsParamInModel(ParamHeaders.Ntp))
                {
                    if (value)
                    {
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Ntp).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ntpMark.enable).Value
                                 = (byte)(int)EnableNtpMark.enable;
                    }
                    else
                    {
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Ntp).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ntpMark.enable).Value
                                 = (byte)(int)EnableNtpMark.disable;
                    }
                }
                OnPropertyChanged("NtpEnabled");
            }
        }

        /// <summary>
        /// Exposes the stored offset as a zero-based position. The getter adds 11 and the setter
        /// subtracts it, so position 0 stores -11 and position 23 stores 12.
        /// </summary>
        public int NtpTimeZone
        {
            get
            {
                if (CheckContainsParamInModel(ParamHeaders.Ntp))
                {
                    _NtpTimeZone = Convert.ToInt32(MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Ntp).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ntpMark.timezone).Value) + 11;
                }
                return _NtpTimeZone;
            }
            set
            {
                if (CheckContainsParamInModel(ParamHeaders.Ntp))
                {
                    // For example, position 14 stores 3 and position 0 stores -11.
                    MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Ntp).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)ntpMark.timezone).Value
                                 = (value - 11);
                }
                OnPropertyChanged("NtpTimeZone");
            }
        }

        // client and server part
        public int SelectedModeIndex
        {
            get { return _SelectedModeIndex; }
            // Each mode sets the visibility of the three channel fields, reloads them with
            // RefreshChannel2, and then sets the four mode check boxes. Each check box that
            // changes calls UpdateInModel, so the mode byte is rewritten once per changed flag.
            set
            {
                _SelectedModeIndex = value;
                // An integer outside 0 to 4 matches no case. It is only stored and announced, and
                // the visibility, flags and mode byte stay as they were.
                switch ((ModeIndex)value)
                {
                    // Clears every mode bit the switch controls, 0, 3, 6 and 7, and leaves the
                    // optional protocol flags as they were. For example, a byte of 81 becomes 16.
                    case ModeIndex.Nothing:
                        {
                            VisibleField["IpOrDnsCommServer"] = Visibility.Visible;
                            VisibleField["TcpPortCommServer"] = Visibility.Visible;
                            VisibleField["PeriodTimeControlConnectionServer"] = Visibility.Visible;
                            RefreshChannel2();
                            CheckedClientDalnovo = false;
                            CheckedClientClear = false;
                            CheckedServer = false;
                            CheckedNIDD = false;
                            EnableUdp = true;
                            EnableClientMQTTVPO = true;
                            EnableClientMQTT = true;
                            EnableClientHTTPVPO = true;
                        }
                        break;
                    // Client mode sets both bit 0 and bit 6 (ClientDalnovo and ClientClear).
                    case ModeIndex.Client:
                        {
                            VisibleField["IpOrDnsCommServer"] = Visibility.Visible;
                            VisibleField["TcpPortCommServer"] = Visibility.Visible;
                            VisibleField["PeriodTimeControlConnectionServer"] = Visibility.Visible;
                            RefreshChannel2();
                            CheckedClientDalnovo = true;
                            CheckedClientClear = true;
                            CheckedServer = false;
                            CheckedNIDD = false;
                            EnableUdp = true;
                            EnableClientMQTTVPO = true;
                            EnableClientMQTT = true;
                            EnableClientHTTPVPO = true;
                        }
                        break;
                    // Sets only bit 0. Clearing ClientClear is what separates this mode from
                    // Client, because UpdateFromModel tests bit 6 before bit 0.
                    case ModeIndex.ClientDalnovo:
                        {
                            VisibleField["IpOrDnsCommServer"] = Visibility.Visible;
                            VisibleField["TcpPortCommServer"] = Visibility.Visible;
                            VisibleField["PeriodTimeControlConnectionServer"] = Visibility.Visible;
                            RefreshChannel2();
                            CheckedClientDalnovo = true;
                            CheckedClientClear = false;
                            CheckedServer = false;
                            CheckedNIDD = false;
                            EnableUdp = true;
                            EnableClientMQTTVPO = true;
                            EnableClientMQTT = true;
                            EnableClientHTTPVPO = true;
                        }
                        break;
                    // The address field is hidden and marked valid, so a rejected address left
                    // from a client mode does not block CheckValid. Port and reconnect period stay
                    // visible.
                    case ModeIndex.Server:
                        {
                            VisibleField["IpOrDnsCommServer"] = Visibility.Collapsed;
                            VisibleField["TcpPortCommServer"] = Visibility.Visible;
                            VisibleField["PeriodTimeControlConnectionServer"] = Visibility.Visible;
                            RefreshChannel2();
                            // Marking the entry valid also lets the getter read the model value
                            // again, in place of any rejected text.
                            ValidCollection["IpOrDnsCommServer"] = true;
                            CheckedClientDalnovo = false;
                            CheckedClientClear = false;
                            CheckedServer = true;
                            CheckedNIDD = false;
                            EnableUdp = true;
                            EnableClientMQTTVPO = true;
                            EnableClientMQTT = true;
                            EnableClientHTTPVPO = true;
                        }
                        break;
                    // Hides all three channel fields and marks them valid. Unlike the other modes,
                    // it also clears the four optional protocol flags, giving a byte of exactly
                    // 128.
                    case ModeIndex.Nidd:
                        {
                            VisibleField["IpOrDnsCommServer"] = Visibility.Collapsed;
                            VisibleField["TcpPortCommServer"] = Visibility.Collapsed;
                            VisibleField["PeriodTimeControlConnectionServer"] = Visibility.Collapsed;
                            RefreshChannel2();
                            ValidCollection["IpOrDnsCommServer"] = true;
                            ValidCollection["TcpPortCommServer"] = true;
                            ValidCollection["PeriodTimeControlConnectionServer"] = true;
                            CheckedClientDalnovo = false;
                            CheckedClientClear = false;
                            CheckedServer = false;
                            CheckedNIDD = true;
                            // These flags are cleared here because they are disabled below, which
                            // leaves the user no way to clear them.
                            CheckedClientMQTT = false;
                            CheckedClientMQTTVPO = false;
                            CheckedClietHTTPVPO = false;
                            CheckedUDP = false;

                            // EnableUdp false also drops UdpOpacity to 0.5.
                            EnableUdp = false;
                            EnableClientMQTTVPO = false;
                            EnableClientMQTT = false;
                            EnableClientHTTPVPO = false;
                        }
                        break;
                }
                OnPropertyChanged("SelectedModeIndex");
            }
        }

        public bool CheckedClientDalnovo
        {
            get { return _CheckedClientDalnovo; }
            // The change test means UpdateInModel runs only when the flag actually flips.
            // PropertyChanged is raised on every assignment, including repeats.
            set
            {
                if (_CheckedClientDalnovo != value)
                {
                    _CheckedClientDalnovo = value;
                    UpdateInModel();
                }
                OnPropertyChanged("CheckedClientDalnovo");
            }
        }

        public bool CheckedClientMQTT
        {
            get { return _CheckedClientMQTT; }
            set
            {
                if (_CheckedClientMQTT != value)
                {
                    _CheckedClientMQTT = value;
                    UpdateInModel();
                }
                OnPropertyChanged("CheckedClientMQTT");
            }
        }

        public bool CheckedClientMQTTVPO
        {
            get { return _CheckedClientMQTTVPO; }
            set
            {
                if (_CheckedClientMQTTVPO != value)
                {
                    _CheckedClientMQTTVPO = value;
                    UpdateInModel();
                }
                OnPropertyChanged("CheckedClientMQTTVPO");
            }
        }

        public bool CheckedServer
        {
            get { return _CheckedServer; }
            set
            {
                if (_CheckedServer != value)
                {
                    _CheckedServer = value;
                    UpdateInModel();
                }
                OnPropertyChanged("CheckedServer");
            }
        }

        public bool CheckedUDP
        {
            get { return _CheckedUDP; }
            set
            {
                if (_CheckedUDP != value)
                {
                    _CheckedUDP = value;
                    UpdateInModel();
                }
                OnPropertyChanged("CheckedUDP");
            }
        }

        /// <summary>
        /// This property's name is spelled CheckedClietHTTPVPO, while its backing field is
        /// _CheckedClientHTTPVPO. Bindings and UpdateInModel use the property's spelling.
        /// </summary>
        public bool CheckedClietHTTPVPO
        {
            get { return _CheckedClientHTTPVPO; }
            set
            {
                if (_CheckedClientHTTPVPO != value)
                {
                    _CheckedClientHTTPVPO = value;
                    UpdateInModel();
                }
                OnPropertyChanged("CheckedClietHTTPVPO");
            }
        }

        public bool CheckedClientClear
        {
            get { return _CheckedClientClear; }
            set
            {
                if (_CheckedClientClear != value)
                {
                    _CheckedClientClear = value;
                    UpdateInModel();
                }
                OnPropertyChanged("CheckedClientClear");
            }
        }

        public bool CheckedNIDD
        {
            get { return _CheckedNIDD; }
            set
            {
                if (_CheckedNIDD != value)
                {
                    _CheckedNIDD = value;
                    UpdateInModel();
                }
                OnPropertyChanged("CheckedNIDD");
            }
        }

        /// <summary>
        /// Plain notifying properties. Only ChangeVisibleByV3 assigns them in this class.
        /// </summary>
        public Visibility ClientVisibility
        {
            get { return _ClientVisibility; }
            set
            {
                _ClientVisibility = value;
                OnPropertyChanged("ClientVisibility");
            }
        }
        public Visibility NiddModeVisibility
        {
            get { return _NiddModeVisibility; }
            set
            {
                _NiddModeVisibility = value;
                OnPropertyChanged("NiddModeVisibility");
            }
        }
        public Visibility OtherVisibility
        {
            get { return _OtherVisibility; }
            set
            {
                _OtherVisibility = value;
                OnPropertyChanged("OtherVisibility");
            }
        }

        /// <summary>
        /// UDP control opacity. It is assigned by ConnectionChannelSend and EnableUdp, so whichever
        /// ran last sets the value.
        /// </summary>
        public double UdpOpacity
        {
            get { return _UpdOpacity; }
            set
            {
                _UpdOpacity = value;
                OnPropertyChanged("UdpOpacity");
            }
        }

        /// <summary>
        /// Keeps UdpOpacity in step with the enable state: 1.0 when enabled, 0.5 when disabled.
        /// </summary>
        public bool EnableUdp
        {
            get { return _EnableUdp; }
            set
            {
                _EnableUdp = value;
                if (value)
                    UdpOpacity = 1.0;
                else
                    UdpOpacity = 0.5;
                OnPropertyChanged("EnableUdp");
            }
        }

        /// <summary>
        /// Plain notifying flag. SelectedModeIndex sets it true in every mode except Nidd.
        /// </summary>
        public bool EnableClientMQTT
        {
            get { return _EnableClientMQTT; }
            set
            {
                _EnableClientMQTT = value;
                OnPropertyChanged("EnableClientMQTT");
            }
        }

        public bool EnableClientMQTTVPO
        {
            get
            {
                return _EnableClientMQTTVPO;
            }
            set
            {
                _EnableClientMQTTVPO = value;
                OnPropertyChanged("EnableClientMQTTVPO");
            }
        }

        public bool EnableClientHTTPVPO
        {
            get
            {
                return _EnableClientHTTPVPO;
            }
            set
            {
                _EnableClientHTTPVPO = value;
                OnPropertyChanged("EnableClientHTTPVPO");
            }
        }

        /// <summary>
        /// Stores the last reported value in V3 and acts only on a crossing of 1. Going from above
        /// 1 down to 1 hides the client, NIDD and other panels, forces mode 2 (ClientDalnovo) and
        /// clears HTTP VPO and UDP. Going from 1 to above 1 shows the panels again. Values below 1
        /// change nothing, not even V3, and repeating 1 does nothing.
        /// </summary>
        public void ChangeVisibleByV3(int v3)
        {
            // Because V3 starts at 2, the first call with 1 takes the collapse branch, while the
            // first call with 3 only records 3.
            if (V3 > 1 && v3 > 1)
            {
                V3 = v3;
                return;
            }
            if (V3 == 1 && v3 > 1)
            {
                ClientVisibility = Visibility.Visible;
                NiddModeVisibility = Visibility.Visible;
                OtherVisibility = Visibility.Visible;
                V3 = v3;
                return;
            }
            // V3 is stored before the panels are collapsed, so a later call with a value above 1
            // takes the show branch.
            if (V3 > 1 && v3 == 1)
            {
                V3 = v3;
                ClientVisibility = Visibility.Collapsed;
                NiddModeVisibility = Visibility.Collapsed;
                OtherVisibility = Visibility.Collapsed;
                // Mode 2 sets ClientDalnovo and clears ClientClear, Server and NIDD. The two lines
                // after it clear bits 5 and 4, leaving only MQTT bits 1 and 2 as they were.
                SelectedModeIndex = 2;
                CheckedClietHTTPVPO = false;
                CheckedUDP = false;
                return;
            }
        }

        /// <summary>
        /// Packs the mode check boxes into one byte for the NbIotModuleModeWork parameter. Bit 0 is
        /// ClientDalnovo, 1 MQTT, 2 MQTT VPO, 3 Server, 4 UDP, 5 HTTP VPO, 6 ClientClear and 7 NIDD.
        /// For example, ClientDalnovo, ClientClear and UDP give 1 + 64 + 16 = 81. Each call rebuilds
        /// the byte from all eight flags, so the last call wins.
        /// </summary>
        private void UpdateInModel()
        {
            // The byte is rebuilt from zero, so a flag that is off always leaves its bit clear.
            byte value = 0;
            if (CheckedClientDalnovo)
            {
                value |= 1;
            }
            if (CheckedClientMQTT)
            {
                value |= 2;
            }
            if (CheckedClientMQTTVPO)
            {
                value |= 4;
            }
            if (CheckedServer)
            {
                value |= 8;
            }
            if (CheckedUDP)
            {
                value |= 16;
            }
            if (CheckedClietHTTPVPO)
            {
                value |= 32;
            }
            if (CheckedClientClear)
            {
                value |= 64;
            }
            if (CheckedNIDD)
            {
                value |= 128;
            }
            // The NbIotModuleModeWork parameter must be in the model and hold a value with the
            // gprsApn mark. Otherwise FirstOrDefault yields null and this assignment throws. The
            // decoder reads the same slot.
            MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.NbIotModuleModeWork).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)UdpSettingMark.gprsApn).Value
                                  = value;
        }

        /// <summary>
        /// Decodes the stored mode byte back into SelectedModeIndex and the check boxes. Priority
        /// is bit 7 (NIDD), then bit 6 (Client), then bit 3 (Server), then bit 0 (ClientDalnovo),
        /// otherwise Nothing. For mask 81 (64 + 16 + 1), bit 6 wins, which gives mode 1 with UDP
        /// checked.
        /// </summary>
        private void UpdateFromModel()
        {
            // Convert.ToByte fails if the stored value does not fit in a byte, so the mode value
            // must stay between 0 and 255.
            byte channelMask = Convert.ToByte(MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.NbIotModuleModeWork).GsmValues
                                 .FirstOrDefault(x => x.MarkForUserMode == (int)UdpSettingMark.gprsApn).Value);
            // The NIDD mode setter clears every other flag, so nothing more is decoded here. For
            // example, a mask of 130 ends as 128.
            if (IsBitSet(channelMask, 7))
            {
                SelectedModeIndex = 4;
                return;
            }
            if (IsBitSet(channelMask, 6))
            {
                // The mode is set before the optional flags because the mode setter overwrites
                // ClientDalnovo, ClientClear, Server and NIDD. The lines below then restore bits 1,
                // 2, 4 and 5. Every flag change calls UpdateInModel, so the stored byte is
                // rewritten several times while decoding.
                SelectedModeIndex = 1;
                CheckedClientMQTT = IsBitSet(channelMask, 1);
                CheckedClientMQTTVPO = IsBitSet(channelMask, 2);
                CheckedClietHTTPVPO = IsBitSet(channelMask, 5);
                CheckedUDP = IsBitSet(channelMask, 4);
                return;
            }
            if (IsBitSet(channelMask, 3))
            {
                SelectedModeIndex = 3;
                CheckedClientMQTT = IsBitSet(channelMask, 1);
                CheckedClientMQTTVPO = IsBitSet(channelMask, 2);
                CheckedClietHTTPVPO = IsBitSet(channelMask, 5);
                CheckedUDP = IsBitSet(channelMask, 4);
                return;
            }
            // Bit 6 returned above, so here only bit 0 decides. For example, a mask of 9 (8 + 1)
            // was already taken by the Server branch and never reaches this line.
            if (IsBitSet(channelMask, 0) && !IsBitSet(channelMask, 6))
            {
                SelectedModeIndex = 2;
                CheckedClientMQTT = IsBitSet(channelMask, 1);
                CheckedClientMQTTVPO = IsBitSet(channelMask, 2);
                CheckedClietHTTPVPO = IsBitSet(channelMask, 5);
                CheckedUDP = IsBitSet(channelMask, 4);
                return;
            }
            // Earlier returns have ruled out bits 7, 6 and 3, so this runs when bit 0 is clear as
            // well. For example, a mask of 18 (2 + 16) gives mode 0 with MQTT and UDP checked.
            if (!IsBitSet(channelMask, 0) && !IsBitSet(channelMask, 6) && !IsBitSet(channelMask, 3) && !IsBitSet(channelMask, 7))
            {
                SelectedModeIndex = 0;
                CheckedClientMQTT = IsBitSet(channelMask, 1);
                CheckedClientMQTTVPO = IsBitSet(channelMask, 2);
                CheckedClietHTTPVPO = IsBitSet(channelMask, 5);
                CheckedUDP = IsBitSet(channelMask, 4);
            }
        }

        // Common handlers

        public void ClickConnectionChannelSettingSend(object sender, MouseButtonEventArgs e)
        {
        }

        public void ClickCheckBoxConnectionSettingIgnore(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The send and ignore handlers for GPRS both toggle the flag instead of setting a fixed
        /// value. Any exception from the toggle and its refresh is written to the configurator log
        /// with its source and stack trace.
        /// </summary>
        public void ClickGprsSend(object sender, MouseButtonEventArgs e)
        {
            try
            {
                GprsSettingSend = !GprsSettingSend;
            }
            catch (Exception ex)
            {
                MyLogger.Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, MyLogger.LogType.ConfiguratorLog, MyLogger.LogsLevel.Error);
            }
        }

        public void ClickGprsIgnore(object sender, RoutedEventArgs e)
        {
            try
            {
                GprsSettingSend = !GprsSettingSend;
            }
            catch (Exception ex)
            {
                MyLogger.Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, MyLogger.LogType.ConfiguratorLog, MyLogger.LogsLevel.Error);
            }
        }

        /// <summary>
        /// The NTP and new-password handlers toggle their flags the same way, but without an
        /// exception handler.
        /// </summary>
        public void ClickNtpSend(object sender, MouseButtonEventArgs e)
        {
            NtpSettingSend = !NtpSettingSend;
        }

        public void ClickNtpIgnore(object sender, RoutedEventArgs e)
        {
            NtpSettingSend = !NtpSettingSend;
        }

        public void ClickNewPasswordSend(object sender, MouseButtonEventArgs e)
        {
            NewPasswordSend = !NewPasswordSend;
        }

        public void ClickNewPasswordIgnore(object sender, RoutedEventArgs e)
        {
            NewPasswordSend = !NewPasswordSend;
        }

        /// <summary>
        /// Shifts the field down to bit 0 and keeps its low length bits. For example, source 180,
        /// position 2, length 3 gives 180 &gt;&gt; 2 = 45 and 45 &amp; 7 = 5. A length of 0 makes
        /// the shift 32, which C# reduces to 0, so the whole shifted value comes back.
        /// </summary>
        public uint GetBitFrame(uint source, int position, int length)
        {
            return (source >> position) & (uint.MaxValue >> (32 - length));
        }

        /// <summary>
        /// ORs the shifted mask into the source and never clears a bit. For example, source 5,
        /// position 4, mask 3 gives 5 | 48 = 53.
        /// </summary>
        public uint SetBitFrame(uint source, int position, uint mask)
        {
            return (source | (mask << position));
        }

        /// <summary>
        /// Tests one bit of a byte. For example, a mask of 81 at position 6 gives 81 &amp; 64 = 64,
        /// which is true, and at position 3 gives 81 &amp; 8 = 0, which is false.
        /// </summary>
        private bool IsBitSet(byte b, int pos)
        {
            return (b & (1 << pos)) != 0;
        }
    }
}
