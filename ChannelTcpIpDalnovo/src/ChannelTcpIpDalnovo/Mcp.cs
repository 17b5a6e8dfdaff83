/*
 * Builds and checks frames that start and end with 0xC0 and carry a 16-bit CRC from NeroCrc16.
 * MCP_for_NB wraps a settings payload in a fixed 23-byte header, first turning it from ASCII hex
 * text into bytes when it looks like hex. It then appends the CRC and an end marker.
 * MCP_ParsePacket_CmdWrite checks a received frame's markers, header bytes, status, CRC and
 * command code. It returns the payload as ASCII text, or an error string on the first failed
 * check. Both compute the CRC over bytes from index 1 up to the CRC field, then feed two zero
 * bytes.
 */
using System;
using System.Text;

namespace ChannelTcpIpDalnovo
{
    public static class Mcp
    {
        /// <summary>
        /// Shifts each bit of data2 into the low end of the register, most significant bit first.
        /// When the bit leaving the top is 1, it XORs in 0x8005. Because data enters at the low
        /// end, callers feed two zero bytes afterwards to push the last 16 data bits through.
        /// </summary>
        public static UInt16 NeroCrc16(byte data2, UInt16 rrr)
        {
            byte i;
            int iii = data2;
            UInt16 crc = rrr;
            for (i = 0; i < 8; i++)
            {
                if ((crc & 0x8000) == 0x8000)
                {
                    crc = (UInt16)(crc << 1);
                    if ((iii & 0x80) == 0x80)
                        crc = (UInt16)(crc | 1);
                    crc = (UInt16)(crc ^ 0x8005);

                }
                else
                {
                    crc = (UInt16)(crc << 1);
                    if ((iii & 0x80) == 0x80)
                        crc = (UInt16)(crc | 1);
                }
                iii = iii << 1;
            }
            return (crc);
        }
        
        public static byte[] MCP_for_NB(byte[] settings_msg)
        {
            byte[] need_msg;
            // Input counts as ASCII hex text only when it starts with "01" and has an even length;
            // otherwise its bytes are framed as they are.
            if (settings_msg[0] == 0xff || settings_msg[0] != 0x30 || settings_msg[1] != 0x31 || settings_msg.Length % 2 != 0)
            {
                need_msg = settings_msg;
            }
            else
            {
                need_msg = new byte[settings_msg.Length / 2];
                for (int i = 0; i < need_msg.Length; i++)
                {
                    // Uppercase hex digits drop by 7 more after subtracting '0': 'F' (0x46) gives
                    // 22, then 15, so "3F" becomes 3*16+15 = 63.
                    int val1 = settings_msg[i * 2] - 0x30;
                    if (val1 > 9)
                    {
                        val1 = val1 - 7;
                    }
                    int val2 = settings_msg[i * 2 + 1] - 0x30;
                    if (val2 > 9)
                    {
                        val2 = val2 - 7;
                    }
                    need_msg[i] = (byte)(val1 * 16 + val2);
                }
            }

            // data_length counts the payload plus the trailing zero written below. The frame has
            // 23 header bytes, that data, 2 CRC bytes and the end marker: a 4-byte payload gives
            // data_length 5, pkt_length 20 and a 31-byte frame.
            int data_length = need_msg.Length + 1;
            int pkt_length = data_length + 15;

            byte[] retval = new byte[data_length + 26];
            retval[0] = 0xc0;
            retval[1] = 0x07;
            retval[2] = 0x01;
            retval[3] = 0x11;
            retval[4] = 0x00;
            retval[5] = 0x00;
            retval[6] = 0x00;
            retval[7] = 0x00;
            // Both length fields are stored low byte first.
            retval[8] = (byte)(pkt_length & 0xff);
            retval[9] = (byte)(pkt_length >>8) ;
            retval[10] = 0x00;
            retval[11] = 0x00;
            retval[12] = 0x00;
            retval[13] = 0x00;
            // Bytes 14 and 15 hold the command code that the parser checks for in replies.
            retval[14] = 0x05;
            retval[15] = 0x03;
            retval[16] = 0x00;
            retval[17] = 0xC8;
            retval[18] = 0x00;
            retval[19] = 0x00;
            retval[20] = 0x00;
            retval[21] = (byte)(data_length & 0xff);
            retval[22] = (byte)(data_length>>8);

            for (int i = 0; i < need_msg.Length; i++)
            {
                retval[i + 23] = need_msg[i];
            }

            retval[data_length + 22] = 0x00;

            UInt16 cras = 0x0000;
            // The start marker at index 0 is left out of the CRC.
            for (int i = 0x01; i < data_length + 23; i++)
            {
                cras = NeroCrc16(retval[i], cras);
            }
            cras = NeroCrc16(0, cras);
            cras = NeroCrc16(0, cras);

            // The CRC is stored low byte first, matching the comparison order in the parser.
            retval[data_length + 23] = (byte)(cras & 0xff);
            retval[data_length + 24] = (byte)(cras >>8) ;
            retval[data_length + 25] = 0xc0;

            return retval;
        }

        public static string MCP_ParsePacket_CmdWrite(byte[] msg)
        {
            int msglength = msg.Length;
            if (msg[0] != 0xc0)
                return ("MCP protocol Error");
            if (msg[1] != 0x07)
                return ("MCP protocol Error");
            if (msg[2] != 0x01)
                return ("MCP protocol Error");
            if (msg[msglength - 1] != 0xc0)
                return ("MCP protocol Error");
            // A reply must carry 0xFF in bytes 4-7, where outgoing frames carry zeros.
            if (msg[4] != 0xff)
                return ("MCP protocol Error");
            if (msg[5] != 0xff)
                return ("MCP protocol Error");
            if (msg[6] != 0xff)
                return ("MCP protocol Error");
            if (msg[7] != 0xff)
                return ("MCP protocol Error");
            // A status byte of 0x07 five from the end is an error unless the next byte is zero.
            if (msg[msglength - 5] == 0x07 && msg[msglength - 4] != 0x00)
                return ("MCP Error in answer");

            ///// Check crc of received packet
            UInt16 crc = 0x0000;
            for (int i = 0x01; i < msglength - 3; i++)
            {
                crc = NeroCrc16(msg[i], crc);
            }
            crc = NeroCrc16(0, crc);
            crc = NeroCrc16(0, crc);

            if (msg[msglength - 3] != (crc & 0xff))
                return ("MCP crc Error");
            if (msg[msglength - 2] != (crc >>8))
                return ("MCP crc Error");

            if (msg[14] != 0x05 || msg[15] != 0x03)
                return ("MCP wrong command");

            // Drops 17 leading bytes, the 2 CRC bytes and the end marker; a 31-byte reply yields
            // 11 bytes, taken from index 17 through 27.
            byte[] retval = new byte[msglength - 20];
            for (int i = 0; i < msglength - 20; i++)
            {
                retval[i] = msg[i + 17];
            }
            // Encoding.ASCII turns any byte above 0x7F into '?'.
            return Encoding.ASCII.GetString(retval);
        }
    }
}
