/*
 * Drives the program's TCP/IP channel, found through ChannelSupportMain, against a loopback
 * TcpListener that plays the module. The Exchange helper does the following, in order: it opens
 * the channel, sends two commands, optionally sends them again after a pause, and closes. It also
 * collects the frames the fake module received and the replies the handler saw. Each test checks
 * one outcome: plain and MCP-framed exchanges, a silent module, a handler error, a user stop, and
 * reuse of one connection. The class sits in the ChannelSupportMain collection, so xUnit does not
 * run it in parallel with other tests in that collection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ChannelBase;
using ChannelSupport;
using ChannelTcpIP;
using ResourcesLib.Properties;
using Xunit;

namespace JaltaRen.Tests
{
    [Collection("ChannelSupportMain")]
    public class ChannelTcpTests
    {
        [Fact]
        public void SuccessKeepsListWrapsStringLeavesNull()
        {
            // Success with no argument leaves RecivedMessage null, a single string is wrapped into
            // a one-element list, and a list is passed through as the same instance.
            Assert.Null(MessagingResult.Success().RecivedMessage);
            Assert.Equal(new[] { "OK" }, MessagingResult.Success("OK").RecivedMessage);
            var list = new List<string> { "a", "b" };
            Assert.Same(list, MessagingResult.Success(list).RecivedMessage);
        }

        [Fact]
        public void ScsdFromVersionOrNull()
        {
            var scsd = Scsd.CreateScsd("2.0.15.3");
            Assert.Equal(new[] { 2, 0, 15, 3 }, new[] { scsd.V0, scsd.V1, scsd.V2, scsd.V3 });
            // A reply that is not a version string yields null instead of throwing.
            Assert.Null(Scsd.CreateScsd("ERROR"));
        }

        [Fact]
        public void SendsCommandsAndPassesEachReply()
        {
            // The fake module answers each command with "OK " plus its last character, so "AT+A"
            // gets "OK A"; the joined replies prove they were passed one by one in send order.
            var x = Exchange(false, 20, cmd => Encoding.ASCII.GetBytes("OK " + (char)cmd.Last()), r => MessagingResult.Success());
            Assert.Equal(Results.Success, x.Result.Result);
            Assert.Equal("OK A|OK B", string.Join("|", x.Replies));
            Assert.Equal(new[] { "AT+A", "AT+B" }, x.Sent.Select(Encoding.ASCII.GetString));
        }

        [Fact]
        public void McpFramesCommandsAndParsesReplies()
        {
            var x = Exchange(true, 20, cmd =>
            {
                // кадр: C0 ... 23 байта заголовка, команда, 00, CRC (младший байт первым), C0
                Assert.Equal(0xC0, cmd[0]);
                Assert.Equal(0xC0, cmd[^1]);
                Assert.Equal(0, cmd[^4]);
                // The CRC covers everything after the opening C0 up to and including the 00
                // terminator, and is compared with the two bytes before the closing C0, low byte
                // first.
                ushort crc = Crc(cmd.Skip(1).Take(cmd.Length - 4));
                Assert.Equal(crc, cmd[^3] | cmd[^2] << 8);
                // cmd[^5] is the last character of the command, just before the 00.
                string text = "OK " + (char)cmd[^5];
                // Fixed reply header; after it come the text, a CRC over everything but the
                // leading C0, and the closing C0.
                var reply = new List<byte> { 0xC0, 0x07, 0x01, 0x11, 0xFF, 0xFF, 0xFF, 0xFF, 0x10, 0, 0, 0, 0, 0, 0x05, 0x03, 0x01 };
                reply.AddRange(Encoding.ASCII.GetBytes(text));
                crc = Crc(reply.Skip(1));
                reply.AddRange(new byte[] { (byte)crc, (byte)(crc >> 8), 0xC0 });
                return reply.ToArray();
            }, r => MessagingResult.Success());
            Assert.Equal(Results.Success, x.Result.Result);
            Assert.Equal("OK A|OK B", string.Join("|", x.Replies));
            // Offset 23 skips the bytes before the command; the 27 removes those 23 plus the 00,
            // the two CRC bytes and the closing C0.
            Assert.Equal(new[] { "AT+A", "AT+B" }, x.Sent.Select(f => Encoding.ASCII.GetString(f, 23, f.Length - 27)));
        }

        [Fact]
        public void SilentModuleGivesTimeOut()
        {
            // With a one-second wait and a module that never answers, the first command times out
            // and the second is never sent.
            var x = Exchange(false, 1, cmd => null, r => MessagingResult.Success());
            Assert.Equal(Results.Error, x.Result.Result);
            Assert.Equal(Resources.TIME_OUT_MODULE, x.Result.Message);
            Assert.Empty(x.Replies);
            Assert.Single(x.Sent);
        }

        [Fact]
        public void HandlerErrorStopsTheLoop()
        {
            // The handler's Error result becomes the send result, and no further command is sent
            // after it.
            var x = Exchange(false, 20, cmd => Encoding.ASCII.GetBytes("ERROR"), r => MessagingResult.Error("bad " + r));
            Assert.Equal("bad ERROR", x.Result.Message);
            Assert.Single(x.Replies);
            Assert.Single(x.Sent);
        }

        [Fact]
        public void StopWhileWaitingGivesUserStop()
        {
            // the user presses stop once the module has the command and is silent
            using var stop = new CancellationTokenSource();
            // CancelAfter is started from the server task once the first command arrives, so
            // cancellation falls while the channel waits for a reply, not before sending.
            var x = Exchange(false, 20, cmd => { stop.CancelAfter(200); return null; }, r => MessagingResult.Success(), stop.Token);
            Assert.Equal(Results.UserStop, x.Result.Result);
            Assert.Single(x.Sent);
        }

        [Fact]
        public void SecondSendOnOneConnectionAfterWaitTime()
        {
            // ответы сразу, ожидание 1 с, вторая отправка того же Open через 1,5 с
            var x = Exchange(false, 1, cmd => Encoding.ASCII.GetBytes("OK " + (char)cmd.Last()), r => MessagingResult.Success(), secondSendAfter: 1500);
            Assert.Equal(Results.Success, x.Result.Result);
            Assert.Equal("OK A|OK B|OK A|OK B", string.Join("|", x.Replies));
        }

        /// <summary>
        /// Канал TCP/IP, как его находит программа; модуль играет TcpListener на 127.0.0.1.
        /// </summary>
        private static (MessagingResult Result, List<string> Replies, List<byte[]> Sent) Exchange(bool isMcp, int wait, System.Func<byte[], byte[]> module, System.Func<string, MessagingResult> handler, CancellationToken token = default, int secondSendAfter = 0)
        {
            // Loads the channel assemblies, then looks up the TCP/IP channel by its SendingChannel
            // value, as the program does.
            ChannelSupportMain.LoadAssembly();
            IChannel channel = ChannelSupportMain.GetChannel(SendingChannel.TcpIp);
            // Port 0 lets the OS pick a free port, which is read back from LocalEndpoint for the
            // channel settings.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var sent = new List<byte[]>();
            var server = Task.Run(() =>
            {
                using var client = listener.AcceptTcpClient();
                var stream = client.GetStream();
                var buffer = new byte[4096];
                int n;
                // Each Read is taken as one whole command; the loop ends when the channel closes
                // the connection and Read returns 0.
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    var cmd = buffer.Take(n).ToArray();
                    sent.Add(cmd);
                    var reply = module(cmd);
                    // A null from the module function means staying silent, which is how the
                    // timeout and stop cases are produced.
                    if (reply != null) stream.Write(reply, 0, reply.Length);
                }
            });
            var replies = new List<string>();
            OnOnceSendMessage onReply = (phone, message, platform) => { replies.Add(message); return handler(message); };
            // WaitResponceTime is the reply wait, in seconds, going by the timing tests above.
            channel.Settings = new TcpIpConnectionSetting { Ip = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port, WaitResponceTime = wait };
            channel.OnOnceSendMessage += onReply;
            try
            {
                Assert.Equal(Results.Success, channel.Open().Result);
                var commands = new List<byte[]> { Encoding.ASCII.GetBytes("AT+A"), Encoding.ASCII.GetBytes("AT+B") };
                var result = channel.Send(commands, 1, token, IsMcp: isMcp);
                // The repeat happens only after a successful first send, on the same open
                // connection without reopening.
                if (secondSendAfter > 0 && result.Result == Results.Success)
                {
                    Thread.Sleep(secondSendAfter);
                    result = channel.Send(commands, 1, token, IsMcp: isMcp);
                }
                // Closing the channel ends the server's read loop; waiting for the server makes
                // sure sent holds every command before it is returned.
                channel.Close();
                Assert.True(server.Wait(5000));
                return (result, replies, sent);
            }
            finally
            {
                // The handler is detached and the listener stopped even when an assertion above
                // fails.
                channel.OnOnceSendMessage -= onReply;
                listener.Stop();
            }
        }

        /// <summary>
        /// CRC-16 (полином 0x8005, начальное 0, без отражения) - независимая проверка Mcp.NeroCrc16.
        /// </summary>
        private static ushort Crc(IEnumerable<byte> data)
        {
            ushort crc = 0;
            foreach (byte b in data)
            {
                crc ^= (ushort)(b << 8);
                // MSB-first: each byte is XORed into the high byte, then shifted eight times,
                // XORing 0x8005 whenever the top bit falls out. For the single byte 0x01: 0x0100
                // reaches 0x8000 after seven shifts, and the eighth gives 0x0000 ^ 0x8005 =
                // 0x8005.
                for (int i = 0; i < 8; i++) crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x8005) : (ushort)(crc << 1);
            }
            return crc;
        }
    }
}
