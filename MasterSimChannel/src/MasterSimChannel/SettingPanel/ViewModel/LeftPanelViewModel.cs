/*
 * View model for the modem channel's settings panel. It edits a GsmModemConnectionSetting in
 * place, so changes reach the channel without being copied. It offers baud rates and the serial
 * ports present, and it tracks whether the timeout field is valid through the base class
 * collections. Modems are found by reading the modem device class in the Windows registry.
 * MatchPortsToModems fills a port-to-model map and a model-to-port map; the fill methods use the
 * first map to build Modems, and choosing a modem sets PortName from the second.
 */
using GSM2Lib.Util.Validation;
using Microsoft.Win32;
using MVVMSupport;
using ResourcesLib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Windows;

namespace MasterSimChannel.SettingPanel.ViewModel
{
    public class LeftPanelViewModel : ViewModelBaseWithValidate
    {
        /// <summary>
        /// Validator used only by TimeOut, with the range 1 to 600.
        /// </summary>
        IService _IntService = new ValidationServiceIntField();

        private GsmModemConnectionSetting model;
        /// <summary>
        /// Fills the modem list first, then registers TimeOut as valid with no warning. It then
        /// assigns the model's own timeout back through the setter, so a loaded value is validated
        /// at once.
        /// </summary>
        public LeftPanelViewModel(GsmModemConnectionSetting setting)
        {
            model = setting;
            FillModemOnCreate();

            this.ValidCollection.Add("TimeOut", true);
            this.ValidWarningCollection.Add("TimeOut", null);
            this.TimeOut = this.model.Timeout;
        }

        /// <summary>
        /// Returns false as soon as any tracked field is invalid, and true when every field is
        /// valid or none is tracked.
        /// </summary>
        public bool CheckValid()
        {
            bool res = true;
            foreach (var obj in this.ValidCollection)
            {
                if (!obj.Value)
                {
                    res = false;
                    break;
                }
            }
            return res;
        }

        public int TimeOut
        {
            get { return this.model.Timeout; }
            set
            {
                // The value is stored even when validation fails; CheckValid is what reports the
                // problem. For example, 700 is kept and flagged with the maximum message for 600.
                this.ValidationText(value.ToString(), "TimeOut", this._IntService, null, 1, 600);
                this.model.Timeout = value;
                OnPropertyChanged("TimeOut");
            }
        }

        public int BaudRate
        {
            get { return this.model.BaudRate; }
            set
            {
                this.model.BaudRate = value;
                OnPropertyChanged("BaudRate");
            }
        }

        /// <summary>
        /// Returns a new list on each read, covering the standard rates from 300 to 115200.
        /// </summary>
        public List<int> BaudRateCaption
        {
            get
            {
                return new List<int>
                {
                    300,
                    600,
                    1200,
                    2400,
                    4800,
                    9600,
                    14400,
                    19200,
                    38400,
                    57600,
                    115200,

                };
            }
        }

        public string PortName
        {
            get { return this.model.ComPort; }
            set
            {
                this.model.ComPort = value;
                OnPropertyChanged("PortName");
            }
        }

        /// <summary>
        /// Snapshot of the ports present when the view model was built. UpdateComboBoxList takes a
        /// new one, and its signature fits an event handler.
        /// </summary>
        private List<String> _ComPortNames = SerialPort.GetPortNames().ToList();
        public List<String> ComPortNames
        {
            get { return this._ComPortNames; }
            set
            {
                this._ComPortNames = value;
                OnPropertyChanged("ComPortNames");
            }
        }

        /// <summary>
        /// The combo index is cast to the enum, so 0 is Sim and 1 is Modem.
        /// </summary>
        public int StrorageSmsIndex
        {
            get { return (int)model.Storage; }
            set
            {
                model.Storage = (SmsStorageType)value;
                OnPropertyChanged("StrorageSmsIndex");
            }
        }

        private string _SelectedItemSmsStorage = null;
        public string SelectedSmsStorageStorage
        {
            get { return this._SelectedItemSmsStorage; }
            set
            {
                this._SelectedItemSmsStorage = value;
                OnPropertyChanged("SelectedSmsStorageStorage");
            }
        }

        public void UpdateComboBoxList(object sender, EventArgs e)
        {
            ComPortNames = SerialPort.GetPortNames().ToList();
        }

        /// <summary>
        /// ModemName and PortName are updated only when the value actually changes. PortName is set
        /// only if the name is a key in modemsDict. PropertyChanged is raised every time.
        /// </summary>
        public string SelectedModem
        {
            get => model.ModemName;
            set
            {
                if (model.ModemName != value)
                {
                    model.ModemName = value;
                    if (value != null && modemsDict.TryGetValue(value, out string portName))
                    {
                        PortName = portName;
                    }
                }
                OnPropertyChanged("SelectedModem");
            }
        }


        /// <summary>
        /// The command is created on first access and then reused; running it rescans the registry.
        /// </summary>
        private RelayCommand _DeterminateModem;
        public RelayCommand DeterminateModemCommand
        {
            get
            {
                return this._DeterminateModem ?? (this._DeterminateModem = new RelayCommand((obj) =>
                    {
                        FillConnectedModemsNportsComboboxes();
                    }));
            }
        }

        /// <summary>
        /// modemToPort maps a port to the first model name seen on it. modemsDict maps a unique
        /// model name to its port.
        /// </summary>
        Dictionary<string, string> modemToPort = new Dictionary<string, string>();
        Dictionary<string, string> modemsDict = new Dictionary<string, string>();

        private ObservableCollection<string> _Modems = new ObservableCollection<string>();
        public ObservableCollection<string> Modems
        {
            get { return _Modems; }
            set
            {
                this._Modems = value;
                OnPropertyChanged("Modems");
            }
        }

        /// <summary>
        /// Keys of modemToPort are port names and its values are model names. So only modems whose
        /// attached port is present now are kept, and it is the model name that is added. The list
        /// is not cleared and nothing is selected, so the saved ModemName stays in place.
        /// </summary>
        private void FillModemOnCreate()
        {
            MatchPortsToModems();

            foreach (string modemName in modemToPort.Keys)
            {
                try
                {
                    if (modemToPort.TryGetValue(modemName, out string portName))
                    {
                        try
                        {
                            if (SerialPort.GetPortNames().Contains(modemName))
                            {
                                this.Modems.Add(portName);
                            }
                        }
                        catch (Exception) { }
                        
                    }

                }
                catch
                {

                }

            }
        }
        private void FillConnectedModemsNportsComboboxes()
        {
            // Both maps are replaced before scanning because MatchPortsToModems clears only
            // modemToPort. Otherwise old names would stay in modemsDict and pick up extra
            // suffixes.
            modemToPort = new Dictionary<string, string>();
            modemsDict = new Dictionary<string, string>();
            modemsDict.Clear();
            Modems.Clear();
            MatchPortsToModems();

            foreach (string modemName in modemToPort.Keys)
            {
                try
                {
                    if (modemToPort.TryGetValue(modemName, out string portName))
                    {


                        try
                        {
                            if (SerialPort.GetPortNames().Contains(modemName))
                            {
                                this.Modems.Add(portName);
                            }
                        }
                        catch (Exception) { }
                    }

                }
                catch
                {

                }

            }
            // Choosing the first modem also moves PortName to that modem's port. If no modem is
            // found, the current selection stays as it is.
            if (Modems.Count != 0)
            {
                SelectedModem = Modems[0];
            }
        }

        /// <summary>
        /// This method matches string PortNames with registry modem names
        /// </summary>
        private void MatchPortsToModems()
        {
            // Any registry failure is swallowed, leaving the maps filled up to the point where it
            // happened.
            try
            {
                modemToPort.Clear();
                // getting modem names from registry
                RegistryKey rk1 = Registry.LocalMachine;
                // Class key whose numbered subkeys describe the installed modems and the ports
                // they are attached to.
                RegistryKey rk2 = rk1.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Class\{4D36E96D-E325-11CE-BFC1-08002BE10318}");

                string[] values = rk2.GetSubKeyNames();
                string portKey = null;
                string modemName = null;
                foreach (string keyName in values)
                {
                    // A subkey named "Properties" ends the scan entirely, so any subkeys listed
                    // after it are never read.
                    if (keyName == "Properties") break;
                    rk1 = Registry.LocalMachine;
                    string path = @"SYSTEM\CurrentControlSet\Control\Class\{4D36E96D-E325-11CE-BFC1-08002BE10318}\" + keyName;
                    rk2 = rk1.OpenSubKey(path);
                    // A device subkey without AttachedTo or Model is skipped.
                    portKey = rk2.GetValue("AttachedTo")?.ToString();
                    modemName = rk2.GetValue("Model")?.ToString();
                    if (portKey == null || modemName == null) continue;

                    // For example, three entries named "Standard Modem" become "Standard Modem",
                    // "Standard Modem1" and "Standard Modem11".
                    while (modemsDict.ContainsKey(modemName)) // need it cuz names aren`t unique in windows!
                        modemName += "1";

                    modemsDict.Add(modemName, portKey);

                    // If two modems report the same port, modemToPort keeps only the first one,
                    // while modemsDict keeps both.
                    if (!modemToPort.ContainsKey(portKey))
                        modemToPort.Add(portKey, modemName);
                }
                rk1.Close();
            }
            #region catch
            catch (Exception)
            {

            }
            #endregion
        }
    }
}
