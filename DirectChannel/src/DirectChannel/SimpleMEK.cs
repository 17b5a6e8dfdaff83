/*
 * Exchanges commands with a meter over a serial line using framed 7-bit ASCII. A session starts
 * with an identification request, then a speed acknowledgement, then an optional password. After
 * that, read and write commands are sent as SOH, a command code, STX, the payload, ETX and a block
 * check byte. Outgoing bytes get a parity bit in bit 7 through AddParity. WaitRequest collects
 * incoming bytes one at a time, masks them to 7 bits and asks IsAllResive after each byte whether
 * the reply for the current command type is complete. ExecuteReuqest wraps one write and wait in a
 * retry loop, and the public methods build frames, call it and send the break frame through
 * CloseSession on link failures. The static IsStop, TimeOut and RequeryAttemptCount are shared by
 * every instance.
 */
using ChannelBase;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace DirectChannel
{
    public class SimpleMek : IDisposable
    {
        /// <summary>
        /// Must be assigned before any request: WaitRequest, ExecuteReuqest and CloseSession throw
        /// when it is null, and Dispose disposes it.
        /// </summary>
        public ISerialInterface CommInterface { get; set; }
        public string Ident { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// Static, so setting it stops exchanges on every instance; it is checked before each
        /// write, after each wait and before each byte read, and it yields RESIVE_RESULTS.STOP.
        /// Nothing in this class sets it back to false.
        /// </summary>
        public static bool IsStop = false;
        /// <summary>
        /// Milliseconds of silence allowed between received bytes, not a limit on the whole reply,
        /// because WaitRequest restarts its stopwatch on every byte.
        /// </summary>
        public static int TimeOut { get; set; }
        /// <summary>
        /// Number of repeats after the first send, so the default 3 gives up to four writes of the
        /// same request.
        /// </summary>
        public static int RequeryAttemptCount { get; set; }

        private const int R_OK = 0;
        /// <summary>
        /// Control byte values used to frame requests and to recognise replies; received bytes are
        /// compared with them after the parity bit has been masked off.
        /// </summary>
        private const byte SOH = 1;
        private const byte STX = 2;
        private const byte ETX = 3;
        private const byte ACK = 6;
        private const byte NAK = 0x15;
        private const byte CR = 13;
        private const byte LF = 10;

        private bool disposedValue;

        /// <summary>
        /// The timing fields are static, so constructing any instance resets TimeOut and
        /// RequeryAttemptCount for all instances.
        /// </summary>
        public SimpleMek()
        {
            Ident = "";
            Password = "777777";
            TimeOut = 3500;
            RequeryAttemptCount = 3;
        }

        /// <summary> Add parity to byte to 7 bit</summary>
        public static byte[] AddParity(byte[] buff)
        {
            // Builds a new array and leaves the caller's buffer unchanged; ExecuteReuqest and
            // CloseSession pass every outgoing byte, BCC included, through here.
            byte[] res = new byte[buff.Length];
            for (int i = 0; i < buff.Length; i++)
            {
                res[i] = AddParityToByte(buff[i]);
            }
            return res;
        }

        /// <summary> Remova parity from recived bytes</summary>
        private static List<byte> RemoveParity(List<byte> buff)
        {
            // Changes the list in place and returns the same list; WaitRequest has already masked
            // each byte on arrival, so here the same mask is simply applied again before ASCII
            // decoding.
            for (int i = 0; i < buff.Count; i++)
            {
                buff[i] = (byte)(buff[i] & 0x7F);
            }
            return buff;
        }

        /// <summary>Calc check sum BCC after SOH without SOH STX ETX</summary>
        private static byte CalcBCC(List<byte> array)
        {
            // ct turns on at the first SOH; every later byte except another SOH, STX and ETX
            // included, is added into a byte that wraps modulo 256, and the sum is cut to 7 bits.
            // For SOH 0x50 0x31 0x02 0x28 0x29 0x03 the sum is 0xD7, giving BCC 0x57. With no SOH
            // the result is 0.
            bool ct = false;
            byte BC = 0;
            for (int i = 0; i < array.Count; i++)
            {
                if (array[i] == SOH) ct = true;
                else if (ct) BC += array[i];
            }
            return (byte)(BC & 0x7F);
        }

        /// <summary> Check BCC after ETX</summary>
        private static bool CheckBCC(List<byte> array)
        {
            byte bcc_sum = 0;
            byte bcc_xor = 0;
            int i = 0;
            // Sums and XORs the bytes from index 1 up to and including the first ETX, skipping
            // index 0. Example: STX 0x41 ETX 0x42 gives a sum of 0x44 and an XOR of 0x42, so the
            // XOR variant matches and the check passes.
            while (array[i] != ETX && i < array.Count) { i++; bcc_sum += array[i]; bcc_xor ^= array[i]; }
            bcc_sum &= 0x7F;
            bcc_xor &= 0x7F;
            // The last byte in the list is taken as the BCC and is accepted if it equals either
            // the 7-bit sum or the 7-bit XOR, so replies using either checksum style pass.
            if (bcc_sum == array[array.Count - 1]) return true;
            if (bcc_xor == array[array.Count - 1]) return true;

            return false;
        }

        /// <summary> Check BCC after SOH </summary>
        private static bool CheckBCC1(List<byte> array)
        {
            byte bcc_sum = 0;
            byte bcc_xor = 0;
            for (int i = 1; i < array.Count - 1; i++)
            {
                if (bcc_sum == 0x2)
                {
                    bcc_sum = 0;
                    bcc_xor = 0;
                }
                else
                {
                    bcc_sum += array[i];
                    bcc_xor ^= array[i];
                }
            }
            bcc_sum &= 0x7F;
            bcc_xor &= 0x7F;
            if (bcc_sum == array[array.Count - 1]) return true;
            if (bcc_xor == array[array.Count - 1]) return true;

            return false;
        }

        /// <summary>Add CONTROL BIT parity  by EE676 (include BCC)</summary>
        private static byte AddParityToByte(byte val)
        {
            //count the ones
            int cnt = 0;
            // Setting bit 7 when the count of ones is odd leaves every sent byte with an even
            // number of ones. For example, 0x31 has three ones and goes out as 0xB1, while 0x30
            // has two and is sent unchanged.
            byte buff = val;
            for (int i = 0; i < 8; i++)
            {
                cnt += buff & 0x1;
                buff >>= 1;
            }

            //if odd then set parity bit (7)
            if (cnt % 2 > 0)
                return (byte)(val | 0x80);
            else
                return val;
        }

        private char[] splitCharsXX = CreateSplitCharArray().ToArray();
        private static List<char> CreateSplitCharArray()
        {
            List<char> res = new List<char>();
            for (int i = 0; i <= 0x1F; i++)
            {
                if (i != '\r' && i != '\n')
                    res.Add((char)i);
            }
            return res;
        }
        /// <summary>
        /// Selects which end-of-reply test IsAllResive applies while WaitRequest collects bytes.
        /// </summary>
        public enum CommandTypes
        {
            READ,
            WRITE,
            OPEN,
            AUTHENTIFICATION,
            BAUD
        };

        /// <summary>
        /// One parameter name together with every bracketed value GetValues collected for it, in
        /// reply order.
        /// </summary>
        public struct Data
        {
            public string Parametr;
            public string[] Values;

            public Data(string Parametr, string[] Values)
            {
                this.Parametr = Parametr;
                this.Values = Values;
            }
        }

        #region Метод определения получен ли ответ
        /// <summary>
        /// Методо определения получен ли ответ
        /// </summary>
        /// <param name="bytes">Массив полченных байт</param>
        /// <param name="cmd">Тип команды</param>
        public static ChannelBase.RESIVE_RESULTS IsAllResive(ref List<byte> bytes, SimpleMek.CommandTypes cmd)
        {
            // res_status stays OK when cmd matches none of the branches below.
            var res_status = RESIVE_RESULTS.OK;
            if (cmd == CommandTypes.OPEN)
            {
                // Bytes before the first byte of value 47 are dropped so the reply starts there;
                // the reply counts as complete only once both a CR byte and an LF byte appear
                // after index 0.
                var p = bytes.IndexOf(47);
                if (p > 0)
                {
                    bytes.RemoveRange(0, p);
                    p = 0;
                }
                if (p >= 0)
                {
                    var cr = bytes.IndexOf((byte)13);
                    var lf = bytes.IndexOf((byte)0xA);
                    if (cr > 0 && lf > 0) return RESIVE_RESULTS.OK;
                    else return RESIVE_RESULTS.WAITE;
                }
            }

            if (cmd == CommandTypes.BAUD)
            {
                // Two frame shapes are accepted at the speed step. The first contains SOH, STX,
                // ETX and a BCC; if that test still says WAITE, a plain STX…ETX BCC frame is
                // tried.
                res_status = Find_SOH_STX_ETX_BCC(ref bytes);
                if (res_status == RESIVE_RESULTS.WAITE)
                    res_status = Find_STX_ERR_ETX_BCC(ref bytes);
                return res_status;
            }

            if (cmd == CommandTypes.AUTHENTIFICATION)
            {
                return FindEndPasswordRequest(ref bytes);
            }

            if (cmd == CommandTypes.WRITE)
            {
                return FindEndWriteRequest(ref bytes);
            }

            if (cmd == CommandTypes.READ)
            {
                return FindEndReadRequest(ref bytes);
            }

            return res_status;
        }

        private static RESIVE_RESULTS Find_STX_ETX_BCC(ref List<byte> bytes, out int posSTX, out int posETX)
        {
            posSTX = bytes.IndexOf(STX);
            if (posSTX > 0)
            {
                var posSOH = bytes.IndexOf(SOH);
                if (posSOH >= 0 && bytes.IndexOf(0x31) == posSOH + 2 && bytes.IndexOf(STX) == posSOH + 3)
                {
                    bytes.RemoveRange(0, posSOH + 4);
                    posSTX = bytes.IndexOf(STX);
                }
            }
            posETX = bytes.IndexOf(ETX);
            var posNAK = bytes.IndexOf(NAK);
            var posACK = bytes.IndexOf(ACK);

            if (posETX < 0 && posNAK >= 0)
                return RESIVE_RESULTS.NAK;

            if (posSTX < 0 && posETX < 0 && posNAK < 0 && bytes.Count < 100)
                return RESIVE_RESULTS.WAITE;

            if (posSTX < 0 || posETX < 0 || bytes.Count < posETX + 2)
            {
                return RESIVE_RESULTS.WAITE;
            }
            bytes.RemoveRange(0, posSTX);
            posSTX = bytes.IndexOf(STX);
            posETX = bytes.IndexOf(ETX);
            posNAK = bytes.IndexOf(NAK);
            posACK = bytes.IndexOf(ACK);
            if (bytes.Count > posETX + 2)
            {
                bytes.RemoveRange(posETX + 2, bytes.Count - (posETX + 2));
            }
            if (!CheckBCC(bytes))
                return RESIVE_RESULTS.INVALID_BCC;

            bytes.RemoveAt(posETX + 1);
            bytes.RemoveAt(posETX);
            bytes.RemoveAt(posSTX);
            return RESIVE_RESULTS.OK;
        }

        private static RESIVE_RESULTS FindEndReadRequest(ref List<byte> bytes)
        {
            // The reply is complete when the buffer holds STX, then ETX, then exactly one more
            // byte, the BCC. Example: with ETX at index 5 the frame is done at Count 7; the
            // leading bytes, STX, ETX and BCC are then removed, leaving only the payload for
            // WaitRequest to decode.
            var posSTX = bytes.IndexOf(STX);
            var posETX = bytes.IndexOf(ETX);
            var posNAK = bytes.IndexOf(NAK);
            // NAK counts only when neither STX nor ETX has arrived yet.
            if (posSTX < 0 && posETX < 0 && posNAK >= 0)
                return RESIVE_RESULTS.NAK;
            if (posSTX >= 0 && posETX > 0)
            {
                if (bytes.Count == posETX + 2)
                {
                    if (!CheckBCC(bytes))
                        return RESIVE_RESULTS.INVALID_BCC;
                    bytes.RemoveRange(0, posSTX);
                    posSTX = bytes.IndexOf(STX);
                    posETX = bytes.IndexOf(ETX);
                    bytes.RemoveAt(posETX + 1);
                    bytes.RemoveAt(posETX);
                    bytes.RemoveAt(posSTX);
                    return RESIVE_RESULTS.OK;
                }
                else
                    return RESIVE_RESULTS.WAITE;
            }
            // After 50 bytes without a complete frame, the reply is reported as ERR_RECOVER
            // instead of waiting until TimeOut.
            if (bytes.Count >= 50)
                return RESIVE_RESULTS.ERR_RECOVER;
            return RESIVE_RESULTS.WAITE;
        }

        private static RESIVE_RESULTS FindEndWriteRequest(ref List<byte> bytes)
        {
            // A write is confirmed either by a lone ACK or by a framed reply; the framed reply is
            // checked and stripped the same way as a read reply.
            var posSTX = bytes.IndexOf(STX);
            var posETX = bytes.IndexOf(ETX);
            var posAsk = bytes.IndexOf(ACK);
            if (posSTX < 0 && posETX < 0 && posAsk >= 0)
                return RESIVE_RESULTS.OK;
            var posNAK = bytes.IndexOf(NAK);
            if (posSTX < 0 && posETX < 0 && posNAK >= 0)
                return RESIVE_RESULTS.NAK;
            // Unlike the read check, this accepts the frame as soon as at least one byte follows
            // ETX.
            if (posSTX >= 0 && posETX > posSTX && bytes.Count >= posETX + 2)
            {
                if (!CheckBCC(bytes))
                    return RESIVE_RESULTS.INVALID_BCC;
                bytes.RemoveRange(0, posSTX);
                posSTX = bytes.IndexOf(STX);
                posETX = bytes.IndexOf(ETX);

                bytes.RemoveAt(posETX + 1);
                bytes.RemoveAt(posETX);
                bytes.RemoveAt(posSTX);
                return RESIVE_RESULTS.OK;
            }
            if (bytes.Count < 50) return RESIVE_RESULTS.WAITE;
            return RESIVE_RESULTS.ERR_RECOVER;
        }

        private static RESIVE_RESULTS FindEndPasswordRequest(ref List<byte> bytes)
        {
            // For password replies, a lone ACK means accepted and a lone NAK means rejected. A
            // framed reply is handled like a read reply, but only when no SOH is present.
            var posSOH = bytes.IndexOf(SOH);
            var posSTX = bytes.IndexOf(STX);
            var posETX = bytes.IndexOf(ETX);
            var posAsk = bytes.IndexOf(ACK);
            if (posSOH < 0 && posSTX < 0 && posETX < 0 && posAsk >= 0)
                return RESIVE_RESULTS.OK;
            var posNAK = bytes.IndexOf(NAK);
            if (posSOH < 0 && posSTX < 0 && posETX < 0 && posNAK >= 0)
                return RESIVE_RESULTS.NAK;
            // A reply starting with SOH followed by this fixed four-byte sequence is reported as
            // INVALID_PASSWORD, which ExecuteReuqest returns at once without retrying.
            if (posSOH >= 0 && bytes.Count >= posSOH + 5 && bytes[posSOH + 1] == 0x42 && bytes[posSOH + 2] == 0x30 &&
                bytes[posSOH + 3] == 0x3 && bytes[posSOH + 4] == 0x75)
                return RESIVE_RESULTS.INVALID_PASSWORD;
            if (posSOH < 0 && posSTX >= 0 && posETX > posSTX)
            {
                if (bytes.Count == posETX + 2)
                {
                    if (!CheckBCC(bytes))
                        return RESIVE_RESULTS.INVALID_BCC;
                    bytes.RemoveRange(0, posSTX);
                    posSTX = bytes.IndexOf(STX);
                    posETX = bytes.IndexOf(ETX);
                    bytes.RemoveAt(posETX + 1);
                    bytes.RemoveAt(posETX);
                    bytes.RemoveAt(posSTX);
                    return RESIVE_RESULTS.OK;
                }
                else
                    return RESIVE_RESULTS.WAITE;
            }

            if (bytes.Count < 50)
                return RESIVE_RESULTS.WAITE;
            return RESIVE_RESULTS.ERR_RECOVER;
        }

        private static RESIVE_RESULTS Find_STX_ERR_ETX_BCC(ref List<byte> bytes)
        {
            // Accepts an STX…ETX frame once exactly one byte follows ETX. It checks the BCC, then
            // strips anything before STX along with STX, ETX and the BCC.
            var posSTX = bytes.IndexOf(STX);
            var posETX = bytes.IndexOf(ETX);
            if (posSTX < 0 || posETX < 0)
                return RESIVE_RESULTS.WAITE;
            if (bytes.Count == posETX + 2)
            {
                if (!CheckBCC(bytes))
                    return RESIVE_RESULTS.INVALID_BCC;
                bytes.RemoveRange(0, posSTX);
                posSTX = bytes.IndexOf(STX);
                posETX = bytes.IndexOf(ETX);
                bytes.RemoveAt(posETX + 1);
                bytes.RemoveAt(posETX);
                bytes.RemoveAt(posSTX);
                return RESIVE_RESULTS.OK;
            }
            return RESIVE_RESULTS.WAITE;
        }

        private static RESIVE_RESULTS Find_SOH_STX_ETX_BCC(ref List<byte> bytes)
        {
            // Unlike the other checks, an OK result here leaves the framing bytes in the buffer,
            // so the decoded text handed back still contains SOH, STX, ETX and the BCC.
            var posSOH = bytes.IndexOf(SOH);
            var posSTX = bytes.IndexOf(STX);
            var posETX = bytes.IndexOf(ETX);
            var posNAK = bytes.IndexOf(NAK);
            if (posSOH < 0 && posSTX < 0 && posNAK >= 0)
                return RESIVE_RESULTS.NAK;
            // Up to 50 bytes with no framing byte or NAK are waited for. Beyond that the next test
            // also returns WAITE, so the wait ends only on timeout or stop.
            if (posSOH < 0 && posSTX < 0 && posETX < 0 && posNAK < 0 && bytes.Count < 50)
                return RESIVE_RESULTS.WAITE;
            if (posSOH < 0 || posSTX < 0 || posETX < 0)
                return RESIVE_RESULTS.WAITE;
            if (bytes.Count == posETX + 2)
            {
                if (!CheckBCC(bytes))
                    return RESIVE_RESULTS.INVALID_BCC;
                return RESIVE_RESULTS.OK;
            }
            return RESIVE_RESULTS.WAITE;
        }
        #endregion

        /// <summary>
        /// Collects a reply one byte at a time until IsAllResive gives a result other than WAITE.
        /// ReadByte reporting TIME_OUT means no byte yet, so the loop polls every 30 ms until
        /// TimeOut milliseconds have passed since the last byte.
        /// </summary>
        private RESIVE_RESULTS WaitRequest(CommandTypes cmd, out string recived, out string error)
        {
            if (CommInterface == null)
                throw new Exception("CommInterface not defined (is null)");
            recived = "";
            error = "";
            var bytes = new List<byte>(1024);
            var st = new Stopwatch();
            st.Start();
            try
            {
                RESIVE_RESULTS resReadByte;
                while (true)
                {
                    if (IsStop)
                        return RESIVE_RESULTS.STOP;

                    byte b = 0;
                    resReadByte = CommInterface.ReadByte(ref b, ref error);
                    if (resReadByte == RESIVE_RESULTS.ERROR) return RESIVE_RESULTS.ERROR;
                    if (resReadByte == RESIVE_RESULTS.TIME_OUT)
                    {
                        if (st.ElapsedMilliseconds >= TimeOut) return RESIVE_RESULTS.TIME_OUT;
                        Thread.Sleep(30);
                        continue;
                    }

                    // Bit 7 carries parity, so it is masked off before the frame checks compare
                    // bytes with STX, ETX and the other control values.
                    bytes.Add((byte)(b & 0x7F));
                    // Restarting here makes TimeOut an inter-byte limit: a slow but steady reply
                    // does not time out.
                    st.Restart();

                    // IsAllResive may trim the buffer in place, so afterwards bytes holds only
                    // what the checker kept; for a read reply that is just the payload.
                    resReadByte = IsAllResive(ref bytes, cmd);
                    if (resReadByte == RESIVE_RESULTS.WAITE) continue;

                    if (resReadByte == RESIVE_RESULTS.OK && bytes.Count > 0)
                    {
                        recived = Encoding.ASCII.GetString(RemoveParity(bytes).ToArray(), 0, bytes.Count);
                        // Any reply text containing ERR, even inside a payload, becomes
                        // METER_ERROR with the whole text as the error.
                        if (recived.Contains("ERR"))
                        {
                            error = recived;
                            return RESIVE_RESULTS.METER_ERROR;
                        }
                    }

                    // Every result other than WAITE ends the loop, including NAK, INVALID_BCC and
                    // ERR_RECOVER, which go back to ExecuteReuqest unchanged.
                    break;
                }
                return resReadByte;
            }
            catch (Exception ex)
            {
                // Exceptions from the interface or the frame checks become ERROR carrying the
                // exception message.
                error = ex.Message;
                return RESIVE_RESULTS.ERROR;
            }
        }
        private RESIVE_RESULTS ExecuteReuqest(CommandTypes cmd, List<byte> request, out string recived, out string error)
        {
            if (CommInterface == null)
                throw new Exception("CommInterface not defined (is null)");
            recived = "";
            error = "";
            RESIVE_RESULTS resRead = RESIVE_RESULTS.OK;
            // Parity is added once, and the same bytes are resent on each attempt.
            var reqWithParity = AddParity(request.ToArray());
            // i runs from 0 to RequeryAttemptCount, giving RequeryAttemptCount + 1 attempts. NAK,
            // INVALID_BCC, TIME_OUT and METER_ERROR lead to a resend, while OK, ERROR,
            // ERR_RECOVER, INVALID_PASSWORD and STOP end the loop at once.
            for (int i = 0; i <= RequeryAttemptCount; i++)
            {
                if (IsStop) return RESIVE_RESULTS.STOP;
                // A failed write returns ERROR with the interface's message and is not retried.
                if (!CommInterface.Write(reqWithParity, 0, reqWithParity.Length, ref error))
                    return RESIVE_RESULTS.ERROR;
                resRead = WaitRequest(cmd, out recived, out error);
                if (IsStop) return RESIVE_RESULTS.STOP;
                if (resRead == RESIVE_RESULTS.ERR_RECOVER) return resRead;
                if (resRead == RESIVE_RESULTS.INVALID_PASSWORD) return resRead;
                if (resRead == RESIVE_RESULTS.ERROR || resRead == RESIVE_RESULTS.OK) return resRead;
            }
            // After the last attempt the last result is returned; for example, TIME_OUT comes back
            // when every attempt timed out.
            if (resRead == RESIVE_RESULTS.WAITE) return RESIVE_RESULTS.ERR_RECOVER;
            return resRead;

        }
        private RESIVE_RESULTS OpenCmd(string ident, out string baud, out string cetype, out string error)
        {
            var cetype1 = "";
            // Builds the identification request from the given ident plus CR LF; the reply text
            // comes back in cetype.
            var cetype2 = "/?" + ident + "!\r\n";
            // Default speed character, replaced by the character at index 4 of the retry reply
            // when that reply is longer than four characters.
            baud = "5";
            byte[] TempBytes = Encoding.ASCII.GetBytes(cetype2);
            var result = ExecuteReuqest(CommandTypes.OPEN, TempBytes.ToList(), out cetype, out error);
            // A reply containing ERR closes the session with the break frame, then the
            // identification request is sent once more.
            if (result == RESIVE_RESULTS.METER_ERROR)
            {
                CloseSession();
                result = ExecuteReuqest(CommandTypes.OPEN, TempBytes.ToList(), out cetype1, out error);
                cetype = cetype1;
            }
            if (result != RESIVE_RESULTS.OK)
                return result;
            if (cetype1.Length > 4)
                baud = cetype1[4].ToString();
            return RESIVE_RESULTS.OK;
        }
        private RESIVE_RESULTS BaudCmd(string ident, string baud, out string error)
        {
            var request = new List<byte>();
            // The frame is ACK, then the characters 0, the speed character and 1, then CR LF; for
            // baud 5 the bytes are 0x06 followed by 051 and CR LF.
            request.Add(0x06);
            request.AddRange(Encoding.ASCII.GetBytes("0" + baud + "1\r\n"));
            var result = ExecuteReuqest(CommandTypes.BAUD, request, out var ack, out error);
            // Any failure closes the session before returning, so the caller must start again from
            // the identification step.
            if (result != RESIVE_RESULTS.OK)
            {
                CloseSession();
                return result;
            }
            if (ack.Contains("ERR"))
            {
                error = ack;
                return RESIVE_RESULTS.METER_ERROR;
            }
            return RESIVE_RESULTS.OK;
        }
        private RESIVE_RESULTS AuthCmd(string password, out string error)
        {
            var request = new List<byte>();
            request.Clear();
            // The frame is SOH, command P1, STX, the password in brackets, ETX, then the BCC that
            // CalcBCC computes over everything after SOH.
            request.Add(SOH);
            request.AddRange(Encoding.ASCII.GetBytes("P1"));
            request.Add(STX);
            request.AddRange(Encoding.ASCII.GetBytes("(" + password + ")"));
            request.Add(ETX);
            request.Add(CalcBCC(request));
            var result = ExecuteReuqest(CommandTypes.AUTHENTIFICATION, request, out string recived, out error);
            // Link failures close the session; INVALID_PASSWORD, METER_ERROR and ERROR are
            // returned with the session still open.
            if (result == RESIVE_RESULTS.NAK ||
              result == RESIVE_RESULTS.INVALID_BCC ||
              result == RESIVE_RESULTS.TIME_OUT ||
              result == RESIVE_RESULTS.ERR_RECOVER ||
              result == RESIVE_RESULTS.STOP)
            {
                CloseSession();
                return result;
            }
            return result;
        }


        /// <summary> Open session, including BAUD and AUTHENTIFICATION </summary>
        public RESIVE_RESULTS OpenSession(string ident, string password, out string cetype, out string error)
        {
            string baud;
            // The steps must run in this order: identification, speed acknowledgement, then the
            // optional password. The first non-OK result stops the chain.
            var result = OpenCmd(ident, out baud, out cetype, out error);
            if (result != RESIVE_RESULTS.OK) return result;
            result = BaudCmd(ident, baud, out error);
            // A meter error at the speed step gets one full restart: break frame, identification
            // and speed again.
            if (result == RESIVE_RESULTS.METER_ERROR)
            {
                CloseSession();
                result = OpenCmd(ident, out baud, out cetype, out error);
                if (result != RESIVE_RESULTS.OK)
                    return result;
                result = BaudCmd(ident, baud, out error);
            }

            if (result != RESIVE_RESULTS.OK)
                return result;

            // A null or empty password skips authentication, and the session is returned open.
            if (!string.IsNullOrEmpty(password))
                return AuthCmd(password, out error);

            return RESIVE_RESULTS.OK;
        }

        /// <summary> Send read data request </summary>
        public RESIVE_RESULTS Read(string cmd, bool needStopByError, out string answer, out string error)
        {
            // The request is SOH, R1, STX, the command text as given, ETX and the BCC; callers in
            // this class pass commands in the NAME(args) form, such as MODEL().
            var request = new List<byte>();
            request.Clear();
            request.Add(SOH);
            request.AddRange(Encoding.ASCII.GetBytes("R1"));
            request.Add(STX);
            request.AddRange(Encoding.ASCII.GetBytes(cmd));
            request.Add(ETX);
            request.Add(CalcBCC(request));

            var result = ExecuteReuqest(CommandTypes.READ, request, out answer, out error);
            // With needStopByError false, a METER_ERROR is returned with the session left open, so
            // the caller may keep sending commands.
            if (needStopByError && result == RESIVE_RESULTS.METER_ERROR)
            {
                CloseSession();
                return result;
            }
            // Link-level failures close the session; ERROR from a failed write or an exception is
            // returned without a close.
            if (result == RESIVE_RESULTS.NAK ||
                result == RESIVE_RESULTS.INVALID_BCC ||
                result == RESIVE_RESULTS.TIME_OUT ||
                result == RESIVE_RESULTS.ERR_RECOVER ||
                result == RESIVE_RESULTS.STOP)
            {
                CloseSession();
                return result;
            }
            return result;
        }

        /// <summary> Send write data request </summary>
        public RESIVE_RESULTS Write(string cmd, bool needStopByError, out string error)
        {
            // Uses the same framing as Read but with command W1; the reply text is discarded, and
            // only the result and error are returned.
            var request = new List<byte>();
            request.Clear();
            request.Add(SOH);
            request.AddRange(Encoding.ASCII.GetBytes("W1"));
            request.Add(STX);
            request.AddRange(Encoding.ASCII.GetBytes(cmd));
            request.Add(ETX);
            request.Add(CalcBCC(request));
            var result = ExecuteReuqest(CommandTypes.WRITE, request, out var answer, out error);
            if (needStopByError && result == RESIVE_RESULTS.METER_ERROR)
            {
                CloseSession();
                return result;
            }
            if (result == RESIVE_RESULTS.NAK ||
                result == RESIVE_RESULTS.INVALID_BCC ||
                result == RESIVE_RESULTS.TIME_OUT ||
                result == RESIVE_RESULTS.ERR_RECOVER ||
                result == RESIVE_RESULTS.STOP)
            {
                CloseSession();
                return result;
            }
            return result;
        }
        /// <summary> Close session</summary>
        public void CloseSession()
        {
            if (CommInterface == null)
                throw new Exception("CommInterface not defined (is null)");

            // The break frame has no STX, and no reply is awaited; the one-second pause keeps any
            // next request at least a second after the break.
            var request = new List<byte>() {SOH};
            request.AddRange(Encoding.ASCII.GetBytes("B0"));
            request.Add(ETX);
            request.Add(CalcBCC(request));

            byte[] outBytes = AddParity(request.ToArray());
            string err = "";
            // Unlike the other calls, a write failure here throws instead of returning a result.
            if (!CommInterface.Write(outBytes, 0, outBytes.Length, ref err))
                throw new Exception(err);
            Thread.Sleep(1000);
        }



        /// <summary>
        /// Wraps OpenSession so failures go to CommInterface.RecognizeResult instead of coming back
        /// as a result code; on OK nothing is reported.
        /// </summary>
        public void OpenSession(string ident, string password, out string cetype)
        {
            var resultOpenSession = OpenSession(ident, password, out cetype, out var error);
            if (resultOpenSession != RESIVE_RESULTS.OK)
                CommInterface.RecognizeResult(resultOpenSession, error);
        }


        /// <summary>
        /// Same wrapping for Read: only a non-OK result is passed to RecognizeResult along with its
        /// error text.
        /// </summary>
        public void Read(string cmd, bool needStopByError, out string answer)
        {
            var resultRead = Read(cmd, needStopByError, out answer, out var error);
            if (resultRead != RESIVE_RESULTS.OK)
                CommInterface.RecognizeResult(resultRead, error);
        }

        public void Write(string cmd, bool needStopByError)
        {
            var resultWrite = Write(cmd, needStopByError, out var error);
            if (resultWrite != RESIVE_RESULTS.OK)
                CommInterface.RecognizeResult(resultWrite, error);
        }

        /// <summary>Если связь идет с версиям ниже 12, то выходим в ошибку</summary>
        /// <param name="cetype">СЕТИП</param>
        private void Check303Vers(string cetype)
        {
            // Only identification text containing 303 or 301 is checked. It passes if it also
            // contains v11.8 or v12; otherwise METER_WITHOUT_GSM is reported.
            if (cetype.Contains("303") || cetype.Contains("301"))
            {
                if (!cetype.Contains("v11.8") && !cetype.Contains("v12"))
                    CommInterface.RecognizeResult(RESIVE_RESULTS.METER_WITHOUT_GSM, "");
            }
        }

        /// <summary>Открывает прямой канал (без проверки что это 304)</summary>
        /// <param name="timeDirect">Время работы в быб:хх</param>
        private void OpenDirect304(int timeDirect)
        {
            string responceString;
            // Needs an open session; because needStopByError is true, a meter error from this read
            // closes the session.
            Read(string.Format("MODEL()"), true, out responceString);
            // Bit 0x100 of the MODEL value (hex, as GetPortNumberForSpds reads it) marks a meter
            // without a GSM module.
            if ((Convert.ToInt32(GetOneValue(responceString), 16) & 0x100) > 0)
            {
                CloseSession();
                CommInterface.RecognizeResult(RESIVE_RESULTS.METER_WITHOUT_GSM, "");
            }
            // timeDirect is written in decimal inside DIREC(), and the session is closed after the
            // write.
            Write(string.Format("DIREC({0})", timeDirect), true);
            CloseSession();
        }

        /// <summary>Открывает прямой канал</summary>
        ///<param name="skop">скоп</param>
        /// <param name="portNumber">Номер порта</param>
        /// <param name="timeDirect">Время работы в быб:хх</param>
        private void OpenDirectDLMS(Scsd skop, int portNumber, int timeDirect)
        {
            // A port number of 0 means it is chosen from the meter's data through
            // GetPortNumberForSpds, which reads MODEL() over the open session.
            if (portNumber == 0)
                portNumber = GetPortNumberForSpds(skop);

            // The port goes in the upper byte and the time in the low byte, written as uppercase
            // hex: port 3 and time 30 give 0x300 + 0x1E, so CMDDI(31E). A timeDirect above 255
            // carries into the port bits.
            var cmd = string.Format("CMDDI({0:X})", (portNumber << 8) + timeDirect);//Пишем в счетчик номер порта

            Write(cmd, true);
            CloseSession();
        }

        private int GetPortNumberForSpds(Scsd skop)
        {
            int portNumber;
            // When the V2 text contains 307, 207 or 208, bit 11 of the hex MODEL value picks port
            // 3 or 1. Otherwise bit 0x20 must also be set for that choice, and port 2 is used if
            // it is clear. Example: MODEL 820 hex gives port 3, MODEL 20 gives 1, and MODEL 0
            // gives 2 on the second branch.
            string v2Str = skop.V2.ToString();
            if (v2Str.Contains("307") || v2Str.Contains("207") || v2Str.Contains("208"))
            {
                string modelStr;
                Read(string.Format("MODEL()"), true, out modelStr);

                if (IsChangeModul(Convert.ToUInt32(GetOneValue(modelStr), 16)))
                    portNumber = 0x03;
                else
                    portNumber = 0x01;
            }
            else
            {
                string modelStr;
                Read(string.Format("MODEL()"), true, out modelStr);
                if ((Convert.ToInt32(GetOneValue(modelStr), 16) & 0x020) > 0)
                {
                    if (IsChangeModul(Convert.ToUInt32(GetOneValue(modelStr), 16)))
                        portNumber = 0x03;
                    else
                        portNumber = 0x01;
                }
                else
                    portNumber = 0x02;
            }
            return portNumber;
        }
        /// <summary>Определение наличия доп модуля при работе с заряжаемой батареей</summary>
        /// <param name="Model">Модель</param>
        private bool IsChangeModul(uint Model)
        {
            // True when bit 11 of the model value is set; 0x820 gives (0x820 >> 11) & 1 = 1.
            if ((uint)GetBitFrame(Model, 11, 1) == 0x1)
                return true;
            return false;
        }

        /// <summary>Вытаскивает значения бит</summary>
        private uint GetBitFrame(uint source, int position, int length)
        {
            // The mask keeps the lowest length bits: length 1 gives uint.MaxValue >> 31 = 1, and
            // length 4 gives 0xF. length must be 1 to 32, because C# masks a shift count of 32 to
            // 0 and would keep the whole value.
            return (source >> position) & (uint.MaxValue >> (32 - length));
        }

        /// <summary>Открывает прямой канал</summary>
        /// <param name="timeDirect">Время работы в быб:хх</param>
        private void OpenDirect303(int timeDirect)
        {
            string responceString;
            Read(string.Format("COMPL()"), true, out responceString);
            if ((Convert.ToInt32(GetOneValue(responceString)) & 0x100) > 0)
            {
                CloseSession();
                CommInterface.RecognizeResult(RESIVE_RESULTS.METER_WITHOUT_GSM, "");
            }
            Write(string.Format("DIREC({0})", timeDirect), true);
            CloseSession();
        }

        /// <summary> Открытие прямого канала</summary>
        public void OpenDirect(string ident, string password, int portNumber, int timeDirect)
        {
            string cetype1;
            // The void OpenSession passes failures to RecognizeResult; cetype1 is then inspected
            // for the meter family.
            OpenSession(ident, password, out cetype1);
            Check303Vers(cetype1);//если связь идет с версиям ниже 12, то выходим в ошибку
            if (cetype1.Contains("304"))
            {
                OpenDirect304(timeDirect);
                return;
            }
            string SCSDs;
            // Non-304 meters are identified by reading SCSD_() and building an Scsd from its first
            // bracketed value; a direct channel is opened only when its V2 text contains one of
            // the listed codes.
            Read(string.Format("SCSD_()"), true, out SCSDs);
            var skop = Scsd.CreateScsd(GetOneValue(SCSDs));
            string v2Str = skop.V2.ToString();
            if (v2Str.Contains("308") || v2Str.Contains("208") || v2Str.Contains("207") || v2Str.Contains("307") ||
                v2Str.Contains("401"))//подключение есть
            {
                OpenDirectDLMS(skop, portNumber, timeDirect);
                return;
            }
            // Every other meter reaches this point and is reported as METER_WITHOUT_GSM.
            CommInterface.RecognizeResult(RESIVE_RESULTS.METER_WITHOUT_GSM, "");
        }

        public List<Data> GetValues(string getString)
        {
            var outData = new List<Data>();
            // Meter error codes are looked for first: (ERR followed by digits, then (ER followed
            // by digits. Either is reported as METER_ERROR with the number padded to two digits,
            // so (ERR5) and (ER5) both give ERR05.
            string RegValstring = @"(?<=[(]ERR)\d+";
            Match RegVal = Regex.Match(getString, RegValstring);
            if (RegVal.Success)
                CommInterface.RecognizeResult(RESIVE_RESULTS.METER_ERROR, "ERR" + Convert.ToInt32(RegVal.Value).ToString("D2"));
            RegValstring = @"(?<=[(]ER)\d+";
            RegVal = Regex.Match(getString, RegValstring);
            if (RegVal.Success)
                CommInterface.RecognizeResult(RESIVE_RESULTS.METER_ERROR, "ERR" + Convert.ToInt32(RegVal.Value).ToString("D2"));

            // Each match may hold a name followed by an opening bracket, and a value running up to
            // a closing bracket; a value with no name in front is added to the previous name.
            // Example: VOLTA(220)(230) yields one Data named VOLTA with the values 220 and 230.
            const string PattRegXX = @"\b*?(?<Parametr>\w+(?=[(]))*([(])?(?<Value>[^(]+(?=[)]))*\b";
            var matchCollection = Regex.Matches(getString, PattRegXX);
            var lastParametr = "";
            var parametrValues = new List<string>();
            foreach (Match m in matchCollection)
            {
                var parametrName = m.Groups["Parametr"].Value;
                var value = m.Groups["Value"].Value;
                // Empty matches between tokens carry neither group and are skipped.
                if (value == "" && parametrName == "")
                    continue;
                if (parametrName == "")
                    parametrName = lastParametr;
                // A new name closes the previous entry, so a name that appears again later starts
                // a second Data instead of merging with the first. Values seen before any name are
                // stored under an empty name.
                if (parametrName != lastParametr && parametrValues.Count > 0)
                {
                    outData.Add(new Data(lastParametr, parametrValues.ToArray()));
                    parametrValues.Clear();
                }
                lastParametr = parametrName;
                parametrValues.Add(value);
            }
            if (parametrValues.Count > 0)
                outData.Add(new Data(lastParametr, parametrValues.ToArray()));

            return outData;
        }

        public string GetOneValue(string answer)
        {
            // Returns the first value of the first parsed entry, or an empty string when the
            // answer has none.
            var Values = GetValues(answer);
            if (Values.Count > 0 && Values[0].Values != null && Values[0].Values.Length > 0)
                return Values[0].Values[0];
            return "";
        }

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            // Calls after the first do nothing; only CommInterface is released, and only on the
            // disposing path.
            if (!disposedValue)
            {
                if (disposing)
                {
                    CommInterface?.Dispose();
                }
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
