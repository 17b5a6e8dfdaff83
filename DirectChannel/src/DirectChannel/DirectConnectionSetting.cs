/*
 * Settings for a direct serial connection: port and line format, timing values, credentials and
 * security options. Defaults give COM1, 9600 baud, 8 data bits, one stop bit and DTR on. Parity
 * starts at None, the other enums at their zero value, and PasswordSpds, KeyCrypt and KeyAuth at
 * null.
 */
namespace DirectChannel
{
    public class DirectConnectionSetting
    {
        public string ComPort { get; set; } = "COM1";
        public int BaudRate { get; set; } = 9600;

        public int WaiteResponse { get; set; } = 60;

        public int Timeout { get; set; } = 300;

        public int DirectPort { get; set; } = 1;

        public string Password { get; set; } = "777777"; 

        public System.IO.Ports.StopBits StopBits { get; set; } = System.IO.Ports.StopBits.One;
        public System.IO.Ports.Parity Parity { get; set; }
        public int DataBits { get; set; } = 8;

        public ProtocolType Protocol { get; set; }

        public bool DtrEnable { get; set; } = true;

        public CommProf CommProf { get; set; }

        public SecureLevel SecureLevel { get; set; }

        public string PasswordSpds { get; set; }

        public string KeyCrypt { get; set; }

        public string KeyAuth { get; set; }

        public int Addr { get; set; } = 0x10;
    }

}
