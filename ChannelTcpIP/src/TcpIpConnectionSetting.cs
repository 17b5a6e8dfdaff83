/*
 * Holds TCP/IP connection parameters, with defaults of port 8000, an empty address and a wait time
 * of 20.
 */
namespace ChannelTcpIP
{
    public class TcpIpConnectionSetting
    {
        public int Port { get; set; } = 8000;
        public string Ip { get; set; } = string.Empty;
        public int WaitResponceTime { get; set; } = 20;
    }
}
