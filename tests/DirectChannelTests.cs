/*
 * Fake meters implementing ISerialInterface stand in for a serial line, so the product's SimpleMek
 * and SmpProtocol can run OpenDirect against them without real hardware. Each fake parses the
 * bytes the product writes, records each request as readable text in Requests, and queues a reply
 * that ReadByte hands back byte by byte. The tests then compare Requests with the exchange they
 * expect. Further tests check SmpDecoder's dynamic-value packing, CRC and byte stuffing, and
 * MyBitArray, directly on known values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text;
using BootTool.Model.Exchange;
using ChannelBase;
using DirectChannel;
using General.Protocols.SMP;
using MeterLibrary.Protocols.ProtocolSMP;
using ResourcesLib.Properties;
using Xunit;

namespace JaltaRen.Tests
{
    /// <summary>
    /// Прямой канал: рукопожатие МЭК и открытие SMP со счётчиком, подменённым на границе
    /// ISerialInterface (SerialInterface ставит RTS, псевдотерминал его не принимает).
    /// </summary>
    public class DirectChannelTests
    {
        private const byte SOH = 1, STX = 2, ETX = 3, ACK = 6, NAK = 0x15;

        /// <summary> Ошибки переводит в исключения сам продукт (SerialInterface.RecognizeResult). </summary>
        private static readonly SerialInterface Errors = new SerialInterface();

        /// <summary>
        /// Счётчик МЭК (7E1, BCC - сумма байтов после SOH/STX до ETX включительно по модулю 128):
        /// проверяет бит чётности и BCC принятого и отвечает NAK на испорченный кадр.
        /// </summary>
        private class MekMeter : ISerialInterface
        {
            public string Ident = "/EKT5CE304v12\r\n";
            public string Password = "777777";
            /// <summary> Столько первых запросов открытия получают ответ с ошибкой счётчика. </summary>
            public int OpenErrors;
            public Dictionary<string, string> Values = new Dictionary<string, string>();
            /// <summary> Линия портит каждый кадр с BCC. </summary>
            public bool Noisy;
            /// <summary>
            /// Counts the framed requests answered with NAK because of bad parity, Noisy, or a BCC
            /// mismatch.
            /// </summary>
            public int Damaged;
            public List<string> Requests = new List<string>();
            /// <summary>
            /// _in holds the current request with the parity bit stripped. _out holds reply bytes
            /// with parity already added. _parityOk stays true only while every byte of the request
            /// has even parity.
            /// </summary>
            private readonly List<byte> _in = new List<byte>();
            private readonly Queue<byte> _out = new Queue<byte>();
            private bool _parityOk = true;

            public bool Write(byte[] data, int offset, int count, ref string error)
            {
                for (int i = offset; i < offset + count; i++)
                {
                    // Parity is checked on the full byte before masking: an even count of set
                    // bits, parity bit included, means the byte is intact.
                    _parityOk &= BitOperations.PopCount(data[i]) % 2 == 0;
                    _in.Add((byte)(data[i] & 0x7F));
                    // Handle runs after every byte, so a reply is queued as soon as a request is
                    // complete.
                    Handle();
                }
                return true;
            }

            private void Handle()
            {
                string text = Encoding.ASCII.GetString(_in.ToArray());
                if (_in[0] == '/' || _in[0] == ACK)
                {
                    if (!text.EndsWith("\r\n"))
                        return;
                    // Line requests end with CRLF. A leading ACK byte is logged as the text "ACK",
                    // so ACK '0' '5' '1' CR LF is recorded as "ACK051".
                    Take(text[0] == '/' ? text.TrimEnd() : "ACK" + text.Substring(1).TrimEnd());
                    if (text[0] == '/')
                        Send(Encoding.ASCII.GetBytes(OpenErrors-- > 0 ? "/ERR01\r\n" : Ident));
                    else
                        Send(Frame(SOH, "P0\x02(012345678)"));
                    return;
                }
                int etx = _in.IndexOf(ETX);
                // A framed request is complete only once ETX and the BCC byte after it have
                // arrived.
                if (etx < 0 || _in.Count < etx + 2)
                    return;
                // GetRange(1, etx) covers indices 1 through etx, so the sum skips SOH/STX and
                // includes ETX, the same span Frame uses.
                bool ok = _parityOk && !Noisy && Bcc(_in.GetRange(1, etx)) == _in[etx + 1];
                string cmd = text.Substring(1, 2);
                // For SOH P 1 STX (777777) ETX BCC, etx is 12, so cmd is "P1" and body is indices
                // 4..11, "(777777)". For "B0", etx is 3, and Math.Max keeps the length at 0.
                string body = text.Substring(4, Math.Max(0, etx - 4));
                Take(cmd + body);
                if (!ok)
                {
                    Damaged++;
                    Send(new[] { NAK });
                }
                else if (cmd == "P1")
                    Send(body == "(" + Password + ")" ? new[] { ACK } : Frame(SOH, "B0"));
                else if (cmd == "R1")
                {
                    // The name is the text before '('. An unknown name throws from the dictionary
                    // lookup.
                    string name = body.Substring(0, body.IndexOf('('));
                    Send(Frame(STX, name + "(" + Values[name] + ")"));
                }
                else if (cmd == "W1")
                    Send(new[] { ACK });
            }

            /// <summary>
            /// Clears the buffer and resets the parity flag, so the next request starts fresh.
            /// </summary>
            private void Take(string request)
            {
                Requests.Add(request);
                _in.Clear();
                _parityOk = true;
            }

            /// <summary>
            /// Sum modulo 128. For Frame(SOH, "B0"), 0x42 + 0x30 + 0x03 = 0x75.
            /// </summary>
            private static byte Bcc(IEnumerable<byte> bytes) => (byte)(bytes.Sum(b => b) & 0x7F);

            private static byte[] Frame(byte start, string body)
            {
                var frame = new List<byte>(Encoding.ASCII.GetBytes(body)) { ETX };
                frame.Add(Bcc(frame));
                // The start byte is inserted after the BCC is computed, so it stays outside the
                // checksum.
                frame.Insert(0, start);
                return frame.ToArray();
            }

            private void Send(byte[] bytes)
            {
                foreach (var b in SimpleMek.AddParity(bytes))
                    _out.Enqueue(b);
            }

            public RESIVE_RESULTS ReadByte(ref byte bt, ref string error)
            {
                // An empty queue returns TIME_OUT at once, so the product's waits end without
                // delay.
                if (_out.Count == 0)
                    return RESIVE_RESULTS.TIME_OUT;
                bt = _out.Dequeue();
                return RESIVE_RESULTS.OK;
            }

            public void RecognizeResult(RESIVE_RESULTS result, string error) => Errors.RecognizeResult(result, error);

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// Values holds both MODEL and SCSD_, so either type's reads can be answered.
        /// </summary>
        private static MekMeter Meter304() => new MekMeter { Values = { ["MODEL"] = "820", ["SCSD_"] = "0.0.308.1" } };

        [Theory]
        // 304: MODEL (hex 820, бит 0x100 снят) и DIREC.
        [InlineData("/EKT5CE304v12\r\n", 1, "R1MODEL()|W1DIREC(20)")]
        // 308: SCSD_, порт 0 - по MODEL (бит 0x20 и бит 11) выбран порт 3, CMDDI(3 << 8 | 20).
        [InlineData("/EKT5CE308v12\r\n", 0, "R1SCSD_()|R1MODEL()|W1CMDDI(314)")]
        public void MekOpenDirectRunsHandshakeWithMeter(string ident, int port, string reads)
        {
            var meter = Meter304();
            meter.Ident = ident;

            // OpenDirect is called with password "777777", the port, and 20.
            new SimpleMek { CommInterface = meter }.OpenDirect("", "777777", port, 20);

            // Every open starts with sign-on, the ACK option line, and the password, and ends with
            // B0 after the type's reads.
            var expected = new List<string> { "/?!", "ACK051", "P1(777777)" };
            expected.AddRange(reads.Split('|'));
            expected.Add("B0");
            Assert.Equal(expected, meter.Requests);
            Assert.Equal(0, meter.Damaged);
        }

        [Fact]
        public void MekOpenRetriedAfterMeterErrorUsesTypeOfRetry()
        {
            var meter = Meter304();
            meter.OpenErrors = 4; // все четыре попытки первого открытия

            new SimpleMek { CommInterface = meter }.OpenDirect("", "777777", 1, 20);

            // Обрыв, повторное открытие; тип 304 из его ответа ведёт к DIREC, а не к SCSD_.
            Assert.Equal(new[] { "B0", "/?!", "ACK051", "P1(777777)", "R1MODEL()", "W1DIREC(20)", "B0" }, meter.Requests.Skip(4));
        }

        [Fact]
        public void MekWrongPasswordFailsWithMeterAnswer()
        {
            var meter = Meter304();
            meter.Password = "123456";

            var ex = Assert.Throws<Exception>(() => new SimpleMek { CommInterface = meter }.OpenDirect("", "777777", 1, 20));

            Assert.Equal(Resources.INVALID_PASSWORD, ex.Message);
            // Nothing is sent after the refused password.
            Assert.Equal("P1(777777)", meter.Requests.Last());
        }

        [Fact]
        public void MekMeterNakIsRecognizedAndResent()
        {
            var meter = Meter304();
            // Only framed requests are NAKed, so sign-on and ACK still pass and the exchange
            // reaches P1.
            meter.Noisy = true;

            var ex = Assert.Throws<Exception>(() => new SimpleMek { CommInterface = meter }.OpenDirect("", "777777", 1, 20));

            // NAK (0x15) узнаётся сразу: четыре попытки P1, затем B0, без таймаутов.
            Assert.Equal(Resources.NAK, ex.Message);
            Assert.Equal(4, meter.Requests.Count(r => r == "P1(777777)"));
        }

        /// <summary>
        /// Счётчик SMP: кадр между 0xC0 разбирается SmpDecoder (стаффинг, CRC, динамические значения),
        /// ответ - байт команды, код ошибки и CRC.
        /// </summary>
        private class SmpMeter : ISerialInterface
        {
            public string Password = "777777";
            public List<string> Requests = new List<string>();
            private readonly List<byte> _in = new List<byte>();
            private readonly Queue<byte> _out = new Queue<byte>();

            public bool Write(byte[] data, int offset, int count, ref string error)
            {
                for (int i = offset; i < offset + count; i++)
                {
                    // 0xC0 marks frame edges. The opening delimiter arrives with an empty buffer
                    // and is ignored, while the closing one hands the unstuffed frame to Handle.
                    if (data[i] != 0xC0)
                        _in.Add(data[i]);
                    else if (_in.Count > 0)
                    {
                        Handle(SmpDecoder.RemoveByteStuffing(_in));
                        _in.Clear();
                    }
                }
                return true;
            }

            private void Handle(List<byte> frame)
            {
                // Running the CRC over the data plus its own big-endian CRC gives zero, which is
                // how the whole frame is checked.
                Assert.Equal(0, SmpDecoder.CalcCRC16_SMP(frame.ToArray(), frame.Count));
                Assert.Equal((byte)SmpCommandTypes.CMD_PERFORM_ACTION, frame[0]);
                // Drops the command byte at the front and the two CRC bytes at the end.
                var body = frame.GetRange(1, frame.Count - 3);
                ulong atom = 0, arg = 0;
                long sign = 0;
                // Each unpack call consumes its bytes from body through the ref, so values must be
                // read in order.
                SmpDecoder.UnpackSmpDynamValue64(ref body, ref atom, ref sign);
                ulong error = 0;
                if (atom == (ulong)BOOT_SMP_ACTION.AUTH)
                {
                    // The password arrives zero-padded, so trailing NULs are trimmed before it is
                    // compared.
                    string password = Encoding.ASCII.GetString(SmpDecoder.UnpackSmpDynamBuffer(ref body).ToArray()).TrimEnd('\0');
                    Requests.Add("AUTH " + password);
                    error = password == Password ? 0UL : 5UL;
                }
                else
                {
                    SmpDecoder.UnpackSmpDynamValue64(ref body, ref arg, ref sign);
                    // The atom is recorded in decimal and the argument in hex.
                    Requests.Add(atom + " " + arg.ToString("X"));
                }
                var answer = new List<byte> { frame[0] };
                answer.AddRange(SmpDecoder.PackSmpDynamValue64(error));
                ushort crc = SmpDecoder.CalcCRC16_SMP(answer.ToArray(), answer.Count);
                answer.Add((byte)(crc >> 8));
                answer.Add((byte)crc);
                // The reply echoes the command byte and carries the error code, then is stuffed
                // and wrapped in 0xC0 like a request.
                _out.Enqueue(0xC0);
                SmpDecoder.AddByteStuffing(answer).ForEach(_out.Enqueue);
                _out.Enqueue(0xC0);
            }

            public RESIVE_RESULTS ReadByte(ref byte bt, ref string error)
            {
                if (_out.Count == 0)
                    return RESIVE_RESULTS.TIME_OUT;
                bt = _out.Dequeue();
                return RESIVE_RESULTS.OK;
            }

            public void RecognizeResult(RESIVE_RESULTS result, string error) => Errors.RecognizeResult(result, error);

            public void Dispose()
            {
            }
        }

        [Fact]
        public void SmpOpenDirectAuthorizesAndOpensPort()
        {
            var meter = new SmpMeter();

            new SmpProtocol { Chanel = meter }.OpenDirect("", "777777", 1, 20);

            // 114 is hex because the argument is formatted with "X"; 0x114 equals 1 << 8 | 20,
            // from the port and the 20 that were passed in.
            Assert.Equal(new[] { "AUTH 777777", "81 114" }, meter.Requests);
        }

        [Fact]
        public void SmpWrongPasswordFailsWithMeterError()
        {
            var meter = new SmpMeter { Password = "123456" };

            var ex = Assert.Throws<Exception>(() => new SmpProtocol { Chanel = meter }.OpenDirect("", "777777", 1, 20));

            // Код ошибки ответа (5) - ошибка счётчика "ERR05"; порт не открывается.
            Assert.Equal(Resources.METER_ERROR + " ERR05", ex.Message);
            // After the error, no open action is sent.
            Assert.Equal(new[] { "AUTH 777777" }, meter.Requests);
        }

        [Fact]
        public void SmpDecoderPacksAndUnpacksDynamValues()
        {
            // 300 is 2 * 128 + 44. The low group 0x2C gets the continuation flag 0x80, giving
            // 0xAC, followed by 0x02.
            Assert.Equal(new byte[] { 0xAC, 0x02 }, SmpDecoder.PackSmpDynamValue64(300));
            // Знаковое: положительное - как беззнаковое, у отрицательного старшие биты - единицы.
            Assert.Equal(new byte[] { 0xAC, 0x02 }, SmpDecoder.PackSmpDynamSign64(300));
            // In seven-bit two's complement, -5 is 128 - 5 = 123, which is 0x7B.
            Assert.Equal(new byte[] { 0x7B }, SmpDecoder.PackSmpDynamSign64(-5));
            // Полная последняя группа со старшим битом получает 00, чтобы не читаться как знак.
            var packed = SmpDecoder.PackSmpDynamValue64(64);
            Assert.Equal(new byte[] { 0xC0, 0x00 }, packed);
            // A second value is appended, so the unpack calls below must consume exactly one value
            // each.
            packed.Add(0x7B);
            ulong u = 0;
            long s = 0;
            SmpDecoder.UnpackSmpDynamValue64(ref packed, ref u, ref s);
            Assert.Equal(64UL, u);
            Assert.Equal(64L, s);
            SmpDecoder.UnpackSmpDynamValue64(ref packed, ref u, ref s);
            Assert.Equal(-5L, s);
            // Both values were consumed, so nothing remains.
            Assert.Empty(packed);

            var buffer = SmpDecoder.PackSmpDynamBuffer(Encoding.ASCII.GetBytes("777777").ToList());
            // The round trip must restore the password once the zero padding is trimmed.
            Assert.Equal("777777", Encoding.ASCII.GetString(SmpDecoder.UnpackSmpDynamBuffer(ref buffer).ToArray()).TrimEnd('\0'));
        }

        [Fact]
        public void SmpFrameCrcAndByteStuffing()
        {
            // CRC-16 0x8005 с нуля, без отражений: контрольное значение "123456789" - 0xFEE8.
            Assert.Equal(0xFEE8, SmpDecoder.CalcCRC16_SMP(Encoding.ASCII.GetBytes("123456789"), 9));
            var data = new List<byte> { 0xC0, 0xDB, 0x01 };
            var stuffed = SmpDecoder.AddByteStuffing(data);
            // 0xC0 becomes DB DC, and 0xDB becomes DB DD; other bytes pass through unchanged.
            Assert.Equal(new byte[] { 0xDB, 0xDC, 0xDB, 0xDD, 0x01 }, stuffed);
            Assert.Equal(data, SmpDecoder.RemoveByteStuffing(stuffed));
        }

        [Fact]
        public void MyBitArraySplitsBitsLikeSmpGroups()
        {
            // 300 = 2C 01: младшие 7 бит и следующие 7 - те же группы, что в AC 02 без флага 0x80.
            var bits = new MyBitArray(new byte[] { 0x2C, 0x01 });
            var groups = SmpDecoder.PackSmpDynamValue64(300);
            Assert.Equal(groups[0] & 0x7F, bits.GetLoBits(7).GetByte());
            bits.ShRight(7);
            Assert.Equal(groups[1], bits.GetLoBits(7).GetByte());
            // 0x012C shifted right by 7 is 2, and the array keeps its two-byte length.
            Assert.Equal(new byte[] { 0x02, 0x00 }, bits.GetBytes());
        }
    }
}
