/*
 * Builds outgoing MCP frames and checks replies to a write command, using a CRC-16 that is
 * computed one bit at a time. MCP_for_NB can first turn ASCII hex text into bytes, then wraps the
 * payload in a fixed header with two little-endian length fields, a trailing zero byte, a CRC and
 * closing C0 markers. MCP_ParsePacket_CmdWrite checks the markers and fixed fields, recomputes the
 * CRC the same way and returns the reply body as ASCII text. Both methods run the CRC over every
 * byte between the opening C0 and the CRC bytes, then feed two extra zero bytes.
 */
using System.Text;

namespace ChannelTcpIP
{
    /// <summary>
    /// Класс для формирования пакетов протокола MCP
    /// </summary>
    public static class Mcp
    {
        /// <summary>
        ///Расчет контрольной суммы для протокола MCP
        /// </summary>
        /// <param name="data2">байт данных для контрольной суммы</param>
        /// <param name="rrr">исходный CRC</param>
        /// <returns></returns>
        static public ushort NeroCrc16(byte data2, ushort rrr)//data - входной байт, rrr - входной CRС. Функция выдает CRC.
        {
            ushort Polinom;
            ushort CRC;
            byte i;
            int data;

            // 32773 is 0x8005, the CRC-16 polynomial. Data bits are shifted into the low end of
            // the register, so callers must feed two zero bytes after the data to push the last 16
            // bits through.
            Polinom = 32773;
            data = data2;
            CRC = rrr;
            for (i = 0; i < 8; i++)
            {
                // If the top bit is set, it is shifted out and the polynomial is XORed in after
                // the next data bit has been inserted. Otherwise only the shift and the bit insert
                // happen.
                if ((CRC & 32768) == 32768)
                {
                    CRC = (ushort)(CRC << 1);
                    if ((data & 128) == 128) CRC = (ushort)(CRC | 1);
                    CRC = (ushort)(CRC ^ Polinom);
                }
                else
                {
                    CRC = (ushort)(CRC << 1);
                    if ((data & 128) == 128) CRC = (ushort)(CRC | 1);
                }
                // Moves the next data bit, taken from the most significant end first, into bit 7.
                data = (byte)(data << 1);
            }
            return CRC;
        }

        /// <summary>
        /// Преобразование пакета для MCP NB
        /// </summary>
        /// <param name="settings_msg">исходный пакет</param>
        /// <returns></returns>
        static public byte[] MCP_for_NB(byte[] settings_msg)
        {
            /* 
                кадр имеет вид {C0,07,01,11,00,00,00,00,L,L,00,00,00,00,P,P,00,C8,Msg[0],…Msg[N-1] , L2, L2, 00,CRC,CRC,C0}
            */
            byte[] msg;

            // Input that starts with the characters '0','1' and has even length is treated as hex
            // text, two characters per byte. Anything else is sent as is. An empty array throws
            // here, because index 0 is read before the length is checked.
            if (settings_msg[0] != 0x01 && settings_msg[0] == '0' && settings_msg.Length >= 2 && settings_msg[1] == '1' && settings_msg.Length % 2 == 0)
            {
                msg = new byte[settings_msg.Length / 2];
                for (int i_param = 0; i_param < msg.Length; i_param++)
                {
                    // '0'..'9' minus 48 gives 0..9, and 'A'..'F' minus 48 gives 17..22, so
                    // subtracting 7 gives 10..15. For example, "1F" gives 1*16+15 = 31.
                    int hex = (int)settings_msg[i_param * 2] - 48;
                    if (hex > 9) hex = hex - 7;
                    int dec = (int)settings_msg[i_param * 2 + 1] - 48;
                    if (dec > 9) dec = dec - 7;
                    msg[i_param] = (byte)(hex * 16 + dec);

                }
            }
            else
            {
                msg = settings_msg;
            }

            // For a 3-byte payload, Msg_N is 4 and MsgPayload_N is 19. The frame is 30 bytes: 23
            // header bytes, 4 payload-plus-zero bytes, 2 CRC bytes and the closing C0.
            int Msg_N = msg.Length + 1;     //+ 1 это из за добавки 00
            int MsgPayload_N = Msg_N + 15;
            byte[] MCP_frame = new byte[Msg_N + 26];

            MCP_frame[0] = 0xC0;
            MCP_frame[1] = 0x7;
            MCP_frame[2] = 0x1;
            MCP_frame[3] = 0x11;
            MCP_frame[4] = 0x0;
            MCP_frame[5] = 0;
            MCP_frame[6] = 0;
            MCP_frame[7] = 0;
            // Lengths are stored low byte first.
            MCP_frame[8] = (byte)(MsgPayload_N % 256);
            MCP_frame[9] = (byte)(MsgPayload_N / 256);
            MCP_frame[10] = 0;
            MCP_frame[11] = 0;
            MCP_frame[12] = 0;
            MCP_frame[13] = 0;
            MCP_frame[14] = 0x5;
            MCP_frame[15] = 0x3;
            MCP_frame[16] = 0x0;
            MCP_frame[17] = 0xC8;
            MCP_frame[18] = 0x0;
            MCP_frame[19] = 0x0;
            MCP_frame[20] = 0x0;
            MCP_frame[21] = (byte)(Msg_N % 256);
            MCP_frame[22] = (byte)(Msg_N / 256);

            for (int i = 0; i < msg.Length; i++) MCP_frame[23 + i] = msg[i];

            MCP_frame[Msg_N + 22] = 0; // добавка

            ushort crc = 0;

            // Starts at index 1 to skip the opening C0 and ends at the trailing zero. The two zero
            // bytes that follow flush the CRC register.
            for (int i = 1; i < Msg_N + 23; i++) crc = NeroCrc16(MCP_frame[i], crc);
            crc = NeroCrc16(0, crc);
            crc = NeroCrc16(0, crc);

            // The CRC is written low byte first, which is the same order the parser checks.
            MCP_frame[Msg_N + 23] = (byte)(crc & 0x00FF);
            MCP_frame[Msg_N + 24] = (byte)(crc >> 8);
            MCP_frame[Msg_N + 25] = 0xC0;

            return MCP_frame;
        }

        /// <summary>
        /// Парсинг ответа на ввод комманды
        /// </summary>
        /// <param name="msg">входной ответ</param>
        /// <returns></returns>
        static public string MCP_ParsePacket_CmdWrite(byte[] msg)
        {
            const int C0 = 0xC0;

            /*
             формат ответа для команды записи {C0 07 01 11 00 MAC_STA 00 00 L L 00 00 00 00 05 03 01 00 00 1 00 CRC CRC C0},
             а формат ошибки         {C0 07 01 11 00 MAC_STA 00 00 L L 00 00 00 00 85 03 01 00 00 1 00 07 00 CRC CRC C0}
             (85 insted 05 and 07 insted 00)
             */
            int Msg_N = msg.Length;

            // 20 bytes is the smallest reply that is accepted. A reply of exactly 20 bytes gives
            // an empty body.
            if (Msg_N < 20) return "MCP protocol Error";
            if (msg[0] != C0) return "MCP protocol Error"; //0xC0)
            if (msg[1] != 7) return "MCP protocol Error";
            if (msg[2] != 1) return "MCP protocol Error";
            if (msg[Msg_N - 1] != C0) return "MCP protocol Error";
            // Bytes 4..7 of a reply must all be 0xFF.
            if (msg[4] != 0xFF) return "MCP protocol Error";
            if (msg[5] != 0xFF) return "MCP protocol Error";
            if (msg[6] != 0xFF) return "MCP protocol Error";
            if (msg[7] != 0xFF) return "MCP protocol Error";
            // An error reply has 0x07 in the fifth byte from the end, and that check is followed
            // here by a non-zero byte.
            if (msg[Msg_N - 5] == 0x07 && msg[Msg_N - 4] != 0x00) return "MCP Error in answer";

            ushort crc = 0;
            // Covers bytes 1..N-4, i.e. everything between the opening C0 and the two CRC bytes,
            // and then two zero bytes, matching how MCP_for_NB computes it.
            for (int i = 1; i < Msg_N - 3; i++) crc = NeroCrc16(msg[i], crc);
            crc = NeroCrc16(0, crc);
            crc = NeroCrc16(0, crc);
            if (msg[Msg_N - 3] != (crc & 0x00FF)) return "MCP crc Error";
            if (msg[Msg_N - 2] != crc >> 8) return "MCP crc Error";
            // Bytes 14 and 15 must be 05 03.
            if (msg[12 + 2] != 0x05 || msg[12 + 3] != 0x03) return "MCP wrong command";
            // The body is bytes 17..N-4. For example, a 24-byte reply yields 4 bytes, taken from
            // indexes 17 to 20.
            byte[] b = new byte[Msg_N - 20];
            for (int i = 0; i < Msg_N - 20; i++) b[i] = msg[i + 17];
            return Encoding.ASCII.GetString(b);
        }        
    }
}
