/*
 * Settings pane for the modem's serial link: timeout, baud rate, COM port, SMS storage and modem
 * name, each read from and written straight to the shared GsmModemConnectionSetting. Modems are
 * found by reading the Windows modem device-class registry key into two maps: port→modem name and
 * modem name→port. The constructor fills the modem list without choosing one, so the saved name
 * stays. The determine command scans again and selects the first modem found. Selecting a modem by
 * name copies its port into PortName.
 */
using GSM2Lib.Util.Validation;
using Microsoft.Win32;
using MVVMSupport;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;

namespace GsmModemChannel.SettingPanel.ViewModel
{
    public class LeftPanelViewModel : ViewModelBaseWithValidate
    {
        private GsmModemConnectionSetting model;
        /// <summary>
        /// Integer validator used for the TimeOut range check.
        /// </summary>
        private IService _IntService = new ValidationServiceIntField();

        // List of all serial port names
        private List<string> _ComPortNames = SerialPort.GetPortNames().ToList();

        /// <summary>
        /// modemToPort maps a port name to the first modem name found on it. modemsDict maps each
        /// unique modem name to its port; a repeated name gets '1' appended until it is unique, so
        /// three "Modem" entries become "Modem", "Modem1" and "Modem11".
        /// </summary>
        Dictionary<string, string> modemToPort = new Dictionary<string, string>();
        Dictionary<string, string> modemsDict = new Dictionary<string, string>();


        /// <summary>
        /// The TimeOut keys are registered before TimeOut is assigned through its own setter, so
        /// the stored value is validated at load.
        /// </summary>
        public LeftPanelViewModel(GsmModemConnectionSetting setting)
        {
            this.model = setting;
			FillModemOnCreate();
            ValidCollection.Add("TimeOut", true);
            ValidWarningCollection.Add("TimeOut", null);
            TimeOut = model.Timeout;
		}

		/// <summary>
		/// False if any registered field is flagged invalid; true when none are registered.
		/// </summary>
		public bool CheckValid()
        {
            bool isValid = true;
            foreach (var val in ValidCollection)
            {
                if (!val.Value)
                {
                    isValid = false;
                    break;
                }
            }
            return isValid;
        }

        public int TimeOut
        {
            get { return model.Timeout; }
            set
            {
                // The value is stored even when it falls outside 1..600; validation only flags it,
                // so 0 is saved but marked invalid.
                ValidationText(value.ToString(), "TimeOut", _IntService, maxValue: 600, minValue: 1);
                model.Timeout = value;
                OnPropertyChanged("TimeOut");
            }
        }

        public int BaudRate
        {
            get
            {
                return model.BaudRate;
            }
            set
            {
                model.BaudRate = value;
                OnPropertyChanged("BaudRate");
            }
        }

        public List<int> BaudRateCaption
        {
            get
            {
                // A fresh list on each read.
                List<int> items = new List<int>() { 300, 600, 1200, 2400, 4800, 9600, 14400, 19200, 38400, 57600, 115200 };
                return items;
            }
        }

        public string PortName
        {
            get
            {
                return model.ComPort;
            }
            set
            {
                model.ComPort = value;
                OnPropertyChanged("PortName");
            }
        }

        public List<string> ComPortNames
        {
            get { return _ComPortNames; }
            set
            {
                _ComPortNames = value;
                OnPropertyChanged("ComPortNames");
            }
        }

        /// <summary>
        /// The combo box index is used as the numeric value of SmsStorageType, so the list order
        /// must match the enum values.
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

        string _SelectedItemSmsStorage;

        /// <summary>
        /// Held only in this view model; it is never written to the model.
        /// </summary>
        public string SelectedSmsStorageStorage
        {
            get { return _SelectedItemSmsStorage; }
            set
            {

                _SelectedItemSmsStorage = value;
                OnPropertyChanged("SelectedSmsStorageStorage");
            }
        }

        /// <summary>
        /// Event-handler signature so a UI event can refresh the list of ports.
        /// </summary>
        public void UpdateComboBoxList(object sender, EventArgs e)
        {
            ComPortNames = SerialPort.GetPortNames().ToList();
        }
        /// <summary>
        /// The port changes only when the name really changes and is a known key; an unknown name
        /// keeps the current port.
        /// </summary>
        public string SelectedModem
        {
            get
            {
                return model.ModemName;
            }
            set
            {
                if (model.ModemName != value)
                {
                    model.ModemName = value;
                    if (value != null && modemsDict.TryGetValue(value, out string port))
                    {
                        PortName = port;
                    }
                }
                OnPropertyChanged("SelectedModem");
            }
        }

        RelayCommand _DeterminateModem;

        public RelayCommand DeterminateModemCommand
        {
            get
            {
                return _DeterminateModem ??
                    (_DeterminateModem = new RelayCommand(obj =>
                    {
                        FillConnectedModemsNportsComboboxes();
                    }));
            }
        }

        ObservableCollection<string> _Modems = new ObservableCollection<string>();

        public ObservableCollection<string> Modems
        {
            get
            {
                return _Modems;
            }

            set
            {
                _Modems = value;
                OnPropertyChanged("Modems");
            }
        }


        /// <summary>
        /// Lists only modems whose port is present now, at most one per port, and leaves the
        /// selection alone.
        /// </summary>
        private void FillModemOnCreate()
        {
			MatchPortsToModems();

			foreach (var key in modemToPort.Keys)
			{
                try
                {
					if (modemToPort.TryGetValue(key, out string val))
					{
						// If the key (port name) is in the list of port names returned by Available Port..
						if (SerialPort.GetPortNames().Contains(key))
						{
							Modems.Add(val);
						}
					}
				}
                catch
                {
                    // Do nothing
                }
                
			}
		}

        /// <summary>
        /// Both maps are recreated because MatchPortsToModems clears only modemToPort; a stale
        /// modemsDict would rename the same modem to "Modem1" on each rescan.
        /// </summary>
        private void FillConnectedModemsNportsComboboxes()
        {
            modemToPort = new Dictionary<string, string>();
            modemsDict = new Dictionary<string, string>();
			modemsDict.Clear();

            Modems.Clear();

            MatchPortsToModems();
            
			foreach (var key in modemToPort.Keys)
            {
                try
                {
					if (modemToPort.TryGetValue(key, out string val))
                    {
                        // If the key (port name) is in the list of port names returned by Available Port..
						if (SerialPort.GetPortNames().Contains(key))
                        {
							Modems.Add(val);
                        }
                    }
				}    
                catch
                {

                }
                
            }
			// Picking the first entry also updates PortName through SelectedModem when the name
			// differs; an empty result leaves the selection as it was.
			if (Modems.Count != 0)
			{
				SelectedModem = Modems[0];
			}
		}

        /// <summary>
        /// Reads each device subkey's AttachedTo (port) and Model values; a subkey without either is
        /// skipped. Any exception ends the scan silently and keeps the entries read so far, for
        /// example a missing key.
        /// </summary>
        private void MatchPortsToModems()
        {
			try
			{
				modemToPort.Clear();   // Clear port/modem dictionary

				var subKey =
					Microsoft.Win32.Registry.LocalMachine
						.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Class\\{4D36E96D-E325-11CE-BFC1-08002BE10318}");

				var subkeyz = subKey.GetSubKeyNames();

				string ports;
				string modems;

				foreach (string subKeyName in subkeyz)
				{
					// Enumeration stops here, so subkeys listed after "Properties" are never read.
					if (subKeyName == "Properties")
						break;

					subKey =
						Microsoft.Win32.Registry.LocalMachine
							.OpenSubKey($"SYSTEM\\CurrentControlSet\\Control\\Class\\{{4D36E96D-E325-11CE-BFC1-08002BE10318}}\\{subKeyName}");
					ports = subKey.GetValue("AttachedTo")?.ToString();
					modems = subKey.GetValue("Model")?.ToString();
					if (ports == null || modems == null)
						continue;
					while (modemsDict.ContainsKey(modems))
					{
						modems += '1';
					}
					modemsDict.Add(modems, ports);
					// A second modem on an already-known port goes into modemsDict but not
					// modemToPort, so it is not shown in Modems.
					if (!modemToPort.ContainsKey(ports))
						modemToPort.Add(ports, modems);
				}
				subKey.Close();
			}
            catch
            {
                // Do nothing
            }
		}
    }
}
