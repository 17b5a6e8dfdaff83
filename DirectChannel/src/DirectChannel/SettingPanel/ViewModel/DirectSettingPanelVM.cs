/*
 * View model that binds a direct serial connection settings panel to a DirectConnectionSetting
 * object. Most properties read and write the model directly and raise a change notification.
 * Integer properties cast to and from the ProtocolType, CommProf and SecureLevel enums, so any
 * index bound to them follows enum order. Setting the protocol or security level also toggles
 * which input groups are visible, and Cas forces Gmac security. COM port names are read from the
 * system at construction and again on each UpdateComboBoxList call.
 */
using MVVMSupport;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows;
using ResourcesLib;
using DirectChannel;
using System.Collections.ObjectModel;
using System;


namespace DirectChannel.SettingPanel.ViewModel
{
	public class DirectSettingPanelVM : ViewModelBaseWithValidate
	{
		private DirectConnectionSetting model;
		public ObservableCollection<string> ComPortNames { get; set; } = new ObservableCollection<string>();
		
		public DirectSettingPanelVM(DirectConnectionSetting setting)
		{
			// The setting object is held, not copied, so every setter edits it directly.
			model = setting;

			ComPortNames.Clear();
			foreach (string portName in SerialPort.GetPortNames())
			{
				ComPortNames.Add(portName);
			}			

			// Selects the stored protocol and sets the Mek/Spds visibility. Visibility fields start
			// as Visible (enum value 0) until a setter changes them.
			MeterProtType = (int)model.Protocol;
			MeterCommProf = (int)model.CommProf;
			// This runs after MeterProtType, so for Cas the model already holds Gmac and this call
			// only sets the Gmac/High visibility.
			MeterSecure = (int)model.SecureLevel;
		}

		public string MekPassword
		{
			get { return model.Password; }
			set
			{
				model.Password = value;
				OnPropertyChanged("MekPassword");
			}
		}

		public List<string> MeterPorts
		{
			get
			{
				// A new list is built on each get, with the localized automatic entry at index 0
				// ahead of three fixed COM names.
				return new List<string> {ResourcesLib.Properties.Resources.LangMeterPort_Auto, "COM1", "COM2", "COM3" };
			}
		}

		public List<int> BaudRateCaption
		{
			get
			{
				// A fixed list of standard baud rates from 300 to 115200.
				return new List<int> {300, 600, 1200, 2400, 4800, 9600, 14400, 19200, 38400, 57600, 115200 };
			}
		}

		public void UpdateComboBoxList(object sender, EventArgs e)
		{
			// The collection is replaced rather than refilled, so the notification below is what
			// makes bindings pick up the new instance.
			ComPortNames = new ObservableCollection<string>(SerialPort.GetPortNames());
			OnPropertyChanged("ComPortNames");
		}

		public int BaudRate
		{
			get { return model.BaudRate; }
			set
			{
				model.BaudRate = value;
				OnPropertyChanged("BaudRate");
			}
		}
		public string PortName
		{
			get { return model.ComPort; }
			set
			{
				model.ComPort = value;
				OnPropertyChanged("PortName");
			}
		}
		public int MeterPortIndex
		{
			get { return model.DirectPort; }
			set
			{
				model.DirectPort = value;
				OnPropertyChanged("MeterPortIndex");
			}
		}

		public int MeterProtType
		{
			get { return (int)model.Protocol; }
			set
			{
				// The cast does not check range; a value outside 0 to 3 matches no case, and the
				// visibilities keep their last values.
				model.Protocol = (ProtocolType)value;

				switch (model.Protocol)
				{
				case ProtocolType.Mek:
					MekVisibility = Visibility.Visible;
					SpdsVisibility = Visibility.Collapsed;
					break;
				// Smp shows the same fields as Mek.
				case ProtocolType.Smp:
					MekVisibility = Visibility.Visible;
					SpdsVisibility = Visibility.Collapsed;
					break;
				// Mek and Smp leave SecureVisibility unchanged, so only Spds and Cas set it.
				case ProtocolType.Spds:
					MekVisibility = Visibility.Collapsed;
					SpdsVisibility = Visibility.Visible;
					SecureVisibility = Visibility.Visible;
					break;
				case ProtocolType.Cas:
					MekVisibility = Visibility.Collapsed;
					SpdsVisibility = Visibility.Visible;
					// This goes through the MeterSecure setter rather than the model so that the
					// Gmac/High visibilities update too.
					MeterSecure = (int)SecureLevel.Gmac;
					SecureVisibility = Visibility.Collapsed;
					break;
				}
				OnPropertyChanged("MeterProtType");
			}
		}

		public int MeterCommProf
		{
			get { return (int)model.CommProf; }
			set
			{
				// Changing the profile has no effect on visibility.
				model.CommProf = (CommProf)value;
				OnPropertyChanged("MeterCommProf");
			}
		}

		/// <summary>
		/// This starts as Visible, enum value 0, until the protocol setter assigns it.
		/// </summary>
		private Visibility _MekVisibility;
		public Visibility MekVisibility
		{
			get => _MekVisibility;
			set
			{
				_MekVisibility = value;
				OnPropertyChanged("MekVisibility");
			}
		}

		private Visibility _SpdsVisibility;
		public Visibility SpdsVisibility
		{
			get => _SpdsVisibility;
			set
			{
				_SpdsVisibility = value;
				OnPropertyChanged("SpdsVisibility");
			}
		}

		public int MeterSecure
		{
			get { return (int)model.SecureLevel; }
			set
			{
				model.SecureLevel = (SecureLevel)value;

				// As with the protocol, a value outside the enum matches no case and the
				// visibilities stay unchanged.
				switch (model.SecureLevel)
				{
				case SecureLevel.High:
					GmacVisibility = Visibility.Collapsed;
					HighVisibility = Visibility.Visible;
					break;
				case SecureLevel.Gmac:
					GmacVisibility = Visibility.Visible;
					HighVisibility = Visibility.Collapsed;
					break;
				}

				OnPropertyChanged("MeterSecure");
			}
		}

		public int Address
		{
			get { return model.Addr; }
			set
			{
				model.Addr = value;
				OnPropertyChanged("Address");
			}
		}
		public string SpdsPass
		{
			get { return model.PasswordSpds; }
			set
			{
				model.PasswordSpds = value;
				OnPropertyChanged("SpdsPass");
			}
		}

		public string KeyCrypt
		{
			get { return model.KeyCrypt; }
			set
			{
				model.KeyCrypt = value;
				OnPropertyChanged("KeyCrypt");
			}
		}

		public string KeyAuth
		{
			get { return model.KeyAuth; }
			set
			{
				model.KeyAuth = value;
				OnPropertyChanged("KeyAuth");
			}
		}


		private Visibility _GmacVisibility;
		public Visibility GmacVisibility
		{
			get => _GmacVisibility; 
			set
			{
				_GmacVisibility = value;
				OnPropertyChanged("GmacVisibility");	
			}
		}

		private Visibility _HighVisibility;
		public Visibility HighVisibility
		{
			get => _HighVisibility; 
			set
			{
				_HighVisibility = value;
				OnPropertyChanged("HighVisibility");	
			}
		}

		/// <summary>
		/// Only the Spds and Cas cases change this.
		/// </summary>
		private Visibility _SecureVisibility;
		public Visibility SecureVisibility
		{
			get => _SecureVisibility; 
			set
			{
				_SecureVisibility = value;
				OnPropertyChanged("SecureVisibility");	
			}
		}
	}
}
