/*
 * Exercises the Dalnovo channel end to end. Channel() loads the channels as the program does and
 * points the driver settings at a loopback TcpListener. That listener runs a fake module that
 * answers plain commands with "OK " plus the command, and frames starting with C0 with an MCP
 * reply. Tests open, send with and without MCP framing, and close. They check both the replies
 * passed to OnOnceSendMessage and the raw frames the module received. Other tests cover a refused
 * connection, the list-returning Send overload, and loading the channels from a folder without the
 * driver DLL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ChannelBase;
using ChannelSupport;
using ChannelTcpIP;
using ChannelTcpIpDalnovo;
using Xunit;

namespace JaltaRen.Tests
{
    /// <summary>
    /// Канал Dalnovo, как его находит программа, через замену драйвера Ethernet_IS.dll
    /// (stubs/Ethernet_IS); модуль за обменом играет TcpListener на 127.0.0.1.
    /// </summary>
    [Collection("ChannelSupportMain")]
    public class DalnovoTests
    {
        [Fact]
        public void SendsCommandsWithAndWithoutMcpAndPassesEachReply()
        {
            var channel = Channel(out var module);
            var replies = new List<string>();
            OnOnceSendMessage onReply = (phone, message, platform) => { replies.Add(message); return MessagingResult.Success(); };
            channel.OnOnceSendMessage += onReply;
            try
            {
                Assert.Equal(Results.Success, channel.Open().Result);
                Assert.True(channel.IsOpen());
                // The same open connection carries a plain send and then an MCP send, so the
                // module sees four frames in that order.
                Assert.Equal(Results.Success, channel.Send(Commands("AT+A", "AT+B"), 1, CancellationToken.None, IsMcp: false).Result);
                Assert.Equal(Results.Success, channel.Send(Commands("AT+C", "AT+D"), 1, CancellationToken.None, IsMcp: true).Result);
                Assert.Equal(Results.Success, channel.Close().Result);
                // IsOpen follows Open and Close, not just the object's existence.
                Assert.False(channel.IsOpen());
                // Close ends the module's read loop; waiting for the server here makes received
                // complete for the checks after finally.
                Assert.True(module.Server.Wait(5000));
            }
            finally
            {
                channel.OnOnceSendMessage -= onReply;
                // This Close runs a second time after a successful one above; it matters when an
                // assertion fails before that.
                channel.Close();
                module.Listener.Stop();
            }
            // Replies keep the module's "OK " prefix and the whole command, in send order across
            // both sends.
            Assert.Equal(new[] { "OK AT+A", "OK AT+B", "OK AT+C", "OK AT+D" }, replies);
            // The first two frames are the bare ASCII commands, with no framing.
            Assert.Equal(new[] { "AT+A", "AT+B" }, module.Received.Take(2).Select(Encoding.ASCII.GetString));
            // MCP: 23 байта заголовка, команда, 00, CRC, C0
            Assert.All(module.Received.Skip(2), f => Assert.Equal(0xC0, f[0]));
            // The 27 is the 23 leading bytes plus the 00, two CRC bytes and closing C0, leaving
            // only the command.
            Assert.Equal(new[] { "AT+C", "AT+D" }, module.Received.Skip(2).Select(f => Encoding.ASCII.GetString(f, 23, f.Length - 27)));
        }

        [Fact]
        public void RefusedConnectionGivesError()
        {
            var channel = Channel(out var module);
            module.Listener.Stop(); // на порту никто не слушает: драйвер не соединится
            var result = channel.Open();
            Assert.Equal(Results.Error, result.Result);
            // Only a non-empty message is required, so the driver's wording is not fixed by the
            // test.
            Assert.False(string.IsNullOrEmpty(result.Message));
            Assert.False(channel.IsOpen());
        }

        [Fact]
        public void ListSendSendsEveryCommand()
        {
            // The cast reaches the Send overload that takes strings and returns the replies in
            // RecivedMessage; the test calls it without an explicit Open.
            var channel = (DalnovoMessaging)Channel(out var module);
            try
            {
                var result = channel.Send(new List<string> { "AT+A", "AT+B" }, CancellationToken.None, null);
                Assert.Equal(new[] { "OK AT+A", "OK AT+B" }, result.RecivedMessage);
            }
            finally
            {
                channel.Close();
                module.Listener.Stop();
            }
        }

        [Fact]
        public void ChannelsLoadWithoutDriver()
        {
            // папка программы без Ethernet_IS.dll, с неуправляемой dll среди каналов: каналы загружаются,
            // Dalnovo отказывает при Open
            string dir = Path.Combine(Path.GetTempPath(), "jaltaren-nodriver-" + Guid.NewGuid());
            // A fresh temp folder gets a Channels subfolder holding copies of the program's
            // channel DLLs.
            Directory.CreateDirectory(Path.Combine(dir, "Channels"));
            foreach (var dll in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Channels")))
            {
                File.Copy(dll, Path.Combine(dir, "Channels", Path.GetFileName(dll)));
            }
            // Four bytes starting with MZ make a file that is not a loadable .NET assembly, so
            // LoadAssembly must get past it without throwing.
            File.WriteAllBytes(Path.Combine(dir, "Channels", "Native.dll"), new byte[] { (byte)'M', (byte)'Z', 0, 0 });
            string old = Directory.GetCurrentDirectory();
            // LoadAssembly runs with the temp folder as current directory; the process-wide
            // current directory is restored in finally.
            Directory.SetCurrentDirectory(dir);
            try
            {
                // Channels already holds entries from earlier loads in the process, so this call's
                // entries are the ones past the previous count.
                int before = ChannelSupportMain.Channels.Count;
                ChannelSupportMain.LoadAssembly();
                var added = ChannelSupportMain.Channels.Skip(before).ToList();
                // Six distinct channel types must come from the copied DLLs.
                Assert.Equal(6, added.Select(c => c.ChannelType).Distinct().Count());
                var dalnovo = added.Last(c => c.ChannelType == SendingChannel.TcpIpDalnovo);
                // With no driver beside the program, the Dalnovo settings have no DllPath, and
                // Open reports an error instead of throwing.
                Assert.Null(((ConnectionSetting)dalnovo.Settings).DllPath);
                Assert.Equal(Results.Error, dalnovo.Open().Result);
            }
            finally
            {
                Directory.SetCurrentDirectory(old);
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Each command becomes its own ASCII byte array, one entry per send step.
        /// </summary>
        private static List<byte[]> Commands(params string[] commands)
        {
            return commands.Select(Encoding.ASCII.GetBytes).ToList();
        }

        /// <summary>
        /// Канал из ChannelSupportMain.LoadAssembly; настройки драйвера - адрес модуля "127.0.0.1:порт".
        /// Модуль отвечает "OK команда", на кадр MCP - кадром MCP.
        /// </summary>
        private static IChannel Channel(out (TcpListener Listener, Task Server, List<byte[]> Received) module)
        {
            ChannelSupportMain.LoadAssembly();
            IChannel channel = ChannelSupportMain.GetChannel(SendingChannel.TcpIpDalnovo);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var received = new List<byte[]>();
            var server = Task.Run(() =>
            {
                // The try keeps the task from faulting when RefusedConnectionGivesError stops the
                // listener before any client connects.
                try
                {
                    using var client = listener.AcceptTcpClient();
                    var stream = client.GetStream();
                    var buffer = new byte[4096];
                    int n;
                    while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        var frame = buffer.Take(n).ToArray();
                        received.Add(frame);
                        // A first byte of C0 marks an MCP frame, and the command is cut out from
                        // offset 23 with 27 framing bytes dropped; otherwise the whole frame is
                        // the command.
                        var reply = frame[0] == 0xC0
                            ? McpReply("OK " + Encoding.ASCII.GetString(frame, 23, frame.Length - 27))
                            : Encoding.ASCII.GetBytes("OK " + Encoding.ASCII.GetString(frame));
                        stream.Write(reply, 0, reply.Length);
                    }
                }
                catch (Exception)
                {
                    // слушатель остановлен до подключения
                }
            });
            ((ConnectionSetting)channel.Settings).DalnovoDllSettings =
                Encoding.ASCII.GetBytes("127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            // The listener, server task and received list go back to the test so it can stop the
            // listener and inspect the frames.
            module = (listener, server, received);
            return channel;
        }

        /// <summary>
        /// Ответ модуля на команду записи: C0 07 01 11 FF FF FF FF L L 00 00 00 00 05 03 01, текст, CRC, C0.
        /// </summary>
        private static byte[] McpReply(string text)
        {
            var reply = new List<byte> { 0xC0, 0x07, 0x01, 0x11, 0xFF, 0xFF, 0xFF, 0xFF, 0x10, 0, 0, 0, 0, 0, 0x05, 0x03, 0x01 };
            reply.AddRange(Encoding.ASCII.GetBytes(text));
            // The CRC runs through Mcp.NeroCrc16 one byte at a time, over everything after the
            // opening C0 and then two zero bytes. The result is appended low byte first, before
            // the closing C0.
            ushort crc = 0;
            foreach (byte b in reply.Skip(1).Concat(new byte[] { 0, 0 }))
            {
                crc = Mcp.NeroCrc16(b, crc);
            }
            reply.AddRange(new byte[] { (byte)crc, (byte)(crc >> 8), 0xC0 });
            return reply.ToArray();
        }
    }
}
