/*
 * Edits one byte-sized parameter as a set of checkboxes and a mode selector. UpdateValidate calls
 * UpdateFromModel, which reads the byte from the GsmValues entry whose MarkForUserMode equals the
 * one given to the constructor. It picks a mode from bits 7, 6, 3 and 0, in that priority, and
 * restores the other flags from bits 1, 2, 4 and 5. Selecting a mode sets the mode checkboxes and
 * the Enable flags, and every checkbox that actually changes calls UpdateInModel, which rebuilds
 * the whole byte from all eight flags and writes it back to the same entry. ChangeVisibleByV3
 * hides or shows the mode panels when its argument crosses between 1 and values above 1.
 */
using MVVMSupport;
using GSM2Lib.ViewModel.Editors;
using ModulLib;
using System;
using System.Linq;
using System.Windows;

namespace NB01Lib.ViewModel.Editors
{
    public class NB01ModeWorkVM : ViewModelBaseWithValidate, IParamEditorVM
    {
        private readonly IService _service;

        /// <summary>
        /// Order matters: SelectedModeIndex casts its int straight to this enum, so 0 to 4 map to
        /// Nothing, Client, ClientDalnovo, Server and Nidd; UpdateFromModel and ChangeVisibleByV3
        /// assign these as raw numbers.
        /// </summary>
        private enum ModeIndex
        {
            Nothing,
            Client,
            ClientDalnovo,
            Server,
            Nidd
        }

        #region Объявление переменных
        //----------------------------------------------------- Объявление переменных-------------------------------------------------------
        private string _title;
        /// <summary>
        /// Holds the last assigned index even when it is outside 0 to 4, in which case the setter
        /// changes no checkbox.
        /// </summary>
        private int _SelectedModeIndex;
        /// <summary>
        /// Starts at 0.5 to match _EnableUdp, which is false until a mode is selected; the
        /// EnableUdp setter keeps the two in step afterwards.
        /// </summary>
        private double _UpdOpacity = 0.5;
        /// <summary>
        /// Each Checked field mirrors one bit of the byte written by UpdateInModel: ClientDalnovo
        /// bit 0 (0x01), ClientMQTT bit 1, ClientMQTTVPO bit 2, Server bit 3, UDP bit 4,
        /// ClientHTTPVPO bit 5, ClientClear bit 6 (0x40), NIDD bit 7 (0x80).
        /// </summary>
        private bool _CheckedClientDalnovo;
        private bool _CheckedClientMQTT;
        private bool _CheckedClientMQTTVPO;
        private bool _CheckedServer;
        private bool _CheckedUDP;
        private bool _CheckedClientHTTPVPO;
        private bool _CheckedClientClear;
        private bool _CheckedNIDD;
        /// <summary>
        /// These fields default to Visibility.Visible, the enum's zero value, so the panels show
        /// until ChangeVisibleByV3 collapses them.
        /// </summary>
        private Visibility _ClientVisibility;
        private Visibility _NiddModeVisibility;
        private Visibility _OtherVisibility;
        /// <summary>
        /// All four Enable fields start false and are switched only by the SelectedModeIndex
        /// setter: true for every mode except Nidd.
        /// </summary>
        private bool _EnableUdp;
        private bool _EnableClientMQTT;
        private bool _EnableClientMQTTVPO;
        private bool _EnableClientHTTPVPO;

        /// <summary>
        /// Key used to find this editor's entry in _Param.GsmValues on both read and write; each
        /// lookup takes the first entry with this value.
        /// </summary>
        public int _MarkForUserMode { get; set; }
        public Parametr _Param { get; set; }
        //--------------------------------------------------------------------------------------------------------------------------------------
        #endregion

        private int V3 = 2;

        #region Конструктор класса
        /// <summary>
        /// Конструктор класса
        /// </summary>
        public NB01ModeWorkVM(IService service, Parametr Param, int MarkForUserMode)
        {
            _service = service;
            _MarkForUserMode = MarkForUserMode;
            _Param = Param;

            // Registers the "Value" key as valid in the base class's validation collection;
            // nothing in this class changes it later.
            ValidCollection.Add("Value", true);
        }
        #endregion

        public int ShowIndex { get; set; }

        #region Заголовок окна
        /// <summary>
        /// Заголовок окна
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }
        #endregion

        #region Выбранный режим
        /// <summary>
        /// Выбранный режим
        /// </summary>
        public int SelectedModeIndex
        {
            get
            {
                return _SelectedModeIndex;
            }
            // Assigning a mode writes through the Checked properties, so each flag that flips
            // triggers its own UpdateInModel call; the model byte is rewritten several times
            // during one assignment and ends matching the final flags.
            set
            {
                _SelectedModeIndex = value;
                switch ((ModeIndex)value)
                {
                    // Nothing and Client differ only in the two client flags; none of the first
                    // four modes touches MQTT, MQTTVPO, HTTPVPO or UDP, so those choices survive
                    // switching among them.
                    case ModeIndex.Nothing:
                        CheckedClientDalnovo = false;
                        CheckedClientClear = false;                     
                        CheckedServer = false;
                        CheckedNIDD = false;

                        EnableUdp = true;
                        EnableClientMQTTVPO = true;
                        EnableClientMQTT = true;
                        EnableClientHTTPVPO = true;
                        break;
                    // Client sets both bit 0 and bit 6, so a byte loaded as 0x40 alone is written
                    // back as 0x41 by a fresh editor.
                    case ModeIndex.Client:
                        CheckedClientDalnovo = true;
                        CheckedClientClear = true;                      
                        CheckedServer = false;
                        CheckedNIDD = false;

                        EnableUdp = true;
                        EnableClientMQTTVPO = true;
                        EnableClientMQTT = true;
                        EnableClientHTTPVPO = true;
                        break;
                    case ModeIndex.ClientDalnovo:
                        CheckedClientDalnovo = true;
                        CheckedClientClear = false;
                        CheckedServer = false;
                        CheckedNIDD = false;

                        EnableUdp = true;
                        EnableClientMQTTVPO = true;
                        EnableClientMQTT = true;
                        EnableClientHTTPVPO = true;
                        break;
                    case ModeIndex.Server:
                        CheckedClientDalnovo = false;
                        CheckedClientClear = false;
                        CheckedServer = true;
                        CheckedNIDD = false;

                        EnableUdp = true;
                        EnableClientMQTTVPO = true;
                        EnableClientMQTT = true;
                        EnableClientHTTPVPO = true;
                        break;
                    // Nidd is the only mode that clears and disables the protocol checkboxes;
                    // switching to another mode re-enables them but leaves them unchecked, so a
                    // loaded 0x80 is written with none of bits 1, 2, 4 or 5.
                    case ModeIndex.Nidd:
                        CheckedClientDalnovo = false;
                        CheckedClientClear = false;
                        CheckedServer = false;
                        CheckedNIDD = true;
                        CheckedClientMQTT = false;
                        CheckedClientMQTTVPO = false;
                        CheckedClietHTTPVPO = false;
                        CheckedUDP = false;

                        EnableUdp = false;
                        EnableClientMQTTVPO = false;
                        EnableClientMQTT = false;
                        EnableClientHTTPVPO = false;
                        break;
                }
                // Raised after the checkbox updates, so bindings see the new index only once the
                // dependent flags and the model byte are already updated.
                OnPropertyChanged("SelectedModeIndex");
            }
        }
        #endregion

        #region Галочка на клиент с шифрованием
        /// <summary>
        /// Галочка на клиент с шифрованием
        /// </summary>
        public bool CheckedClientDalnovo
        {
            get
            {
                return _CheckedClientDalnovo;
            }
            set
            {
                // The comparison keeps a repeated assignment, such as the mode setter clearing an
                // already false flag, from rewriting the model; the change notification below is
                // raised either way, and every Checked setter follows this pattern.
                if (_CheckedClientDalnovo != value)
                {
                    _CheckedClientDalnovo = value;
                    UpdateInModel();
                }
                OnPropertyChanged("CheckedClientDalnovo");
            }
        }
        #endregion

        #region Галочка на клиент MQTT
        /// <summary>
        /// Галочка на клиент MQTT
        /// </summary>
        public bool CheckedClientMQTT
        {
            get
            {
                return _CheckedClientMQTT;
            }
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
        #endregion

        #region Галочка на клиент MQTT ВПО
        /// <summary>
        /// Галочка на клиент MQTT ВПО
        /// </summary>
        public bool CheckedClientMQTTVPO
        {
            get
            {
                return _CheckedClientMQTTVPO;
            }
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
        #endregion

        #region Галочка на сервер
        /// <summary>
        /// Галочка на сервер
        /// </summary>
        public bool CheckedServer
        {
            get
            {
                return _CheckedServer;
            }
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
        #endregion

        #region Галочка на UDP
        /// <summary>
        /// Галочка на UDP
        /// </summary>
        public bool CheckedUDP
        {
            get
            {
                return _CheckedUDP;
            }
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
        #endregion

        #region Галочка на клиент HTTP ВПО
        /// <summary>
        /// Галочка на клиент HTTP ВПО
        /// </summary>
        public bool CheckedClietHTTPVPO
        {
            get
            {
                return _CheckedClientHTTPVPO;
            }
            set
            {
                if (_CheckedClientHTTPVPO != value)
                {
                    _CheckedClientHTTPVPO = value;
                    UpdateInModel();
                }
                // Notifies under the property's own spelling CheckedClietHTTPVPO, which is the
                // name bindings must use.
                OnPropertyChanged("CheckedClietHTTPVPO");
            }
        }
        #endregion

        #region Открытое соединение
        public bool CheckedClientClear
        {
            get
            {
                return _CheckedClientClear;
            }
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
        #endregion

        #region Режим NIDD
        public bool CheckedNIDD
        {
            get
            {
                return _CheckedNIDD;
            }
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

        public Visibility ClientVisibility
        {
            get
            {
                return _ClientVisibility;                  
            }
            set
            {
                _ClientVisibility = value;
                OnPropertyChanged("ClientVisibility");
            }
        }

        public Visibility NiddModeVisibility
        {
            get
            {
                return _NiddModeVisibility;
            }
            set
            {
                _NiddModeVisibility = value;
                OnPropertyChanged("NiddModeVisibility");
            }
        }
        public Visibility OtherVisibility
        {
            get
            {
                return _OtherVisibility;
            }
            set
            {
                _OtherVisibility = value;
                OnPropertyChanged("OtherVisibility");
            }
        }

        public double UdpOpacity
        {
            get
            {
                return _UpdOpacity;
            }
            set
            {
                _UpdOpacity = value;
                OnPropertyChanged("UdpOpacity");
            }
        }

        public bool EnableUdp
        {
            get
            {
                return _EnableUdp;
            }
            set
            {
                _EnableUdp = value;
                // Greys the UDP control by lowering its opacity when disabled: true gives 1, false
                // gives 0.5.
                if (value)
                {
                    UdpOpacity = 1;
                }
                else
                {
                    UdpOpacity = 0.5;
                }
                OnPropertyChanged("EnableUdp");
            }
        }



        public bool EnableClientMQTT
        {
            get
            {
                return _EnableClientMQTT;
            }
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
        /// Compares the argument with the stored V3, which starts at 2, and acts only on a
        /// crossing: above 1 to 1 collapses the panels and forces a mode, 1 to above 1 shows them
        /// again, and two values above 1 just store the new one. Passing 1 while V3 is already 1,
        /// or any value of 0 or less, changes nothing, not even V3.
        /// </summary>
        public void ChangeVisibleByV3(int v3)
        {
            if (V3> 1 && v3 > 1)
            {
                V3 = v3;
            }
            else if (V3 == 1 && v3 > 1)
            {
                // Shows again the three panels that the branch below collapses; the mode and flags
                // forced there are not restored.
                ClientVisibility = Visibility.Visible;
                NiddModeVisibility = Visibility.Visible;
                OtherVisibility = Visibility.Visible;

                V3 = v3;
            }
            else if (V3 > 1 && v3 == 1)
            {
                V3 = v3;
                ClientVisibility = Visibility.Collapsed;
                NiddModeVisibility = Visibility.Collapsed;
                OtherVisibility = Visibility.Collapsed;
                // Index 2 is ClientDalnovo, which sets bit 0 and clears bits 3, 6 and 7; clearing
                // HTTPVPO and UDP next drops bits 5 and 4, so only bits 0, 1 and 2 can remain,
                // e.g. a byte of 0x3F becomes 0x07.
                SelectedModeIndex = 2;
                CheckedClietHTTPVPO = false;
                CheckedUDP = false;
            }
        }

        #endregion


        #region Обновление данных из модели
        /// <summary>
        /// Обновление данных из модели
        /// </summary>
        private void UpdateFromModel()
        {
            // Requires an entry with the matching MarkForUserMode, as FirstOrDefault yields null
            // otherwise and reading Value throws; the value must also convert to 0–255 or
            // Convert.ToByte throws. The byte is kept in a local, so writes made by the setters
            // below do not change what is decoded.
            byte varByte = Convert.ToByte(_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value);

            // A higher mode bit wins and lower mode bits are lost on the next write: 0x48 (bits 6
            // and 3) selects Client, whose case clears Server, and a fresh editor writes it back
            // as 0x41. For bit 7 the protocol bits are not read, since the Nidd case clears them.
            if (IsBitSet(varByte, 7))
            {
                SelectedModeIndex = 4;
            }
            else if (IsBitSet(varByte, 6))
            {
                // The Client, ClientDalnovo, Server and Nothing branches restore the four protocol
                // flags after setting the mode, because the mode setter leaves those flags
                // untouched.
                SelectedModeIndex = 1;
                CheckedClientMQTT = IsBitSet(varByte, 1);
                CheckedClientMQTTVPO = IsBitSet(varByte, 2);
                CheckedClietHTTPVPO = IsBitSet(varByte, 5);
                CheckedUDP = IsBitSet(varByte, 4);
            }
            else if (IsBitSet(varByte, 3))
            {
                SelectedModeIndex = 3;
                CheckedClientMQTT = IsBitSet(varByte, 1);
                CheckedClientMQTTVPO = IsBitSet(varByte, 2);
                CheckedClietHTTPVPO = IsBitSet(varByte, 5);
                CheckedUDP = IsBitSet(varByte, 4);
            }
            else if (IsBitSet(varByte, 0) && !IsBitSet(varByte, 6)) //CL_TLS нужно только для режима клиент
            {
                // Reached when bit 0 is set and bits 7, 6 and 3 are clear, e.g. 0x13 gives
                // ClientDalnovo with MQTT and UDP checked.
                SelectedModeIndex = 2;
                CheckedClientMQTT = IsBitSet(varByte, 1);
                CheckedClientMQTTVPO = IsBitSet(varByte, 2);
                CheckedClietHTTPVPO = IsBitSet(varByte, 5);
                CheckedUDP = IsBitSet(varByte, 4);
            }
            else if((!IsBitSet(varByte, 0) && !IsBitSet(varByte, 6) && !IsBitSet(varByte, 3) && !IsBitSet(varByte, 7)))
            {
                // Reached exactly when none of bits 7, 6, 3 and 0 is set, so every byte selects
                // one branch; e.g. 0x22 gives Nothing with MQTT and HTTPVPO checked.
                SelectedModeIndex = 0;
                CheckedClientMQTT = IsBitSet(varByte, 1);
                CheckedClientMQTTVPO = IsBitSet(varByte, 2);
                CheckedClietHTTPVPO = IsBitSet(varByte, 5);
                CheckedUDP = IsBitSet(varByte, 4);
            }
        }
        #endregion
        #region Обновление данных в модели
        /// <summary>
        /// Обновление данных в модели
        /// </summary>
        private void UpdateInModel()
        {
            // Starts from zero and ORs in one bit per checked flag, so the result depends only on
            // the current flags, not on the stored value; Client with MQTT and UDP gives 0x01 |
            // 0x02 | 0x10 | 0x40 = 0x53.
            byte varByte = 0;
            if (CheckedClientDalnovo)
            {
                varByte |= 1;
            }
            if (CheckedClientMQTT)
            {
                varByte |= 2;
            }
            if (CheckedClientMQTTVPO)
            {
                varByte |= 4;
            }
            if (CheckedServer)
            {
                varByte |= 8;
            }
            if (CheckedUDP)
            {
                varByte |= 0x10;
            }
            if (CheckedClietHTTPVPO)
            {
                varByte |= 0x20;
            }
            if (CheckedClientClear)
            {
                varByte |= 0x40;
            }
            if (CheckedNIDD)
            {
                varByte |= 0x80;
            }
            // Writes to the same entry UpdateFromModel reads, with the same need for a matching
            // entry to exist.
            _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value = varByte;
        }
        #endregion

        #region Проверка на валидность
        /// <summary>
        /// Never reports a warning, whatever property or message is passed.
        /// </summary>
        public bool CheckOnWarning(string propertyName, string message)
        {
            return false;
        }

        /// <summary>
        /// Проверка на валидность
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            // Accepts every value the checkboxes can produce, so validation never blocks this
            // editor.
            return true;
        }

        /// <summary>
        /// Удаление всех данных о валидации
        /// </summary>
        public void RemoveValidate()
        {
        }

        /// <summary>
        /// Обновление валидации с изменением шрифта контролов
        /// </summary>
        public void UpdateValidate()
        {
            // The only path that loads the byte into the view model; calling it refreshes the
            // checkboxes from _Param and can also write a normalized byte back, as traced in
            // UpdateFromModel.
            UpdateFromModel();
        }
        #endregion

        #region Проверка бита
        /// <summary>
        /// Проверка бита
        /// </summary>
        /// <param name="b"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        private bool IsBitSet(byte b, int pos)
        {
            // Shifts 1 left by pos to build the mask, e.g. pos 6 gives 0x40; callers here pass
            // only 0 to 7.
            return (b & (1 << pos)) != 0;
        }
        #endregion

        /// <summary>
        /// Has no body, so calling it changes neither Title nor any other state.
        /// </summary>
        public void UpdateTitles()
        {
            
        }
    }
}
