/*
 * Holds the modem channel's serial port, baud rate and SMS storage settings, which are saved as
 * JSON. Timeout is left out of the JSON, so it is 300 after every load.
 */
using Newtonsoft.Json;

namespace MasterSimChannel
{
    public enum SmsStorageType
    {
        Sim,
        Modem
    };

    public class GsmModemConnectionSetting
    {
        public string ComPort { get; set; } = "COM1";

        public int BaudRate { get; set; } = 9600;

        public int WaiteResponse { get; set; } = 60;

        [JsonIgnore]
        public int Timeout { get; set; } = 300;

        public GsmModemConnectionSetting()
        {
            Timeout = 300;
        }

        public string ModemName { get; set; } = string.Empty;

        /// <summary>
        /// With no value set this is Sim, the first enum member.
        /// </summary>
        public SmsStorageType Storage { get; set; }

    }
}
