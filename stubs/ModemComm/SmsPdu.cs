// Замена библиотеки GSM-модема ModemComm: PDU SMS по 3GPP TS 23.040 - SMS-SUBMIT (из готовой
// шестнадцатеричной строки; ToString и ActualLength для AT+CMGS / AT+CMGW), разбор SMS-DELIVER и
// SMS-STATUS-REPORT из памяти модема: адреса BCD, отметки времени, данные 7 бит / 8 бит / UCS2.
using System;
using System.Text;

namespace ModemComm.PduConverter
{
    public abstract class SmsPdu
    {
        /// <summary>
        /// PDU, как его выдают AT+CMGL / AT+CMGR (впереди адрес SMSC); тип - по TP-MTI.
        /// </summary>
        internal static SmsPdu Decode(string hex)
        {
            var reader = new PduReader(hex);
            reader.SkipSmsc();
            switch (reader.Peek() & 0x03)
            {
                case 0:
                    return new SmsDeliverPdu(reader);
                case 1:
                    return new SmsSubmitPdu(hex, true, -1);
                case 2:
                    return new SmsStatusReportPdu(reader);
            }
            throw new ArgumentException("Unknown PDU type: " + hex);
        }
    }

    public class SmsSubmitPdu : SmsPdu
    {
        private readonly string pdu;

        /// <summary>
        /// pdu - шестнадцатеричный PDU; без адреса SMSC (includesSmscData false) впереди ставится
        /// "00". actualLength - длина TPDU в октетах; меньше нуля - считается по pdu.
        /// </summary>
        public SmsSubmitPdu(string pdu, bool includesSmscData, int actualLength)
        {
            this.pdu = (includesSmscData ? string.Empty : "00") + pdu.Trim().ToUpperInvariant();
            var reader = new PduReader(this.pdu);
            int smscLength = reader.SkipSmsc();
            int firstOctet = reader.Octet();
            if ((firstOctet & 0x03) != 1)
            {
                throw new ArgumentException("Not an SMS-SUBMIT PDU: " + pdu);
            }
            reader.Octet(); // TP-MR
            DestinationAddress = reader.Address();
            reader.Octet(); // TP-PID
            int dcs = reader.Octet();
            switch ((firstOctet >> 3) & 0x03) // TP-VPF
            {
                case 2:
                    reader.Octets(1);
                    break;
                case 1:
                case 3:
                    reader.Octets(7);
                    break;
            }
            UserData = reader.UserData(dcs, out _);
            ActualLength = actualLength >= 0 ? actualLength : reader.Length - smscLength;
        }

        public string DestinationAddress { get; }

        /// <summary>
        /// Октеты TP-UD как есть (для 7 бит - упакованные).
        /// </summary>
        public byte[] UserData { get; }

        public int ActualLength { get; }

        /// <summary>
        /// Весь PDU с адресом SMSC, как его принимают AT+CMGS и AT+CMGW.
        /// </summary>
        public override string ToString()
        {
            return pdu;
        }
    }

    public class SmsDeliverPdu : SmsPdu
    {
        internal SmsDeliverPdu(PduReader reader)
        {
            int firstOctet = reader.Octet();
            OriginatingAddress = reader.Address();
            reader.Octet(); // TP-PID
            int dcs = reader.Octet();
            SCTimestamp = reader.Timestamp();
            byte[] userData = reader.UserData(dcs, out int length);
            UserDataText = PduReader.Text(userData, length, dcs, (firstOctet & 0x40) != 0);
        }

        public string OriginatingAddress { get; }

        public DateTimeOffset SCTimestamp { get; }

        public string UserDataText { get; }
    }

    public class SmsStatusReportPdu : SmsPdu
    {
        internal SmsStatusReportPdu(PduReader reader)
        {
            reader.Octet();
            MessageReference = reader.Octet();
            RecipientAddress = reader.Address();
            reader.Timestamp(); // TP-SCTS
            DischargeTime = reader.Timestamp();
            Status = reader.Octet();
        }

        public byte MessageReference { get; }

        public string RecipientAddress { get; }

        public DateTimeOffset DischargeTime { get; }

        /// <summary>
        /// TP-ST: 0 - доставлено.
        /// </summary>
        public byte Status { get; }
    }

    /// <summary>
    /// Чтение полей PDU по порядку.
    /// </summary>
    internal class PduReader
    {
        // Алфавит GSM 7 бит по умолчанию (3GPP TS 23.038), 0x1B - переход в таблицу расширения.
        private const string Alphabet =
            "@£$¥èéùìòÇ\nØø\rÅåΔ_ΦΓΛΩΠΨΣΘΞ\u001BÆæßÉ !\"#¤%&'()*+,-./0123456789:;<=>?" +
            "¡ABCDEFGHIJKLMNOPQRSTUVWXYZÄÖÑÜ§¿abcdefghijklmnopqrstuvwxyzäöñüà";
        private const string ExtensionCodes = "\n\u0014()/<=>@e";
        private const string ExtensionChars = "\f^{}\\[~]|€";

        private readonly byte[] data;
        private int position;

        public PduReader(string hex)
        {
            data = Convert.FromHexString(hex.Trim());
        }

        public int Length => data.Length;

        public int Peek()
        {
            return data[position];
        }

        public byte Octet()
        {
            return Octets(1)[0];
        }

        public byte[] Octets(int count)
        {
            if (position + count > data.Length)
            {
                throw new ArgumentException("PDU is too short.");
            }
            var result = new byte[count];
            Array.Copy(data, position, result, 0, count);
            position += count;
            return result;
        }

        /// <summary>
        /// Пропускает адрес SMSC (длина в октетах вместе с типом); возвращает число пропущенных октетов.
        /// </summary>
        public int SkipSmsc()
        {
            int length = Octet();
            Octets(length);
            return length + 1;
        }

        /// <summary>
        /// TP-DA / TP-OA / TP-RA: число полуоктетов, тип (0x91 - международный, с "+"), цифры с
        /// переставленными полуоктетами и заполнителем F; буквенный адрес - 7 бит.
        /// </summary>
        public string Address()
        {
            int digits = Octet();
            int type = Octet();
            byte[] value = Octets((digits + 1) / 2);
            if ((type & 0x70) == 0x50)
            {
                return Septets(value, digits * 4 / 7, 0);
            }
            var sb = new StringBuilder();
            foreach (byte b in value)
            {
                sb.Append("0123456789*#abc"[Math.Min(b & 0x0F, 14)]);
                sb.Append("0123456789*#abc"[Math.Min(b >> 4, 14)]);
            }
            return ((type & 0x70) == 0x10 ? "+" : string.Empty) + sb.ToString(0, digits);
        }

        /// <summary>
        /// TP-SCTS: год, месяц, день, час, минута, секунда (BCD, полуоктеты переставлены) и пояс
        /// в четвертях часа, бит 3 - знак.
        /// </summary>
        public DateTimeOffset Timestamp()
        {
            byte[] t = Octets(7);
            int zone = ((t[6] & 0x07) * 10 + (t[6] >> 4)) * 15;
            return new DateTimeOffset(2000 + Bcd(t[0]), Bcd(t[1]), Bcd(t[2]), Bcd(t[3]), Bcd(t[4]), Bcd(t[5]),
                TimeSpan.FromMinutes((t[6] & 0x08) != 0 ? -zone : zone));
        }

        /// <summary>
        /// TP-UDL и TP-UD: длина в септетах для 7 бит, иначе в октетах.
        /// </summary>
        public byte[] UserData(int dcs, out int length)
        {
            length = Octet();
            return Octets(AlphabetOf(dcs) == 0 ? (length * 7 + 7) / 8 : length);
        }

        /// <summary>
        /// Текст TP-UD без заголовка UDH (если TP-UDHI).
        /// </summary>
        public static string Text(byte[] userData, int length, int dcs, bool hasHeader)
        {
            int header = hasHeader && userData.Length > 0 ? userData[0] + 1 : 0;
            switch (AlphabetOf(dcs))
            {
                case 0:
                    return Septets(userData, length, (header * 8 + 6) / 7);
                case 2:
                    return Encoding.BigEndianUnicode.GetString(userData, header, userData.Length - header);
                default:
                    return Encoding.Latin1.GetString(userData, header, userData.Length - header);
            }
        }

        /// <summary>
        /// Алфавит по TP-DCS (TS 23.038): 0 - 7 бит, 1 - 8 бит, 2 - UCS2.
        /// </summary>
        private static int AlphabetOf(int dcs)
        {
            if ((dcs & 0x80) == 0)
            {
                return (dcs >> 2) & 0x03;
            }
            if ((dcs & 0xF0) == 0xF0)
            {
                return (dcs >> 2) & 0x01;
            }
            return (dcs & 0xF0) == 0xE0 ? 2 : 0;
        }

        private static string Septets(byte[] packed, int count, int skip)
        {
            var sb = new StringBuilder();
            bool escape = false;
            for (int i = skip; i < count; i++)
            {
                int bit = i * 7;
                int value = packed[bit / 8] >> (bit % 8);
                if (bit % 8 > 1 && bit / 8 + 1 < packed.Length)
                {
                    value |= packed[bit / 8 + 1] << (8 - bit % 8);
                }
                value &= 0x7F;
                if (escape)
                {
                    int ext = ExtensionCodes.IndexOf((char)value);
                    sb.Append(ext >= 0 ? ExtensionChars[ext] : Alphabet[value]);
                    escape = false;
                }
                else if (value == 0x1B)
                {
                    escape = true;
                }
                else
                {
                    sb.Append(Alphabet[value]);
                }
            }
            return sb.ToString();
        }

        private static int Bcd(byte b)
        {
            return (b & 0x0F) * 10 + (b >> 4);
        }
    }
}
