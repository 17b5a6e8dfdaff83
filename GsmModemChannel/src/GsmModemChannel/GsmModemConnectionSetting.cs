/*
 * Holds the GSM modem channel's settings, which the channel stores as JSON and passes to its
 * settings panels; a fresh instance carries the defaults used when no file is loaded.
 */
using System.Collections.ObjectModel;
using ChannelBase;
using Newtonsoft.Json;

namespace GsmModemChannel
{
    public class GsmModemConnectionSetting
    {
        public bool DebugTextSend = false;

        public GsmModemConnectionSetting()
        {
            Timeout = 300;
            PhoneNumbers = new ObservableCollection<NumberClass>();
        }
        public string ComPort { get; set; } = "COM1";
        public int BaudRate { get; set; } = 9600;
        /// <summary>
        /// Seconds, as text; Open requires an integer in 10..600, and the reply wait uses it only
        /// when WaitInterval is Seconds.
        /// </summary>
        public string WaiteResponse { get; set; } = "60";
        /// <summary>
        /// JsonIgnore keeps it out of the file, so after loading it holds 300 from the initializer.
        /// </summary>
        [JsonIgnore]public int Timeout { get; set; } = 300;

        public WaitIntervalType WaitInterval { get; set; } = WaitIntervalType.Infinite;
        public string ModemName { get; set; } = string.Empty;
        public string SmsCenterString = "00";
        public SmsStorageType Storage { get; set; }

        public ObservableCollection<NumberClass> PhoneNumbers { get; set; }
 
    }
}
