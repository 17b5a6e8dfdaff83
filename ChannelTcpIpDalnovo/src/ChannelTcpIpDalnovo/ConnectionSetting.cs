/*
 * Holds settings bytes for JSON serialization; the serializer skips DllPath.
 */
using Newtonsoft.Json;

namespace ChannelTcpIpDalnovo
{
    public class ConnectionSetting
    {
        public byte[] DalnovoDllSettings { get; set; }

        [JsonIgnore]
        public string DllPath { get; set; }
    }
}
