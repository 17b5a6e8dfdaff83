/*
 * Binds a GSM module's user-mode settings to a WPF view: GPRS APN, user and password, a new
 * password, server address, port and reconnect period, channel mode and frequency, and auth type.
 * It reads and writes all of them in the parameter list of the GSM4 object given to the
 * constructor. Each property finds its parameter by header byte and uses the first value whose
 * MarkForUserMode is 0; VisibleField shows a field only when the model holds its parameter or the
 * chosen mode needs it. Three send flags on the model group the fields, and a text field is
 * validated only while its group is marked. Valid text goes into the model, while rejected text
 * stays in a local field, and ValidCollection decides which of the two the getters return.
 * CheckValid and CheckNotEmpty tell callers whether the marked groups can be sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GSM4Lib;
using System.Windows.Threading;
using System.Timers;
using System.Windows.Input;
using GSM4Lib.Util;
using JaltaRen.utils.validation;
using System.Windows;
using ModulLib;
using Timer = System.Timers.Timer;
using MyLogger;
using ResourcesLib;
using MVVMSupport;
using ChannelBase;
using NSwag.Collections;

namespace CommunicationModule.ViewModel.UserMode
{
    /// <summary>
    /// The validation bookkeeping used throughout comes from ViewModelBaseWithValidate:
    /// ValidCollection, ValidationErrors, ValidationText, RaiseErrorsChanged and OnPropertyChanged.
    /// </summary>
    public class GSM4FrameVM : ViewModelBaseWithValidate
    {
        private bool _NewPasswordSend = false;
        private bool _GprsSettingSend = false;
        private bool _ConnectionChannelSend = false;

        /// <summary>
        /// Local copies of the text fields. A getter returns one of these when its ValidCollection
        /// flag is false or its parameter is absent, so text that did not go into the model still
        /// stays on screen.
        /// </summary>
        private string _GprsApn;
        private string _GprsUser;
        private string _GprsPassword;
        private string _NewPassword;
        private string _IpOrDnsCommServer;
        private string _TcpPortCommServer;
        private string _PeriodTimeControlConnectionServer;

        /// <summary>
        /// The device whose model.Parameters list holds every value shown here. Each parameter
        /// present must have a value with MarkForUserMode equal to 0, or the chained
        /// FirstOrDefault().Value access throws a NullReferenceException.
        /// </summary>
        private GSM4 MainModulClass { get; set; }
        /// <summary>
        /// Visibility per field, keyed by the same names used in ValidCollection, CheckValid and
        /// the SelectedIndexChannel setter, so renaming a key means changing it in all of them.
        /// Everything starts collapsed until ChangeVisible and the mode setter run.
        /// </summary>
        public ObservableDictionary<string, Visibility> VisibleField { get; set; } = new ObservableDictionary<string, Visibility>()
        {
            {"GprsApn", Visibility.Collapsed },
            {"AuthTypeIndex", Visibility.Collapsed },
            {"GprsUser",Visibility.Collapsed },
            {"GprsPassword", Visibility.Collapsed},
            {"NewPassword", Visibility.Collapsed },
            {"IpOrDnsCommServer", Visibility.Collapsed},
            { "TcpPortCommServer", Visibility.Collapsed },
            {"PeriodTimeControlConnectionServer", Visibility.Collapsed },
            { "SelectedIndexChannel", Visibility.Collapsed }
        };

        /// <summary>
        /// Maps each position of the channel selector to the mode code kept in the low four bits of
        /// the GsmModuleModeWork value. Only four of the eight codes have a position: Client 0 maps
        /// to 6, ClientDalnovo 1 to 1, Server 2 to 2 and SmsOnly 3 to 0.
        /// </summary>
        private Dictionary<IndexChannel, ChannelValue> ChannelIndexAndValue = new Dictionary<IndexChannel, ChannelValue>
        {
            {IndexChannel.Client, ChannelValue.Client},
            {IndexChannel.ClientDalnovo, ChannelValue.ClientDalnovo},
            {IndexChannel.Server, ChannelValue.Server},
            {IndexChannel.SmsOnly, ChannelValue.SmsOnly}
        };
        /// <summary>
        /// Localized labels mapped to whole-hour offsets from -11 to +12, twenty-four entries in
        /// all.
        /// </summary>
        private ObservableDictionary<string, int> TimeZone { get; set; } = new ObservableDictionary<string, int>()
        {
            { ResourcesLib.Properties.Resources.GMT_Minus_11, -11},
            { ResourcesLib.Properties.Resources.GMT_Minus_10, -10},
            { ResourcesLib.Properties.Resources.GMT_Minus_9, -9},
            { ResourcesLib.Properties.Resources.GMT_Minus_8, -8},
            { ResourcesLib.Properties.Resources.GMT_Minus_7, -7},
            { ResourcesLib.Properties.Resources.GMT_Minus_6, -6},
            { ResourcesLib.Properties.Resources.GMT_Minus_5, -5},
            { ResourcesLib.Properties.Resources.GMT_Minus_4, -4},
            { ResourcesLib.Properties.Resources.GMT_Minus_3, -3},
            { ResourcesLib.Properties.Resources.GMT_Minus_2, -2},
            { ResourcesLib.Properties.Resources.GMT_Minus_1, -1},
            { ResourcesLib.Properties.Resources.GMT_Plus_0, 0},
            { ResourcesLib.Properties.Resources.GMT_Plus_1, 1},
            { ResourcesLib.Properties.Resources.GMT_Plus_2, 2},
            { ResourcesLib.Properties.Resources.GMT_Plus_3, 3},
            { ResourcesLib.Properties.Resources.GMT_Plus_4, 4},
            { ResourcesLib.Properties.Resources.GMT_Plus_5, 5},
            { ResourcesLib.Properties.Resources.GMT_Plus_6, 6},
            { ResourcesLib.Properties.Resources.GMT_Plus_7, 7},
            { ResourcesLib.Properties.Resources.GMT_Plus_8, 8},
            { ResourcesLib.Properties.Resources.GMT_Plus_9, 9},
            { ResourcesLib.Properties.Resources.GMT_Plus_10, 10},
            { ResourcesLib.Properties.Resources.GMT_Plus_11, 11},
            { ResourcesLib.Properties.Resources.GMT_Plus_12, 12},

        };

        /// <summary>
        /// Validation rules handed to ValidateValue by the property setters; each setter passes the
        /// one that fits its field.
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
        /// Fallback maximum lengths returned by the length properties while the matching parameter
        /// is missing; once the parameter is found, its MaxValue overwrites the field and stays
        /// there.
        /// </summary>
        private int _IpLenght = 50;
        private int _ApnLenght = 40;
        private int _ApnUserLenght = 15;
        private int _ApnPassLenght = 15;
        private int _NewPassLenght = 8;

        /// <summary>
        /// Order matters. FillValidCollection creates the flags that every text getter and setter
        /// indexes, and RefreshAll assigns properties through those setters, so the flags must
        /// exist first. ChangeVisible runs before RefreshAll. When the mode parameter exists, the
        /// SelectedIndexChannel setter reached from RefreshChannel then overrides the visibility of
        /// the IP, port and period fields to suit the stored mode.
        /// </summary>
        public GSM4FrameVM(GSM4 obj)
        {
            MainModulClass = obj;
            FillValidCollection();
            ChangeVisible();
            RefreshAll();
        }

        /// <summary>
        /// Shows each field whose parameter header is in the model and collapses the rest, one pair
        /// per header. Example: a model without TimeReconnectToServ leaves
        /// PeriodTimeControlConnectionServer collapsed, so CheckValid ignores that flag.
        /// </summary>
        private void ChangeVisible()
        {
            List<ParamHeaders> containParams = GetContainsHeaders();
            #region GPRS

            if (containParams.Contains(ParamHeaders.Apn))
            {
                VisibleField["GprsApn"] = Visibility.Visible;
            }
            else
            {
                VisibleField["GprsApn"] = Visibility.Collapsed;
            }

            if (containParams.Contains(ParamHeaders.GprsUser))
            {
                VisibleField["GprsUser"] = Visibility.Visible;
            }
            else
            {
                VisibleField["GprsUser"] = Visibility.Collapsed;
            }

            if (containParams.Contains(ParamHeaders.GprsPassword))
            {
                VisibleField["GprsPassword"] = Visibility.Visible;
            }
            else
            {
                VisibleField["GprsPassword"] = Visibility.Collapsed;
            }

            if (containParams.Contains(ParamHeaders.NewPassword))
            {
                VisibleField["NewPassword"] = Visibility.Visible;
            }
            else
            {
                VisibleField["NewPassword"] = Visibility.Collapsed;
            }

            #endregion

            if (containParams.Contains(ParamHeaders.IpOrDnsCommServ))
            {
                VisibleField["IpOrDnsCommServer"] = Visibility.Visible;
            }
            else
            {
                VisibleField["IpOrDnsCommServer"] = Visibility.Collapsed;
            }

            if (containParams.Contains(ParamHeaders.TcpPortCommServ))
            {
                VisibleField["TcpPortCommServer"] = Visibility.Visible;
            }
            else
            {
                VisibleField["TcpPortCommServer"] = Visibility.Collapsed;
            }

            if (containParams.Contains(ParamHeaders.TimeReconnectToServ))
            {
                VisibleField["PeriodTimeControlConnectionServer"] = Visibility.Visible;
            }
            else
            {
                VisibleField["PeriodTimeControlConnectionServer"] = Visibility.Collapsed;
            }

            if (containParams.Contains(ParamHeaders.GsmModuleModeWork))
            {
                VisibleField["SelectedIndexChannel"] = Visibility.Visible;
            }
            else
            {
                VisibleField["SelectedIndexChannel"] = Visibility.Collapsed;
            }

            if (containParams.Contains(ParamHeaders.GsmAuthType))
            {
                VisibleField["AuthTypeIndex"] = Visibility.Visible;
            }
            else
            {
                VisibleField["AuthTypeIndex"] = Visibility.Collapsed;
            }

        }

        #region Methods

        /// <summary>
        /// Returns false as soon as one flag counts as invalid, and true if none does. The server
        /// fields count only while visible, the three GPRS fields only while GprsSettingSend is
        /// set, and NewPassword only while NewPasswordSend is set. Example: with GprsSettingSend
        /// off, a false GprsApn flag is ignored and the result can still be true.
        /// </summary>
        public bool CheckValid()
        {
            bool isValid = true;
            foreach (var item in ValidCollection)
            {
                switch (item.Key)
                {
                    case "IpOrDnsCommServer":
                        if ((VisibleField["IpOrDnsCommServer"] != Visibility.Collapsed) && !item.Value) isValid = false;
                        break;
                    case "TcpPortCommServer":
                        if ((VisibleField["TcpPortCommServer"] != Visibility.Collapsed) && !item.Value) isValid = false;
                        break;
                    case "PeriodTimeControlConnectionServer":
                        if ((VisibleField["PeriodTimeControlConnectionServer"] != Visibility.Collapsed) && !item.Value) isValid = false;
                        break;
                    case "GprsApn":
                        if (GprsSettingSend && !item.Value) isValid = false;
                        break;
                    case "GprsUser":
                        if (GprsSettingSend && !item.Value) isValid = false;
                        break;
                    case "GprsPassword":
                        if (GprsSettingSend && !item.Value) isValid = false;
                        break;
                    case "NewPassword":
                        if (NewPasswordSend && !item.Value) isValid = false;
                        break;
                    // Keys other than the seven named ones always have to be true.
                    default:
                        if (!item.Value) isValid = false;
                        break;
                }
                // Stops at the first failure, since no later entry can make the result true again.
                if (!isValid)
                {
                    break;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Returns true when at least one of the three groups is marked for sending; with none
        /// marked it returns false.
        /// </summary>
        public bool CheckNotEmpty()
        {
            var empty = false;
            if (ConnectionChannelSend || GprsSettingSend || NewPasswordSend)
            {
                empty = true;
            }
            return empty;
        }

        /// <summary>
        /// Lists the headers of all parameters in model order, cast from the Header byte to
        /// ParamHeaders. Duplicates are kept, and a byte with no named member is still added as its
        /// number.
        /// </summary>
        private List<ParamHeaders> GetContainsHeaders()
        {
            List<ParamHeaders> containParams = new List<ParamHeaders>();

            foreach (ModulLib.Parametr item in MainModulClass.model.Parameters)
            {
                containParams.Add((ParamHeaders)item.Header);
            }
            return containParams;
        }

        /// <summary>
        /// Copies the GPRS values and the auth type from the model into the properties. Assigning
        /// through the setters rather than the fields runs validation while GprsSettingSend is set,
        /// writes a valid value back into the model and raises PropertyChanged, so the view shows
        /// the current value. Absent headers are skipped, so their local text stays as it was.
        /// </summary>
        private void RefreshApn()
        {
            List<ParamHeaders> containParams = GetContainsHeaders();

            foreach (ParamHeaders item in containParams)
            {
                switch (item)
                {
                    case ParamHeaders.Apn:
                        GprsApn = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (Byte)ParamHeaders.Apn).GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value.ToString();
                        break;
                    case ParamHeaders.GprsUser:
                        GprsUser = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (Byte)ParamHeaders.GprsUser).GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value.ToString();
                        break;
                    case ParamHeaders.GprsPassword:
                        GprsPassword =
                            MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (Byte) ParamHeaders.GprsPassword)
                                .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value.ToString();
                        break;
                    case ParamHeaders.GsmAuthType:
                        // Convert.ToInt32 turns the stored object into an integer whether it holds
                        // a number or numeric text.
                        AuthTypeIndex =
                            Convert.ToInt32(
                                MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (Byte)ParamHeaders.GsmAuthType).GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value);
                        break;

                        default:
                        break;
                }
            }
        }

        /// <summary>
        /// Copies the server address, port, reconnect period and channel mode from the model into
        /// the properties, so their setters validate, write back and notify. The loop variable is
        /// not used in the body, so each pass repeats the same four checks and gives the same
        /// result as a single pass.
        /// </summary>
        private void RefreshChannel()
        {
            List<ParamHeaders> containParams = GetContainsHeaders();
            foreach (ParamHeaders item in containParams)
            {
                if (GetContainsHeaders().Any(x => x == ParamHeaders.IpOrDnsCommServ))
                {//0x26 [38]
                    IpOrDnsCommServer =
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.IpOrDnsCommServ)
                            .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value.ToString();
                }

                if (GetContainsHeaders().Any(x => x == ParamHeaders.TcpPortCommServ))
                {//0x27 [39]
                    TcpPortCommServer =
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TcpPortCommServ)
                            .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value.ToString();
                }

                if (GetContainsHeaders().Any(x => x == ParamHeaders.TimeReconnectToServ))
                {//0x28 [40]
                    PeriodTimeControlConnectionServer =
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TimeReconnectToServ)
                            .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value.ToString();
                }

                if (GetContainsHeaders().Any(x => x == ParamHeaders.GsmModuleModeWork))
                {//mode 34 [0x22]
                    // This is the same reverse lookup as the SelectedIndexChannel getter, done by
                    // hand on the low four bits (the mode; bits 4 to 7 hold the frequency).
                    // Example: device value 0x22 (Server, frequency 2) becomes position 2. If
                    // nothing matches, the device value itself is kept as the position.
                    uint tempChannelValues = GetBitFrame(Convert.ToUInt32(
                                                MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GsmModuleModeWork)
                                                .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value), 0, 4);
                    foreach (KeyValuePair<IndexChannel, ChannelValue> pair in ChannelIndexAndValue)
                    {
                        if ((uint)pair.Value == tempChannelValues)
                        {
                            tempChannelValues = (uint)pair.Key;
                            break;
                        }
                    }
                    // Assigning SelectedIndexChannel runs its setter. That sets the visibility of
                    // the server fields for this mode, reloads them through RefreshChannel2, and
                    // rewrites the mode byte with the current frequency bits.
                    SelectedIndexChannel = tempChannelValues;
                }
            }
        }

        /// <summary>
        /// Does the same copy as RefreshChannel without the channel mode. The SelectedIndexChannel
        /// setter calls this one because RefreshChannel would assign SelectedIndexChannel again and
        /// re-enter that setter without end.
        /// </summary>
        private void RefreshChannel2()
        {
            List<ParamHeaders> containParams = GetContainsHeaders();
            foreach (ParamHeaders item in containParams)
            {
                switch (item)
                {
                    case ParamHeaders.IpOrDnsCommServ:
                        IpOrDnsCommServer =
                            MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.IpOrDnsCommServ)
                                .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value.ToString();
                        break;

                    case ParamHeaders.TcpPortCommServ:
                        TcpPortCommServer =
                            MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TcpPortCommServ)
                                .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value.ToString();
                        break;

                    case ParamHeaders.TimeReconnectToServ:
                        PeriodTimeControlConnectionServer =
                            MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TimeReconnectToServ)
                                .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value.ToString();
                        break;
                }
            }
        }

        /// <summary>
        /// Copies the new-password value from the model through the NewPassword setter; when the
        /// header is absent nothing changes.
        /// </summary>
        private void RefreshNewPassword()
        {
            List<ParamHeaders> containParams = GetContainsHeaders();

            foreach (ParamHeaders item in containParams)
            {
                if (item == ParamHeaders.NewPassword)
                {//42 [0x2a]
                    NewPassword =
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.NewPassword)
                            .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value.ToString();
                }
            }
        }

        /// <summary>
        /// Pulls every group from the model in turn. The constructor calls it, and it is public so
        /// other code can call it again after the model's values change.
        /// </summary>
        public void RefreshAll()
        {
            RefreshApn();
            RefreshNewPassword();
            RefreshChannel();
        }

        #endregion

        /// <summary>
        /// Starts all seven field flags as valid. The channel mode, frequency and auth type get no
        /// flag, because their setters do no validation.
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
        }

        /// <summary>
        /// When validation is off for a field, any stored error for it is removed and the
        /// errors-changed notification is raised for that name. The ValidCollection flag is left as
        /// it is, which is why the Send setters reset the flags themselves. Otherwise the text,
        /// rule, optional warning texts and bounds go on to ValidationText unchanged.
        /// </summary>
        private protected void ValidateValue(bool needValidate,
                                   string validateValue,
                                   string nameValue,
                                   IService service,
                                   string[] warningMessages = null,
                                   int minValue = int.MinValue,
                                   int maxValue = int.MaxValue)
        {
            if (!needValidate)
            {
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

        #region Properties

        /// <summary>
        /// The maximum length is the MaxValue of the parameter's user-mode value when the parameter
        /// exists, else the field's last value. The setter ignores its argument and only raises
        /// PropertyChanged, which makes bindings read the getter again.
        /// </summary>
        public int IpLenght
        {
            get
            {
                if (CheckContainsParamInModel(ParamHeaders.IpOrDnsCommServ))
                {
                    _IpLenght = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.IpOrDnsCommServ).GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().MaxValue;
                }

                return _IpLenght;
            }
            set { OnPropertyChanged("IpLenght"); }
        }

        /// <summary>
        /// Same pattern for the APN parameter, starting from 40.
        /// </summary>
        public int ApnLenght
        {
            get
            {
                if (CheckContainsParamInModel(ParamHeaders.Apn))
                {
                    _ApnLenght =
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Apn)
                            .GsmValues.Where(x => x.MarkForUserMode == 0)
                            .FirstOrDefault()
                            .MaxValue;
                }
                return _ApnLenght;
            }
            set { OnPropertyChanged("ApnLenght"); }
        }

        /// <summary>
        /// Same pattern for the GPRS user parameter, starting from 15.
        /// </summary>
        public int ApnUserLenght
        {
            get
            {
                if (CheckContainsParamInModel(ParamHeaders.GprsUser))
                {
                    _ApnUserLenght =
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GprsUser)
                            .GsmValues.Where(x => x.MarkForUserMode == 0)
                            .FirstOrDefault()
                            .MaxValue;
                }
                return _ApnUserLenght;
            }
            set { OnPropertyChanged("ApnUserLenght"); }
        }

        /// <summary>
        /// Same pattern for the GPRS password parameter, starting from 15.
        /// </summary>
        public int ApnPassLenght
        {
            get
            {
                if (CheckContainsParamInModel(ParamHeaders.GprsPassword))
                {
                    _ApnPassLenght =
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GprsPassword)
                            .GsmValues.Where(x => x.MarkForUserMode == 0)
                            .FirstOrDefault()
                            .MaxValue;
                }
                return _ApnPassLenght;
            }
            set { OnPropertyChanged("ApnPassLenght"); }
        }

        /// <summary>
        /// Same pattern for the new-password parameter, starting from 8.
        /// </summary>
        public int NewPassLenght
        {
            get
            {
                if (CheckContainsParamInModel(ParamHeaders.NewPassword))
                {
                    _NewPassLenght =
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.NewPassword)
                            .GsmValues.Where(x => x.MarkForUserMode == 0)
                            .FirstOrDefault()
                            .MaxValue;
                }
                return _NewPassLenght;
            }
            set { OnPropertyChanged("NewPassLenght"); }
        }

        /// <summary>
        /// True when any parameter's Header byte equals the given header. The lookups below guard
        /// with this or with GetContainsHeaders, since FirstOrDefault gives null for a missing
        /// parameter and the chained .GsmValues would then throw.
        /// </summary>
        private bool CheckContainsParamInModel(ParamHeaders header)
        {
            if (MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (Byte)header) != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The flag lives on the model, not in this view model. It is set before the refresh, so
        /// the NewPassword setter reached from RefreshNewPassword already sees the new state. When
        /// on, the model value is validated; when off, ValidateValue only clears stored errors.
        /// Clearing the flag then marks the field valid, so the getter reads the model again and
        /// CheckValid stops counting it.
        /// </summary>
        public bool NewPasswordSend
        {
            get { return MainModulClass.model.NewPasswordSend; }
            set
            {
                MainModulClass.model.NewPasswordSend = value;
                if (value)
                {
                    RefreshNewPassword();
                }
                else
                {
                    RefreshNewPassword();
                    ValidCollection["NewPassword"] = true;
                }
                OnPropertyChanged("NewPasswordSend");
            }
        }
        /// <summary>
        /// Same pattern for the GPRS group, backed by the model's ApnSettingSend. When the flag is
        /// cleared, all three GPRS flags are marked valid after RefreshApn has reloaded their
        /// values from the model.
        /// </summary>
        public bool GprsSettingSend
        {
            get { return MainModulClass.model.ApnSettingSend; }
            set
            {
                MainModulClass.model.ApnSettingSend = value;
                if (value)
                {
                    RefreshApn();
                }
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
        /// Same pattern for the server group, backed by ChannelSettingSend. RefreshChannel also
        /// reassigns SelectedIndexChannel, so toggling this flag also resets the visibility of the
        /// server fields to suit the stored mode.
        /// </summary>
        public bool ConnectionChannelSend
        {
            get { return MainModulClass.model.ChannelSettingSend; }
            set
            {
                MainModulClass.model.ChannelSettingSend = value;
                if (value)
                {
                    RefreshChannel();
                }
                else
                {
                    RefreshChannel();
                    ValidCollection["TcpPortCommServer"] = true;
                    ValidCollection["IpOrDnsCommServer"] = true;
                    ValidCollection["PeriodTimeControlConnectionServer"] = true;        
                }
                OnPropertyChanged("ConnectionChannelSend");
            }
        }

        /// <summary>
        /// While the flag is true and the parameter exists, the getter refreshes the local copy
        /// from the model and returns it. While the flag is false it returns the local text
        /// instead, so text that was not written to the model stays visible.
        /// </summary>
        public string GprsApn
        {
            get
            {
                if (ValidCollection["GprsApn"] && CheckContainsParamInModel(ParamHeaders.Apn))
                    _GprsApn =
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Apn)
                            .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value.ToString();
                return _GprsApn;
            }

            set
            {
                // Validates only while GprsSettingSend is set, using the APN rule with the
                // not-empty warning text. If the GprsApn flag reads true afterwards, the text goes
                // into the model. If it reads false, or the model lacks the parameter, only
                // _GprsApn gets the text, and the model keeps its previous value.
                ValidateValue(GprsSettingSend,
                              value,
                              "GprsApn",
                              _ApnService,
                              new[] { ResourcesLib.Properties.Resources.Lang_ValidateNotEmpty});

                if (ValidCollection["GprsApn"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.Apn))
                    {
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.Apn)
                            .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value = value.ToString();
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
        /// Reads the auth type as an integer, or 0 when the parameter is missing. The setter writes
        /// the integer into the model with no validation, and it raises PropertyChanged even when
        /// the parameter is missing.
        /// </summary>
        public int AuthTypeIndex
        {
            get
            {
                if (CheckContainsParamInModel(ParamHeaders.GsmAuthType))
                {
                    return
                    Convert.ToInt32(
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GsmAuthType).GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value);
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
                    MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GsmAuthType).GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value = value;
                }
                OnPropertyChanged("AuthTypeIndex");
            }
        }

        /// <summary>
        /// Same read and write pattern as GprsApn, validated with the APN user and password symbol
        /// rule and no warning texts.
        /// </summary>
        public string GprsUser
        {
            get
            {
                if (ValidCollection["GprsUser"] && CheckContainsParamInModel(ParamHeaders.GprsUser))
                    _GprsUser =
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GprsUser)
                            .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value.ToString();
                return _GprsUser;
            }

            set
            {
                ValidateValue(GprsSettingSend,
                              value,
                              "GprsUser",
                              _WrongSymbolServiceApnUserPass);

                if (ValidCollection["GprsUser"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.GprsUser))
                    {
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GprsUser)
                            .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value = value.ToString();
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
        /// Same pattern as GprsUser with the same rule, for the GPRS password parameter.
        /// </summary>
        public string GprsPassword
        {
            get
            {
                if (ValidCollection["GprsPassword"] && CheckContainsParamInModel(ParamHeaders.GprsPassword))
                    _GprsPassword =
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GprsPassword)
                            .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value.ToString();
                return _GprsPassword;
            }

            set
            {
                ValidateValue(GprsSettingSend,
                              value,
                              "GprsPassword",
                              _WrongSymbolServiceApnUserPass);

                if (ValidCollection["GprsPassword"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.GprsPassword))
                    {
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GprsPassword)
                            .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value = value.ToString();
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
        /// Same pattern as GprsApn, but validation depends on NewPasswordSend and uses the password
        /// rule.
        /// </summary>
        public string NewPassword
        {
            get
            {
                if (ValidCollection["NewPassword"] && CheckContainsParamInModel(ParamHeaders.NewPassword))
                    _NewPassword =
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.NewPassword)
                            .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value.ToString();
                return _NewPassword;
            }

            set
            {
                ValidateValue(NewPasswordSend,
                              value,
                              "NewPassword",
                              _PasswordService);

                if (ValidCollection["NewPassword"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.NewPassword))
                    {
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.NewPassword)
                            .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value = value.ToString();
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
        /// Same pattern as GprsApn, but validation depends on ConnectionChannelSend and uses the IP
        /// or DNS rule.
        /// </summary>
        public string IpOrDnsCommServer
        {
            get
            {
                if (ValidCollection["IpOrDnsCommServer"] && CheckContainsParamInModel(ParamHeaders.IpOrDnsCommServ))
                    _IpOrDnsCommServer =
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.IpOrDnsCommServ)
                            .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value.ToString();
                return _IpOrDnsCommServer;
            }

            set
            {
                ValidateValue(ConnectionChannelSend,
                              value,
                              "IpOrDnsCommServer",
                              _IpOrDnsService);

                if (ValidCollection["IpOrDnsCommServer"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.IpOrDnsCommServ))
                    {
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.IpOrDnsCommServ)
                            .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value = value.ToString();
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
        /// The getter follows the same pattern as GprsApn; the setter also trims the input and
        /// checks it against bounds taken from the model.
        /// </summary>
        public string TcpPortCommServer
        {
            get
            {
                if (ValidCollection["TcpPortCommServer"] && CheckContainsParamInModel(ParamHeaders.TcpPortCommServ))
                    _TcpPortCommServer =
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TcpPortCommServ)
                            .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value.ToString();
                return _TcpPortCommServer;
            }

            set
            {
                var tempValue = value;
                // Input longer than 25 characters is cut to its first 25 before it is validated or
                // stored. For example, a 30-character paste keeps characters 0 to 24.
                if (value.Length > 25)
                {
                    tempValue = value.Substring(0, 25);
                }
                // Validation runs only when the parameter exists, because the bounds come from its
                // MinValue and MaxValue. Without the parameter, the flag keeps its earlier value
                // and the text goes to _TcpPortCommServer.
                if (CheckContainsParamInModel(ParamHeaders.TcpPortCommServ))
                {
                    int minValue = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TcpPortCommServ)
                        .GsmValues.Where(x => x.MarkForUserMode == 0)
                        .FirstOrDefault()
                        .MinValue;
                    int maxValue = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TcpPortCommServ)
                        .GsmValues.Where(x => x.MarkForUserMode == 0)
                        .FirstOrDefault()
                        .MaxValue;

                    ValidateValue(ConnectionChannelSend, tempValue, "TcpPortCommServer", _intService, minValue: minValue, maxValue: maxValue);
                }

                if (ValidCollection["TcpPortCommServer"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.TcpPortCommServ))
                    {
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TcpPortCommServ)
                           .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value = tempValue.ToString();
                    }
                    else
                    {
                        _TcpPortCommServer = tempValue;
                    }
                }
                else
                {
                    _TcpPortCommServer = tempValue;
                }

                OnPropertyChanged("TcpPortCommServer");
            }
        }

        /// <summary>
        /// Follows the same truncation, bounds and storage rules as TcpPortCommServer, using the
        /// TimeReconnectToServ parameter.
        /// </summary>
        public string PeriodTimeControlConnectionServer
        {
            get
            {
                if (ValidCollection["PeriodTimeControlConnectionServer"] && CheckContainsParamInModel(ParamHeaders.TimeReconnectToServ))
                    _PeriodTimeControlConnectionServer =
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TimeReconnectToServ)
                            .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value.ToString();
                return _PeriodTimeControlConnectionServer;
            }

            set
            {
                var tempValue = value;
                if (value.Length > 25)
                {
                    tempValue = value.Substring(0, 25);
                }
                if (CheckContainsParamInModel(ParamHeaders.TimeReconnectToServ))
                {

                    int minValue = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TimeReconnectToServ)
                        .GsmValues.Where(x => x.MarkForUserMode == 0)
                        .FirstOrDefault()
                        .MinValue;
                    int maxValue = MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TimeReconnectToServ)
                        .GsmValues.Where(x => x.MarkForUserMode == 0)
                        .FirstOrDefault()
                        .MaxValue;

                    ValidateValue(ConnectionChannelSend, tempValue, "PeriodTimeControlConnectionServer", _intService, minValue: minValue, maxValue: maxValue);
                }

                if (ValidCollection["PeriodTimeControlConnectionServer"])
                {
                    if (CheckContainsParamInModel(ParamHeaders.TimeReconnectToServ))
                    {
                        MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.TimeReconnectToServ)
                            .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value = tempValue.ToString();
                    }
                    else
                    {
                        _PeriodTimeControlConnectionServer = tempValue;
                    }
                }
                else
                {
                    _PeriodTimeControlConnectionServer = tempValue;
                }

                OnPropertyChanged("PeriodTimeControlConnectionServer");
            }
        }

        /// <summary>
        /// The channel selector position, taken from the low four bits of the GsmModuleModeWork
        /// value; 0 when that parameter is missing.
        /// </summary>
        public uint SelectedIndexChannel
        {
            get
            {
                uint index = 0;
                if (CheckContainsParamInModel(ParamHeaders.GsmModuleModeWork))
                {
                    uint temp = GetBitFrame(Convert.ToUInt32(MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GsmModuleModeWork).GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value), 0, 4);
                    // Reverse lookup from the mode bits to list position. Example: device value 6
                    // (Client) gives 0, and 0 (SmsOnly) gives 3. A device value with no entry
                    // yields the default pair, whose key is 0, the Client position.
                    index = (uint)ChannelIndexAndValue.FirstOrDefault(x => (uint)x.Value == temp).Key;
                }
                return index;
            }

            // Accepts positions 0 to 3 only; any other value makes the map lookup throw
            // KeyNotFoundException. When the mode parameter is missing, nothing is changed and no
            // PropertyChanged is raised.
            set
            {
                if (CheckContainsParamInModel(ParamHeaders.GsmModuleModeWork))
                {
                    ChannelValue temp = ChannelIndexAndValue[(IndexChannel)value];
                    // Sets which server fields are shown for the chosen mode, whether or not each
                    // field's parameter exists, and reloads their values through RefreshChannel2.
                    // Fields that become hidden have their flags set back to valid afterwards, so
                    // an old error cannot keep CheckValid false.
                    switch (temp)
                    {
                        case ChannelValue.SmsOnly:
                            VisibleField["IpOrDnsCommServer"] = Visibility.Collapsed;
                            VisibleField["TcpPortCommServer"] = Visibility.Collapsed;
                            VisibleField["PeriodTimeControlConnectionServer"] = Visibility.Collapsed;
                            RefreshChannel2();
                            ValidCollection["IpOrDnsCommServer"] = true;
                            ValidCollection["TcpPortCommServer"] = true;
                            ValidCollection["PeriodTimeControlConnectionServer"] = true;
                            break;
                        case ChannelValue.ClientDalnovo:
                            VisibleField["IpOrDnsCommServer"] = Visibility.Visible;
                            VisibleField["TcpPortCommServer"] = Visibility.Visible;
                            VisibleField["PeriodTimeControlConnectionServer"] = Visibility.Visible;
                            RefreshChannel2();
                            break;
                        case ChannelValue.Server:
                            VisibleField["IpOrDnsCommServer"] = Visibility.Collapsed;
                            VisibleField["TcpPortCommServer"] = Visibility.Visible;
                            VisibleField["PeriodTimeControlConnectionServer"] = Visibility.Visible;
                            RefreshChannel2();
                            ValidCollection["IpOrDnsCommServer"] = true;
                            break;
                        case ChannelValue.Client:
                            VisibleField["IpOrDnsCommServer"] = Visibility.Visible;
                            VisibleField["TcpPortCommServer"] = Visibility.Visible;
                            VisibleField["PeriodTimeControlConnectionServer"] = Visibility.Visible;
                            RefreshChannel2();
                            break;
                        case ChannelValue.ClientDalnovoAndCSD:
                            VisibleField["IpOrDnsCommServer"] = Visibility.Visible;
                            VisibleField["TcpPortCommServer"] = Visibility.Visible;
                            VisibleField["PeriodTimeControlConnectionServer"] = Visibility.Visible;
                            RefreshChannel2();
                            break;
                        case ChannelValue.ServerAcdCSD:
                            VisibleField["IpOrDnsCommServer"] = Visibility.Collapsed;
                            VisibleField["TcpPortCommServer"] = Visibility.Visible;
                            VisibleField["PeriodTimeControlConnectionServer"] = Visibility.Visible;
                            RefreshChannel2();
                            ValidCollection["IpOrDnsCommServer"] = true;
                            break;
                        case ChannelValue.CSDOnly:
                            VisibleField["IpOrDnsCommServer"] = Visibility.Collapsed;
                            VisibleField["TcpPortCommServer"] = Visibility.Collapsed;
                            VisibleField["PeriodTimeControlConnectionServer"] = Visibility.Collapsed;
                            RefreshChannel2();
                            ValidCollection["IpOrDnsCommServer"] = true;
                            ValidCollection["TcpPortCommServer"] = true;
                            ValidCollection["PeriodTimeControlConnectionServer"] = true;
                            break;
                        case ChannelValue.ClientAndCSD:
                            VisibleField["IpOrDnsCommServer"] = Visibility.Visible;
                            VisibleField["TcpPortCommServer"] = Visibility.Visible;
                            VisibleField["PeriodTimeControlConnectionServer"] = Visibility.Visible;
                            RefreshChannel2();
                            break;
                    }

                    // Writes the mode value from the map into the low four bits and keeps the
                    // frequency bits read by SelectedIndexFrequ.
                    Byte tempChannelValues = (Byte)((Byte)ChannelIndexAndValue[(IndexChannel)value] | (SelectedIndexFrequ << 4));
                    // Example: position 2 (Server, code 2) with frequency 3 stores 2 | (3 << 4),
                    // which is 0x32.
                    MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GsmModuleModeWork)
                        .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value = tempChannelValues;
                    OnPropertyChanged("SelectedIndexChannel");
                }
            }
        }

        /// <summary>
        /// The frequency number in bits 4 to 7 of the GsmModuleModeWork value, 0 when the parameter
        /// is missing. Example: a stored 0x32 gives 3.
        /// </summary>
        public uint SelectedIndexFrequ
        {
            get
            {
                uint index = 0;
                if (CheckContainsParamInModel(ParamHeaders.GsmModuleModeWork))
                {
                    index = GetBitFrame(Convert.ToUInt32(MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GsmModuleModeWork).GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value), 4, 4);
                }
                return index;
            }

            set
            {
                if (CheckContainsParamInModel(ParamHeaders.GsmModuleModeWork))
                {
                    Byte selectedValue = (byte)value;

                    // Values 0 to 15 fit. From 16 up, the shifted int exceeds 255 and
                    // Convert.ToByte throws OverflowException. The earlier (byte) cast already
                    // keeps only the low eight bits of the argument.
                    selectedValue = Convert.ToByte(selectedValue << 4);

                    // Rebuilds the mode bits from the current SelectedIndexChannel position. A
                    // stored mode with no map entry is therefore read as position 0 and written
                    // back as Client (6). Example: position 0 with frequency 2 stores 0x26.
                    selectedValue = (Byte)(Convert.ToByte(ChannelIndexAndValue[(IndexChannel)SelectedIndexChannel]) | selectedValue);

                    MainModulClass.model.Parameters.FirstOrDefault(x => x.Header == (byte)ParamHeaders.GsmModuleModeWork)
                        .GsmValues.Where(x => x.MarkForUserMode == 0).FirstOrDefault().Value = selectedValue;
                }
                // Raised even when the mode parameter is missing.
                OnPropertyChanged("SelectedIndexFrequ");
            }
        }

        #endregion

        #region Commands
        /// <summary>
        /// The mouse and routed handlers of each group do the same thing: they toggle the
        /// model-backed Send flag, which reloads the group and, when the flag is cleared, marks its
        /// fields valid.
        /// </summary>
        public void ClickConnectionChannelSettingSend(object sender, MouseButtonEventArgs e)
        {
            ConnectionChannelSend = !ConnectionChannelSend;
        }
        public void ClickCheckBoxConnectionSettingIgnore(object sender, RoutedEventArgs e)
        {
            ConnectionChannelSend = !ConnectionChannelSend;
        }

        /// <summary>
        /// Only the GPRS handlers catch exceptions. The model flag is set before RefreshApn runs,
        /// so the flag stays toggled even if the refresh throws.
        /// </summary>
        public void ClickGprsSend(object sender, MouseButtonEventArgs e)
        {
            try
            {
                GprsSettingSend = !GprsSettingSend;
            }
            catch (Exception exception)
            {
                // The message, source and stack trace go to the configurator log at Error level,
                // and the exception is not rethrown.
                MyLogger.Logger.WriteLog(exception.Message + "\n" + exception.Source + "\n" + exception.StackTrace, LogType.ConfiguratorLog, LogsLevel.Error);
            }
        }

        public void ClickGprsIgnore(object sender, RoutedEventArgs e)
        {
            try
            {
                GprsSettingSend = !GprsSettingSend;
            }
            catch (Exception exception)
            {
                MyLogger.Logger.WriteLog(exception.Message + "\n" + exception.Source + "\n" + exception.StackTrace, LogType.ConfiguratorLog, LogsLevel.Error);
            }
        }
        /// <summary>
        /// No exception handling here; a failure in RefreshNewPassword reaches the caller.
        /// </summary>
        public void ClickNewPasswordSend(object sender, MouseButtonEventArgs e)
        {
            NewPasswordSend = !NewPasswordSend;
        }

        public void ClickNewPasswordIgnore(object sender, RoutedEventArgs e)
        {
            NewPasswordSend = !NewPasswordSend;
        }

        #endregion

        /// <summary>
        /// Mode codes as stored in the low four bits of the GsmModuleModeWork value.
        /// </summary>
        private enum ChannelValue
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

        /// <summary>
        /// Positions in the channel selector. Their order differs from the codes: Client is
        /// position 0 but code 6.
        /// </summary>
        private enum IndexChannel
        {
            SmsOnly = 3,
            ClientDalnovo = 1,
            Server = 2,
            Client = 0
        }

        /// <summary>
        /// Returns length bits starting at bit position, counted from the least significant bit.
        /// Example: source 0x32, position 4, length 4 gives 0x32 &gt;&gt; 4 = 3, masked by
        /// uint.MaxValue &gt;&gt; 28 = 0xF, so 3. A length of 0 makes the shift 32, which C#
        /// reduces to 0 for uint, so the mask then keeps every bit instead of none.
        /// </summary>
        public static UInt32 GetBitFrame(uint source, int position, int length)
        {
            UInt32 result = (UInt32)(source >> position) & (uint.MaxValue >> (32 - length));
            return result;
        }

        /// <summary>
        /// ORs mask into source at position without clearing the bits already there. Example:
        /// source 0x06, position 4, mask 2 gives 0x26, but source 0x16 gives 0x36, not 0x26.
        /// </summary>
        public static UInt32 SetBitFrame(uint source, int position, UInt32 mask)
        {
            UInt32 result = (UInt32)(source | (mask << position));
            return result;
        }
        /// <summary>
        /// Four markers with implicit values 0 to 3 in declaration order.
        /// </summary>
        private enum ntpMark
        {
            enable,
            refresh,
            timezone,
            server
        }
    }
}
