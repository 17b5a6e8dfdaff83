using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using ChannelBase;
using ChannelSupport;
using GsmModemChannel;
using MasterSimChannel;
using Microsoft.Win32.SafeHandles;
using ModemComm.GsmCommunication;
using ResourcesLib.Properties;
using Xunit;

namespace JaltaRen.Tests
{
    /// <summary>
    /// Каналы GSM-модема (010) и Мастер-SIM (011), как их находит программа (ChannelSupportMain из
    /// папки Channels). Их Open берёт только порт из SerialPort.GetPortNames, а псевдотерминала там
    /// нет: тест кладёт в канал (его поле connection) GsmCommMain, открытый на псевдотерминале с
    /// FakeModem, - дальше работает код канала как есть.
    /// </summary>
    [Collection("ChannelSupportMain")]
    public class GsmModemTests
    {
        private const string Phone = "+71234567891";
        private const string PhoneField = "0B911732547698F1";
        // SMS-DELIVER от Phone: UCS2 "OK", 21.01.2025 19:00:00 +03:00.
        private const string ReplyPdu = "0004" + PhoneField + "0008" + "52101291000021" + "04" + "004F004B";
        // SMS-SUBMIT на Phone: UCS2 "A".
        private const string StoredPdu = "000100" + PhoneField + "0008" + "02" + "0041";

        private static T Channel<T>(SendingChannel type, FakeModem modem) where T : IChannel
        {
            ChannelSupportMain.LoadAssembly();
            var channel = (T)ChannelSupportMain.GetChannel(type);
            if (modem != null)
            {
                var connection = new GsmCommMain(modem.PortName, 9600, 5000);
                connection.Open();
                typeof(T).GetField("connection", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(channel, connection);
            }
            return channel;
        }

        [Fact]
        public void SendHandsModuleReplyToCallbackAndKeepsStorage()
        {
            using var modem = new FakeModem { Reply = ReplyPdu };
            for (int i = 1; i <= 3; i++)
            {
                modem.Memory["SM"].Add((i, 3, StoredPdu));
            }
            var channel = Channel<GsmMessaging>(SendingChannel.SmsModem, modem);
            channel.SettingsCurrent.WaitInterval = WaitIntervalType.Infinite;
            var answers = new List<string>();
            OnOnceSendMessage onReply = (phone, message, platform) =>
            {
                answers.Add(phone + " " + message);
                return MessagingResult.Success();
            };
            channel.OnOnceSendMessage += onReply;
            try
            {
                var send = new Dictionary<int, (string, string)> { [1] = ("0131323334353637380241424303", "ABC\r\n") };
                var result = channel.Send(send, 2, new CancellationTokenSource(15000).Token, Phone, null, false);

                Assert.Equal(Results.Success, result.Result);
                Assert.Equal(new[] { Phone + " OK" }, answers);
                Assert.Contains("000100" + PhoneField + "0008" + "0E" + "0131323334353637380241424303", modem.Commands);
                // занято 3 из 30: сохранённые сообщения остаются, удалён только прочитанный ответ
                Assert.DoesNotContain("AT+CMGD=1,4", modem.Commands);
                Assert.Equal(3, modem.Memory["SM"].Count);
            }
            finally
            {
                channel.OnOnceSendMessage -= onReply;
                channel.Close();
            }
        }

        [Fact]
        public void SendWithTimeLimitStopsWaitingForReply()
        {
            using var modem = new FakeModem();
            var channel = Channel<GsmMessaging>(SendingChannel.SmsModem, modem);
            channel.SettingsCurrent.WaitInterval = WaitIntervalType.Seconds;
            channel.SettingsCurrent.WaiteResponse = "1";
            try
            {
                var send = new Dictionary<int, (string, string)> { [1] = ("0131323334353637380241424303", "ABC\r\n") };
                var result = channel.Send(send, 2, new CancellationTokenSource(15000).Token, Phone, null, false);

                Assert.Equal(Results.Error, result.Result);
                Assert.Equal(Resources.WAITE_TIME_ELAPSED, result.Message);
            }
            finally
            {
                channel.Close();
            }
        }

        [Fact]
        public void SettingsSavedOnSimLoadBackAsOneText()
        {
            using var modem = new FakeModem();
            modem.Memory["SM"].Add((1, 1, ReplyPdu));
            var channel = Channel<MasterSimMessage>(SendingChannel.MasterSim, modem);
            try
            {
                // во второй части нечётное число байтов: она хранится с добавленным 00
                var saved = channel.SaveOnSim(new List<string> { "0131323334353637380241424303", "01313233343536373802444503" }, Phone);
                Assert.Equal(Results.Success, saved.Result);

                var loaded = channel.LoadFromStorage(0, true);

                Assert.Equal(Results.Success, loaded.Result);
                Assert.Equal(new[] { "01313233343536373802" + "414243" + "4445" + "03", Phone }, loaded.RecivedMessage);
            }
            finally
            {
                channel.Close();
            }
        }

        [Fact]
        public void LoadFromSimWithoutModemReportsEmptySim()
        {
            var result = Channel<MasterSimMessage>(SendingChannel.MasterSim, null).LoadFromStorage(0, true);

            Assert.Equal(Results.Error, result.Result);
            Assert.Equal(Resources.Lang_SimEmpty, result.Message);
        }

        [Fact]
        public void StoredMessagesListedAsNumberedTexts()
        {
            using var modem = new FakeModem();
            modem.Memory["ME"].Add((1, 1, ReplyPdu));
            modem.Memory["ME"].Add((2, 3, StoredPdu));
            var channel = Channel<MasterSimMessage>(SendingChannel.MasterSim, modem);
            try
            {
                var result = channel.LoadFromStorage(1, false);

                Assert.Equal(Results.Success, result.Result);
                var texts = result.RecivedMessage;
                Assert.Equal(2, texts.Count);
                Assert.StartsWith($"{Resources.LngMessageCount}: 2", texts[0]);
                Assert.Contains(string.Format(Resources.Lng_IndexFormat, 1), texts[0]);
                Assert.Contains(string.Format(Resources.Lng_SavedInFormat, "ME"), texts[0]);
                Assert.Contains(string.Format(Resources.Lng_MessageStatusFormat, Resources.Read), texts[0]);
                Assert.Contains($"{Resources.Lng_Sender}: {Phone}", texts[0]);
                Assert.Contains(Environment.NewLine + "OK" + Environment.NewLine, texts[0]);
                Assert.DoesNotContain(Resources.LngMessageCount, texts[1]);
                Assert.Contains(string.Format(Resources.Lng_IndexFormat, 2), texts[1]);
                Assert.Contains($"{Resources.Lng_Recipient}: {Phone}", texts[1]);
                Assert.Contains(Environment.NewLine + "0041" + Environment.NewLine, texts[1]);
            }
            finally
            {
                channel.Close();
            }
        }

        [Fact]
        public void MasterSimSelectsModemStorage()
        {
            using var modem = new FakeModem();
            var channel = Channel<MasterSimMessage>(SendingChannel.MasterSim, modem);
            try
            {
                var result = channel.ChangeSmsStorage(MasterSimChannel.SmsStorageType.Modem);

                Assert.Equal(Results.Success, result.Result);
                Assert.Contains("AT+CPMS=\"ME\"", modem.Commands);
            }
            finally
            {
                channel.Close();
            }
        }
    }

    /// <summary>
    /// Модем на стороне ведущего псевдотерминала: отвечает на команды AT (режим PDU), которыми
    /// говорит ModemComm, и хранит PDU в памятях SM и ME. После AT+CMGS в SM приходит Reply.
    /// </summary>
    internal sealed class FakeModem : IDisposable
    {
        [DllImport("libc", SetLastError = true)]
        private static extern int posix_openpt(int flags);

        [DllImport("libc")]
        private static extern int grantpt(int fd);

        [DllImport("libc")]
        private static extern int unlockpt(int fd);

        [DllImport("libc")]
        private static extern IntPtr ptsname(int fd);

        private readonly FileStream master;
        private readonly List<string> commands = new List<string>();
        private string memory = "SM";
        private string pending;
        private volatile bool disposed;

        public FakeModem()
        {
            int fd = posix_openpt(0x102); // O_RDWR | O_NOCTTY
            grantpt(fd);
            unlockpt(fd);
            PortName = Marshal.PtrToStringAnsi(ptsname(fd));
            master = new FileStream(new SafeFileHandle((IntPtr)fd, true), FileAccess.ReadWrite, 1);
            new Thread(Run) { IsBackground = true }.Start();
        }

        public string PortName { get; }

        public string Reply { get; set; }

        public Dictionary<string, List<(int Index, int Stat, string Pdu)>> Memory { get; } =
            new Dictionary<string, List<(int, int, string)>> { ["SM"] = new List<(int, int, string)>(), ["ME"] = new List<(int, int, string)>() };

        /// <summary>
        /// Принятые команды и PDU (без "\r" и Ctrl-Z).
        /// </summary>
        public List<string> Commands
        {
            get { lock (commands) { return commands.ToList(); } }
        }

        public void Dispose()
        {
            disposed = true;
            master.Dispose();
        }

        private void Run()
        {
            var line = new StringBuilder();
            var buffer = new byte[256];
            while (!disposed)
            {
                int count;
                try
                {
                    count = master.Read(buffer, 0, buffer.Length);
                }
                catch (Exception)
                {
                    // ведомая сторона ещё не открыта или уже закрыта
                    Thread.Sleep(10);
                    continue;
                }
                foreach (char c in Encoding.ASCII.GetString(buffer, 0, count))
                {
                    if (c == '\r' || c == '\u001A')
                    {
                        Answer(line.ToString(), c == '\u001A');
                        line.Clear();
                    }
                    else if (c != '\n')
                    {
                        line.Append(c);
                    }
                }
            }
        }

        private void Answer(string command, bool isPdu)
        {
            lock (commands)
            {
                commands.Add(command);
            }
            var list = Memory[memory];
            if (isPdu)
            {
                if (pending == "CMGW")
                {
                    list.Add((NextIndex(list), 2, command));
                    Write($"+CMGW: {list.Last().Index}");
                }
                else
                {
                    if (Reply != null)
                    {
                        Memory["SM"].Add((NextIndex(Memory["SM"]), 0, Reply));
                    }
                    Write("+CMGS: 1");
                }
                return;
            }
            var storage = System.Text.RegularExpressions.Regex.Match(command, "^AT\\+CPMS=\"(\\w+)\"");
            if (storage.Success)
            {
                memory = storage.Groups[1].Value;
                int used = Memory[memory].Count;
                Write($"+CPMS: {used},30,{used},30,{used},30");
            }
            else if (command == "AT+CPMS?")
            {
                int used = list.Count;
                Write($"+CPMS: \"{memory}\",{used},30,\"{memory}\",{used},30,\"{memory}\",{used},30");
            }
            else if (command == "AT+CMGL=4")
            {
                Write(string.Join("\r\n", list.Select(m => $"+CMGL: {m.Index},{m.Stat},,{m.Pdu.Length / 2 - 1}\r\n{m.Pdu}")));
            }
            else if (command == "AT+CMGD=1,4")
            {
                list.Clear();
                Write(null);
            }
            else if (command.StartsWith("AT+CMGD="))
            {
                list.RemoveAll(m => m.Index == int.Parse(command.Substring(8)));
                Write(null);
            }
            else if (command.StartsWith("AT+CMGS=") || command.StartsWith("AT+CMGW="))
            {
                pending = command.Substring(3, 4);
                master.Write(Encoding.ASCII.GetBytes("\r\n> "));
            }
            else if (command.Length > 0)
            {
                Write(command == "AT" || command == "ATE0" || command == "AT+CMGF=0" ? null : "ERROR");
            }
        }

        private static int NextIndex(List<(int Index, int Stat, string Pdu)> list)
        {
            return list.Count == 0 ? 1 : list.Max(m => m.Index) + 1;
        }

        /// <summary>
        /// Ответ с итогом OK; "ERROR" - только он.
        /// </summary>
        private void Write(string text)
        {
            string answer = text == "ERROR" ? "\r\nERROR\r\n" : (string.IsNullOrEmpty(text) ? "" : "\r\n" + text + "\r\n") + "\r\nOK\r\n";
            master.Write(Encoding.ASCII.GetBytes(answer));
        }
    }
}
