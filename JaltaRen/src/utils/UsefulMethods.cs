/*
 * Provides bit-field helpers for integers, a bitwise CRC-16, and the building of a settings
 * message into an MCP frame. It also checks a reply frame and maps product codes and placeholder
 * phone numbers to module type strings. MCP_for_NB and MCP_ParsePacket_CmdWrite both chain
 * NeroCrc16 from 0 and then feed two zero bytes, so the check on a reply follows the same rule as
 * the sum written on send. The module type constants tie GetModuleType, GainFakePhoneNumb and
 * GainModuleTypeFromFakePhoneNumb together. The first GetModuleType overload also searches
 * JsonLoader.FileNameAndShowName for them.
 */
using ResourcesLib.Properties;
using ModulLib;
using JaltaRen.utils.Localizaton;
using System;
using System.Collections.Generic;

namespace JaltaRen.utils
{
    public static class UsefulMethods
    {
        public const string MODULE_TYPE_GSM_1 = "GSM I";
        public const string MODULE_TYPE_GSM_2 = "GSM II";
        public const string MODULE_TYPE_GSM_4 = "GSM IV";
        public const string MODULE_TYPE_NB_IOT = "Nb_IoT";
        public const string MODULE_TYPE_NB_IOT_2G = "Nb_IoT_2G";
        public const string MODULE_TYPE_NB_IOT_2G_8611 = "Nb_IoT_2G_8611";

        /// <summary>
        /// Display names: MODULE_TYPE_GSM_2_SHOW has the same text as MODULE_TYPE_GSM_2, so
        /// matching on either finds the same entries.
        /// </summary>
        public const string MODULE_TYPE_GSM_2_SHOW = "GSM II";
        public const string MODULE_TYPE_GSM_4_SHOW = "GSM + 4G LTE";
        public const string MODULE_TYPE_NB_IOT_SHOW = "NB-IoT";
        public const string MODULE_TYPE_NB_IOT_2G_SHOW = "NB-IoT + GSM (2G)";


        /// <summary>
        /// Tests bit pos of b, counting from 0 at the least significant bit: IsBitSet(5, 2) is
        /// true, since 5 is binary 101. C# takes the shift count modulo 32, so pos 32 tests bit 0.
        /// </summary>
        public static bool IsBitSet(Int32 b, Int32 pos)
        {
            return (b & (1 << pos)) != 0;
        }

        /// <summary>
        /// Returns length bits of source starting at bit position, moved down to bit 0. For
        /// example, GetBitFrame(0xABCD, 4, 8) shifts to 0xABC and masks with uint.MaxValue &gt;&gt;
        /// 24 = 0xFF, giving 0xBC. With length 0 the shift count 32 wraps to 0, so the whole
        /// shifted value is returned.
        /// </summary>
        public static uint GetBitFrame(uint source, int position, int length)
        {
            return (source >> position) & (uint.MaxValue >> (32 - length));
        }

        /// <summary>
        /// ORs mask into source at bit position without clearing the field first: SetBitFrame(0x01,
        /// 4, 0x3) gives 0x31, and bits already set there stay set.
        /// </summary>
        public static uint SetBitFrame(uint source, int position, uint mask)
        {
            return (source | (mask << position));
        }

        /// <summary>
        /// Feeds one byte into a running CRC-16 with polynomial 0x8005; callers start from 0 and
        /// chain the result. Data bits enter most significant first at bit 0 of the register, so a
        /// message bit leaves the top only after 16 more shifts, which is why the packet methods
        /// add two zero bytes. Example: NeroCrc16(0x80, 0) gives 0x0080.
        /// </summary>
        public static ushort NeroCrc16(byte data2, ushort rrr)
        {
            byte f;
            int newdata = data2;
            ushort crc16 = rrr;

            for (f = 0; f < 8; f++)
            {
                // The top bit is tested before the shift because the ushort shift drops it; when
                // it was set, 0x8005 is XORed in after the data bit is placed.
                if ((crc16 & 0x8000) == 0x8000)
                {
                    crc16 <<= 1;
                    if ((newdata & 0x80) == 0x80)
                        crc16 |= 0x0001;
                    crc16 ^= 0x8005;
                }
                else
                {
                    crc16 <<= 1;
                    if ((newdata & 0x80) == 0x80)
                        crc16 |= 0x0001;
                }
                // Only bit 7 of newdata is tested, and on pass f it holds bit 7 - f of the input
                // byte.
                newdata <<= 1;
            }
            return (crc16);
        }

        /// <summary>
        /// Frames a message as 0xC0, a fixed header, the body, a zero byte, the CRC low byte first,
        /// and a closing 0xC0. With a three-byte body, len is 4 and sz is 19, giving a 30-byte
        /// frame: body at 23..25, zero at 26, CRC at 27..28, and 0xC0 at 29. An empty array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static byte[] MCP_for_NB(byte[] settings_msg)
        {
            byte[] data;

            // Text starting with ASCII "01" and of even length is treated as hex characters and
            // packed two per byte; anything else is framed as raw bytes.
            if ((settings_msg[0] != 0x01) && (settings_msg[0] == 0x30) && (settings_msg[1] == 0x31) && (settings_msg.Length % 2 == 0))
            {

                data = new byte[settings_msg.Length / 2];
                for (int i = 0; i < data.Length; i++)
                {
                    int q;
                    int r;
                    // A character minus '0' gives 0..9 for digits, and subtracting 7 more maps
                    // uppercase 'A'..'F' to 10..15, so "01A5" becomes 0x01, 0xA5.
                    q = settings_msg[i * 2] - 0x30;
                    if (q > 9)
                    {
                        q = q - 7;
                    }
                    r = settings_msg[i * 2 + 1] - 0x30;
                    if (r > 9)
                    {
                        r = r - 7;
                    }
                    data[i] = (byte)(q * 16 + r);
                }
            }
            else
            {
                data = settings_msg;
            }
            int len;
            int sz;
            byte[] Content;
            ushort crc16;
            // len counts the body plus the zero byte after it; sz is stored little-endian at bytes
            // 8..9, keeping only its low 16 bits.
            len = data.Length + 1;
            sz = len + 15;

            Content = new byte[len + 26];
            Content[0] = 0xc0; // 14 MCP 192
            Content[1] = 0x07; // 14 MCP 16 64
            Content[2] = 0x01; // 14 MCP 16 2
            Content[3] = 0x11; // 14 MCP 16 17

            Content[4] = 0x00; // 14 MCP32 0
            Content[5] = 0x00; // 14 MCP32 0
            Content[6] = 0x00; // 14 MCP32 0
            Content[7] = 0x00; // 14 MCP32 0

            Content[8] = (byte)(sz & 0xFF);
            Content[9] = (byte)(sz >> 8);

            Content[10] = 0x00; //  14 MCP32 0
            Content[11] = 0x00; //  14 MCP32 0
            Content[12] = 0x00; //  14 MCP32 0
            Content[13] = 0x00; //  14 MCP32 0

            Content[14] = 0x05; //  14 MCP16  5     сервер->объект ;   объект->сервер
            Content[15] = 0x03; //  14 MCP16  3

            Content[16] = 0x00; //4  MCP_END:8  0    end &  CRC16
            Content[17] = 0xc8; //4  MCP_END:8  200

            Content[18] = 0x00; //4  MCP_END:8  0
            Content[19] = 0x00; //4  MCP_END:8  0
            Content[20] = 0x00; //4  MCP_END:8  0

            Content[21] = (byte)(len & 0xFF); //4  MCP_END:32  len  little-endian = младший вперед
            Content[22] = (byte)(len >> 8); //4  MCP_END:32  len

            //  body
            for (int i = 0; i < data.Length; i++)
            {
                Content[23 + i] = data[i];
            }

            //   end  
            Content[22 + len] = 0x00; //:32 0

            crc16 = 0;
            // Covers bytes 1 through 22 + len: everything after the opening 0xC0 up to and
            // including the trailing zero.
            for (int i = 1; i < len + 23; i++) //  CRC16   Content[1]     
            {
                crc16 = NeroCrc16(Content[i], crc16);

            }

            // These two zero bytes push the last message bits through the register; the reply
            // check does the same.
            crc16 = NeroCrc16(0x00, crc16);//     DATA (   eop)
            crc16 = NeroCrc16(0x00, crc16);
            Content[23 + len] = (byte)(crc16 & 0xFF);
            Content[24 + len] = (byte)(crc16 >> 8);

            Content[25 + len] = 0xc0;

            return Content;
        }

        /// <summary>
        /// Returns the payload of a reply frame as ASCII text, or one of four fixed error strings.
        /// The checks run in order: delimiters and header bytes, 0xFF at 4..7, the error flag, the
        /// CRC, and finally the command bytes 14..15.
        /// </summary>
        public static string MCP_ParsePacket_CmdWrite(byte[] msg)
        {
            int len = msg.Length;

            if (msg[0] != 0xc0)
            {
                return "MCP protocol Error";
            }; // 14 MCP 192
            if (msg[1] != 0x07)
            {
                return "MCP protocol Error";
            }; // 14 MCP 16 64
            if (msg[2] != 0x01)
            {
                return "MCP protocol Error";
            }; // 14 MCP 16 2 cmd read 3 cmd write

            if (msg[len - 1] != 0xc0)
            {
                return "MCP protocol Error";
            };//  192

            if (msg[4] != 0xff)
            {
                return "MCP protocol Error";
            }; // 1  MCP32  Event(0xFFFFFFFF)
            if (msg[5] != 0xff)
            {
                return "MCP protocol Error";
            };
            if (msg[6] != 0xff)
            {
                return "MCP protocol Error";
            };
            if (msg[7] != 0xff)
            {
                return "MCP protocol Error";
            };

            // A 0x07 five bytes from the end followed by a non-zero byte is reported as an error
            // reply, before the CRC is checked.
            if (msg[len - 5] == 0x07 && msg[len - 4] != 0)
            {
                return "MCP Error in answer";
            }

            ushort crc16 = 0;
            // Sums bytes 1 through len - 4 plus two zeros, then compares low byte first against
            // msg[len - 3] and msg[len - 2].
            for (int i = 1; i < len - 3; i++) //  CRC16   Content[1]     
            {
                crc16 = NeroCrc16(msg[i], crc16);
            }

            crc16 = NeroCrc16(0x00, crc16);
            crc16 = NeroCrc16(0x00, crc16);

            if (msg[len - 3] != (byte)(crc16 & 0xFF))
            {
                return "MCP crc Error";
            }
            if (msg[len - 2] != (byte)(crc16 >> 8))
            {
                return "MCP crc Error";
            }

            if (msg[14] != 0x05 || msg[15] != 0x03)
            {
                return "MCP wrong command";
            }

            // The payload is msg[17] through msg[len - 4]; a 30-byte frame gives 10 bytes.
            // Encoding.ASCII turns bytes above 0x7F into '?'.
            byte[] m = new byte[len - 20];
            for (int i = 0; i < len - 20; i++)
            {
                m[i] = msg[i + 17];
            }
            return System.Text.Encoding.ASCII.GetString(m);
        }

        /// <summary>
        /// Maps the product code in v2 to the key of a JsonLoader.FileNameAndShowName entry whose
        /// Value.Item2 equals the matching module type. An empty string results from non-numeric
        /// v2, an unlisted code, 8410, 8414, or no matching entry.
        /// </summary>
        public static string GetModuleType(string v2, string v3, string CurrentModelName)
        {
            int product = -1;
            if (int.TryParse(v2, out product))
            {
                switch (product)
                {
                    case 8410: // изделие пельмень
                        return String.Empty;
                    case 8411: // gsm модем
                    case 8412: // RS-485 + GSM           
                    case 8413: // Ethernet + RS-485 + GSM
                    case 8416: // CAN +RS-485 + GSM
                    case 8417: // CAN +RS-485 + Ethernet +GSM

                        // Codes 8411, 8412, 8413, 8416, 8417 and 8611 all search for "GSM II" and
                        // return the first match.
                        foreach (var fsName in JsonLoader.FileNameAndShowName)
                        {
                            if (fsName.Value.Item2 == MODULE_TYPE_GSM_2_SHOW)
                                return fsName.Key;
                        }

                        return String.Empty;

                    case 8414: // изделие термометр

                        return String.Empty;
                    case 8415: // NB-IoT 
                        {

                            string fileName = string.Empty;
                            // This loop does not stop at a match, so the last entry equal to
                            // Nb_IoT wins.
                            foreach (var fsName in JsonLoader.FileNameAndShowName)
                            {
                                if (fsName.Value.Item2 == MODULE_TYPE_NB_IOT)
                                    fileName = fsName.Key;
                            }

                            return fileName;
                        }
                    case 8420: // GSM 4

                        foreach (var fsName in JsonLoader.FileNameAndShowName)
                        {
                            if (fsName.Value.Item2 == MODULE_TYPE_GSM_4)
                                return fsName.Key;
                        }

                        return String.Empty;
                    case 8610: // NB-IoT  2g


                        foreach (var fsName in JsonLoader.FileNameAndShowName)
                        {
                            if (fsName.Value.Item2 == MODULE_TYPE_NB_IOT_2G)
                                return fsName.Key;
                        }

                        return String.Empty;

                    case 8611: // gsm модем 2g

                        foreach (var fsName in JsonLoader.FileNameAndShowName)
                        {
                            if (fsName.Value.Item2 == MODULE_TYPE_GSM_2_SHOW)
                                return fsName.Key;
                        }

                        return String.Empty;
                    default:

                        return String.Empty;
                }
            }

            return String.Empty;
        }


        /// <summary>
        /// Uses the same code table as the overload above but returns the module type string
        /// itself, so it reads no loaded entries.
        /// </summary>
        public static string GetModuleType(string v2, string v3)
        {
            int product = -1;
            if (int.TryParse(v2, out product))
            {
                switch (product)
                {
                    case 8410: // изделие пельмень
                        return String.Empty;
                    case 8411: // gsm модем
                    case 8412: // RS-485 + GSM           
                    case 8413: // Ethernet + RS-485 + GSM
                    case 8416: // CAN +RS-485 + GSM
                    case 8417: // CAN +RS-485 + Ethernet +GSM
                        return MODULE_TYPE_GSM_2_SHOW;
                    case 8414: // изделие термометр

                        return String.Empty;

                    case 8415: // NB-IoT   
                        return MODULE_TYPE_NB_IOT;
                        
                    case 8420: // GSM 4                        
                        return MODULE_TYPE_GSM_4;
                        
                    case 8610: // NB-IoT  2g                             
                        return MODULE_TYPE_NB_IOT_2G;
                        
                    case 8611: // gsm модем 2g                        
                        return MODULE_TYPE_GSM_2_SHOW;
                     
                    default:
                        return String.Empty;
                }
            }

            return String.Empty;
        }


        /// <summary>
        /// Reverses GainFakePhoneNumb for its five numbers; any other number returns
        /// CurrentModuleType. GainModuleTypeFromFakePhoneNumb(GainFakePhoneNumb(t), t) therefore
        /// gives back t for every t.
        /// </summary>
        public static string GainModuleTypeFromFakePhoneNumb(string numb, string CurrentModuleType)
        {
            switch (numb)
            {
                case "+71234567891":
                    return MODULE_TYPE_GSM_2;

                case "+71234567894":
                    return MODULE_TYPE_GSM_4;

                case "+71234567893":
                    return MODULE_TYPE_NB_IOT;

                case "+71234567895":
                    return MODULE_TYPE_NB_IOT_2G;

                case "+71234567896":
                    return MODULE_TYPE_NB_IOT_2G_8611;

                default:
                    return CurrentModuleType;
            }
        }

        /// <summary>
        /// Each of the five known module types gets its own placeholder number; any other value,
        /// such as MODULE_TYPE_GSM_1 or a display name, gets one shared fallback.
        /// </summary>
        public static string GainFakePhoneNumb(string CurrentModuleType)
        {
            switch (CurrentModuleType)
            {
                case MODULE_TYPE_GSM_2:
                    return "+71234567891";
                case MODULE_TYPE_GSM_4:
                    return "+71234567894";
                case MODULE_TYPE_NB_IOT:
                    return "+71234567893";
                case MODULE_TYPE_NB_IOT_2G:
                    return "+71234567895";
                case MODULE_TYPE_NB_IOT_2G_8611:
                    return "+71234567896";
                default:
                    return "+71234567899";
            }
        }


        /// <summary>
        /// Display label for each message code. Each ParamHeaders value may appear only once, because a
        /// duplicate key throws TypeInitializationException on first use of UsefulMethods. The
        /// labels are read once, in the culture active at type initialisation.
        /// </summary>
        public static readonly Dictionary<byte, string> ParamsNames = new Dictionary<byte, string> {
               {(byte)ParamHeaders.NewPassword, Resources.Lang_NewPass},
                { (byte)ParamHeaders.Apn, Resources.Lang_Apn},
                { (byte)ParamHeaders.GprsUser, Resources.Lang_User},
                {(byte)ParamHeaders.GprsPassword, Resources.LangPsw },
                {(byte)ParamHeaders.IpOrDnsCommServ, Resources.Lang_CommServIPorDNS},
                {(byte)ParamHeaders.TcpPortCommServ, Resources.LangPort},
                {(byte)ParamHeaders.TimeReconnectToServ, Resources.Lang_TimeRecc},
                {(byte)ParamHeaders.TimeReinitialize, Resources.Lang_TimeReinit},
                {(byte)ParamHeaders.GsmModuleModeWork, Resources.Lang_ConnChannel},
                {(byte)ParamHeaders.Ntp, Resources.LangNtp},
                {(byte)ParamHeaders.Geo, "GEO"},
                {(byte)ParamHeaders.Monitoring, Resources.Lang_NarodMon},
                {(byte)ParamHeaders.UserPassword, Resources.Lang_UserPass},
                {(byte)ParamHeaders.UserPhoneNumber, Resources.Lang_UserNumb},
                {(byte)ParamHeaders.BalanceCheck, Resources.Lang_BalanceCheck},
                {(byte)ParamHeaders.AvtoInfo, Resources.LangAutoInfo},
                {(byte)ParamHeaders.NbIotModuleModeWork, Resources.Lang_ConnChannel}, //Строка подключения 
                {(byte)ParamHeaders.MqttLoader, Resources.Lang_MqttLoader},
                {(byte)ParamHeaders.HttpLoader, Resources.Lang_HttpLoader},
                {(byte)ParamHeaders.MqttClientSetting, Resources.Lang_MqttSetting},
                {(byte)ParamHeaders.NbIotNetType, Resources.Lang_NetWork },
                {(byte)ParamHeaders.GsmAuthType, Resources.Lang_AuthType },
                 {(byte)ParamHeaders.GsmCellularMode, Resources.Lang_CellularMode },
                  {(byte)ParamHeaders.GsmFrequencyBands, Resources.Lang_OperatingFreq },
                  {(byte)ParamHeaders.PdpContext, Resources.Lang_PdpContext }
        };
    }
}
