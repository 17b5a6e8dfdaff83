/*
 * Runs the program's model, helpers and view models without opening windows. Tests that need the
 * model rebuild it through CreateModel from the test output folder and compare what it loaded with
 * the DLL and JSON files present there. The other tests call static helpers and view models
 * directly, with fixed inputs and expected bytes or texts. The send test swaps a channel and a
 * saved setting in shared state and restores both in a finally block, so later tests see the model
 * as it was built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using ChannelBase;
using JaltaRen.utils;
using JaltaRen.utils.SmsSupporter;
using JaltaRen.utils.validation;
using JaltaRen.ViewModel;
using ModulLib;
using Xunit;

namespace JaltaRen.Tests
{
    /// <summary>
    /// Программа (001) без окон: модель из папки вывода тестов, разложенной как вывод программы
    /// (Channels/, Moduls/, Configuration files/), имена модулей для выбора, тексты SMS, кадры MCP, проверка пароля.
    /// </summary>
    [Collection("ChannelSupportMain")]
    public class ProgramTests
    {
        /// <summary>
        /// AppContext.BaseDirectory is the folder of the test assembly, so every path below is
        /// built from it and not from the current directory, which CreateModel changes.
        /// </summary>
        private static readonly string OutDir = AppContext.BaseDirectory;

        private static void CreateModel()
        {
            // The current directory is pointed at the output folder before Create, and the first
            // test confirms that the model then places its configuration folder at OutDir plus
            // "Configuration files".
            Directory.SetCurrentDirectory(OutDir);
            ModelInitializator.Create();
        }

        /// <summary>
        /// A missing folder yields an empty array instead of an exception from GetFiles, so the
        /// NotEmpty checks below report the problem as a failed assertion.
        /// </summary>
        private static IEnumerable<string> Dlls(string folder) =>
            Directory.Exists(Path.Combine(OutDir, folder)) ? Directory.GetFiles(Path.Combine(OutDir, folder), "*.dll") : new string[0];

        /// <summary>
        /// Классы каналов и модулей (IChannel / IModul, Control в сигнатурах) грузятся при пустых сборках WPF
        /// из WpfFacade; их окна здесь не создаются.
        /// </summary>
        [Fact]
        public void ModelGetsEveryBuiltChannelModuleAndConfigurationFile()
        {
            CreateModel();
            var model = ModelInitializator.Model;

            Assert.Equal(Path.Combine(OutDir, "Configuration files"), ModelInitializator.ConfigFilesDirectory);
            var files = Directory.GetFiles(ModelInitializator.ConfigFilesDirectory, "*.json")
                .Select(Path.GetFileNameWithoutExtension).OrderBy(x => x).ToList();
            // The three JSON names fix the expected module set, and the next line requires
            // ModulClasses to have exactly these keys, one per configuration file.
            Assert.Equal(new[] { "GSM II", "GSM IV", "NB-IoT" }, files);
            Assert.Equal(files, model.ModulClasses.Keys.OrderBy(x => x));
            // The dictionary key is the file name while ModulNameShow is the display text, so "GSM
            // IV" is shown as "GSM + 4G LTE".
            Assert.Equal("GSM + 4G LTE", model.ModulClasses["GSM IV"].ModulNameShow);
            Assert.Equal(new List<int> { 8420 }, model.ModulClasses["GSM IV"].Platforms);

            // Каждая DLL папки Channels даёт канал своего типа, ChannelSupport - канал «только текст».
            var channelDlls = Dlls("Channels").Select(Path.GetFileNameWithoutExtension).ToList();
            Assert.NotEmpty(channelDlls);
            // Comparing the assembly names of the channel objects with the DLL names plus
            // ChannelSupport checks that each DLL gives exactly one channel and that nothing else
            // adds one.
            Assert.Equal(channelDlls.Append("ChannelSupport").OrderBy(x => x), model.Channels.Values.Select(c => c.GetType().Assembly.GetName().Name).OrderBy(x => x));
            Assert.All(model.Channels, c => Assert.Equal(c.Key, c.Value.ChannelType));

            // Каждый класс модуля папки Moduls получает описание из файла своего ModulName и свои каналы.
            var modulTypes = Dlls("Moduls").SelectMany(d => Assembly.LoadFrom(d).GetTypes())
                .Where(t => t.IsClass && !t.IsAbstract && typeof(IModul).IsAssignableFrom(t)).ToList();
            Assert.NotEmpty(modulTypes);
            foreach (var type in modulTypes)
            {
                // Assert.Single fails both when a module type is absent from model.Moduls and when
                // it appears under two keys.
                var entry = Assert.Single(model.Moduls, m => m.Value.GetType() == type);
                IModul modul = entry.Value;
                // Assert.Same requires the module to hand back the very ModulClasses object stored
                // under its key, not an equal copy.
                Assert.Same(model.ModulClasses[entry.Key], modul.GetModulClass());
                Assert.Equal(modul.ModulName, modul.GetModulClass().ModulName);
                // The expected sequence keeps the model's channel order and only the channels
                // whose type is listed in ModulAvaibleChannel, so a module's Channels must be that
                // filter, in that order.
                Assert.Equal(model.Channels.Values.Where(c => modul.ModulAvaibleChannel.Contains(c.ChannelType)), modul.Channels);
                Assert.Contains(modul.Channels, c => c.ChannelType == SendingChannel.TcpIp);
            }
        }

        /// <summary>
        /// Канал «только текст» ни одна DLL не даёт: его создаёт ChannelSupport, и модель отдаёт его каждому модулю.
        /// </summary>
        [Fact]
        public void TextOnlyChannelReachesEveryModule()
        {
            CreateModel();
            // The indexer throws if no OnlyText channel was added, which fails the test before the
            // name check.
            IChannel text = ModelInitializator.Model.Channels[SendingChannel.OnlyText];

            Assert.Equal(ResourcesLib.Properties.Resources.Lang_SendTypeSms, text.GetChannelName());
            Assert.All(ModelInitializator.Model.Moduls.Values, m => Assert.Contains(text, m.Channels));
        }

        [Theory]
        [InlineData("8411", "GSM II")]
        [InlineData("8420", "GSM + 4G LTE")]
        [InlineData("8415", "NB-IoT")]
        [InlineData("8414", "")]
        public void SelectorNamesAndModuleTypeOfPlatform(string platform, string selectorName)
        {
            CreateModel();
            var loader = new JsonLoader();

            // Ordinal order puts "GSM + 4G LTE" before "GSM II" because '+' (0x2B) sorts below 'I'
            // (0x49), so the expected order does not depend on the culture of the machine.
            Assert.Equal(new[] { "GSM + 4G LTE", "GSM II", "NB-IoT" }, loader.ModuleNames.OrderBy(x => x, StringComparer.Ordinal));
            // JsonsName holds file names and ModuleNames holds display names, three of each, one
            // per JSON file.
            Assert.Equal(new[] { "GSM II", "GSM IV", "NB-IoT" }, loader.JsonsName.OrderBy(x => x));
            // The static map is keyed by display name, so "GSM + 4G LTE" leads back to file "GSM
            // IV", given in both tuple items.
            Assert.Equal(("GSM IV", "GSM IV"), JsonLoader.FileNameAndShowName["GSM + 4G LTE"]);
            // The inline cases pair a platform with its expected selector name: 8420, the only
            // entry of the GSM IV Platforms list checked earlier, gives that module's display
            // name, while 8414 expects an empty string.
            Assert.Equal(selectorName, UsefulMethods.GetModuleType(platform, "0", null));
        }

        [Fact]
        public void SmsCreatorFramesCommandWithShortAndLongPassword()
        {
            var creator = new SmsCreator();

            // 01, пароль (короче 8 знаков: 00 и FF до 8 байт), 02, команда 2F 09 FFFF, 17, 03.
            Assert.Equal("01" + "3132333400FFFFFF" + "02" + "2F09FFFF" + "17" + "03", creator.GainTextForImei("1234"));
            // An 8-character password fills the 8-byte field on its own as 16 hex digits with no
            // padding, and the command part differs from the IMEI request only in its second byte.
            Assert.Equal("01" + "3132333435363738" + "02" + "2F01FFFF" + "17" + "03", creator.GainTextForRequestStatus("12345678"));
        }

        [Fact]
        public void NeroCrc16IsCrc16Buypass()
        {
            ushort crc = 0;
            // Two zero bytes follow the message, the same way the Crc helper below finishes a
            // frame, so the expected value is that of the padded input.
            foreach (byte b in Encoding.ASCII.GetBytes("123456789").Concat(new byte[] { 0, 0 }))
            {
                // NeroCrc16 takes one byte and the running value and returns the new value, so the
                // CRC is threaded through the loop, starting from 0.
                crc = UsefulMethods.NeroCrc16(b, crc);
            }
            Assert.Equal(0xFEE8, crc);
        }

        [Fact]
        public void McpForNbPacksHexTextIntoCheckedFrame()
        {
            // The input is ASCII hex text, so the six characters "01AB17" become the three bytes
            // 0x01, 0xAB and 0x17 expected at offset 23.
            byte[] frame = UsefulMethods.MCP_for_NB(Encoding.ASCII.GetBytes("01AB17"));

            // 3 + 1 + 26 gives 30 bytes in all for a three-byte body.
            Assert.Equal(3 + 1 + 26, frame.Length);
            Assert.Equal(new byte[] { 0xC0, 0x07, 0x01, 0x11 }, frame.Take(4));
            Assert.Equal(new byte[] { 19, 0 }, frame.Skip(8).Take(2));
            // The little-endian field at offset 21 holds 4, matching the four bytes at offsets 23
            // to 26: the three body bytes and a trailing zero.
            Assert.Equal(new byte[] { 4, 0 }, frame.Skip(21).Take(2));
            Assert.Equal(new byte[] { 0x01, 0xAB, 0x17, 0x00 }, frame.Skip(23).Take(4));
            // The CRC covers bytes 1 to 26, everything between the leading 0xC0 and the CRC
            // itself, and the frame ends with the CRC low byte, the CRC high byte and a closing
            // 0xC0.
            ushort crc = Crc(frame, 1, frame.Length - 3);
            Assert.Equal(new byte[] { (byte)(crc & 0xFF), (byte)(crc >> 8), 0xC0 }, frame.Skip(frame.Length - 3));
        }

        [Fact]
        public void McpReplyGivesBodyOrCrcError()
        {
            // Seventeen header bytes, starting with the same four bytes as the request frame, put
            // "OK" at indices 17 and 18.
            var reply = new List<byte> { 0xC0, 0x07, 0x01, 0x11, 0xFF, 0xFF, 0xFF, 0xFF, 0, 0, 0, 0, 0, 0, 0x05, 0x03, 0x00 };
            reply.AddRange(Encoding.ASCII.GetBytes("OK"));
            // The CRC is taken from index 1 to the end before the CRC and the closing byte are
            // appended, the same layout the previous test checks.
            ushort crc = Crc(reply.ToArray(), 1, reply.Count);
            reply.AddRange(new byte[] { (byte)(crc & 0xFF), (byte)(crc >> 8), 0xC0 });

            Assert.Equal("OK", UsefulMethods.MCP_ParsePacket_CmdWrite(reply.ToArray()));
            // Replacing the 'O' at index 17 without recomputing the CRC leaves the stored CRC
            // wrong, so the parser returns its error text instead of a body.
            reply[17] = (byte)'0';
            Assert.Equal("MCP crc Error", UsefulMethods.MCP_ParsePacket_CmdWrite(reply.ToArray()));
        }

        [Fact]
        public void PasswordValidator()
        {
            MVVMSupport.IService service = new ValidationServicePassword();

            // A valid password must give an empty, non-null error list through the out parameter,
            // since Assert.Empty fails on null.
            Assert.True(service.ValidationText("Pass1234", out var none));
            Assert.Empty(none);
            Assert.False(service.ValidationText("пароль 1", out var errors));
            // A rejected password yields exactly one message, the Lang_ValidatePass resource text.
            Assert.Equal(new[] { ResourcesLib.Properties.Resources.Lang_ValidatePass }, errors);
        }

        /// <summary>
        /// Окно текстов SMS показывает текст выбранного номера (с 1) из списка, с которым оно создано.
        /// </summary>
        [Fact]
        public void ShowSmsTextShowsSelectedMessageOfItsList()
        {
            var vm = new ShowSmsTextVM(new List<string> { "01AB", "02CD" });

            vm.SmsNumberSelect = 2;
            Assert.Equal("02CD", vm.SmsText);
        }

        /// <summary>
        /// "Отправить строку" с флажком "Text" по SMS-модему: модему уходит hex текста в кодовой странице 1251.
        /// Модем за каналом играет RecordingChannel.
        /// </summary>
        [Fact]
        public void SendStringTextGoesToModemAsCp1251Hex()
        {
            CreateModel();
            var channels = ModelInitializator.Model.Channels;
            // The real SMS modem channel is kept so that the finally block can put it back,
            // because the model is shared by every test in the run.
            var modem = channels[SendingChannel.SmsModem];
            var recorder = new RecordingChannel();
            // The recorder goes into the model's own dictionary, so any lookup of SmsModem through
            // the model now returns it.
            channels[SendingChannel.SmsModem] = recorder;
            // без сохранённого типа модуля: окно модуля (WPF) при создании не загружается
            var settings = (System.Configuration.ApplicationSettingsBase)typeof(ModelInitializator).Assembly
                .GetType("JaltaRen.Properties.Settings").GetProperty("Default").GetValue(null);
            // The setting is read and cleared through the indexer of the Settings object found by
            // reflection, and the old value is restored in finally.
            var savedType = settings["SelectedModulType"];
            settings["SelectedModulType"] = "";
            try
            {
                var vm = new JaltaRen.ViewModel.WindowVM.MainViewModel();
                IModul modul = ModelInitializator.Model.Moduls["GSM II"];
                modul.SelectedChannel = SendingChannel.SmsModem;
                // CurrentModul is a private instance field of MainViewModel, set by reflection to
                // select GSM II, with SmsModem as its channel, without going through the window.
                typeof(JaltaRen.ViewModel.WindowVM.MainViewModel).GetField("CurrentModul", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(vm, modul);
                vm.IsText = true;
                // "AT Ок" has five characters and each is one byte in code page 1251, so the
                // expected hex below has ten digits.
                vm.TextForSendOnce = "AT Ок";
                vm.SendStringCommand.Execute(null);
                // Wait returns false after five seconds if Send is never called, so the test fails
                // instead of hanging.
                Assert.True(recorder.Sent.Wait(5000));
                // The modem receives a dictionary keyed from 1, with a message and a destination
                // per entry, not a plain string.
                var sms = Assert.IsType<Dictionary<int, (string Message, string Destinator)>>(recorder.Message);
                Assert.Equal("415420CEEA", sms[1].Message);
            }
            finally
            {
                channels[SendingChannel.SmsModem] = modem;
                settings["SelectedModulType"] = savedType;
            }
        }

        /// <summary>
        /// Replaces the SMS modem channel in the send test: it reports itself open, answers every
        /// call with success and keeps the last message passed to Send.
        /// </summary>
        private class RecordingChannel : IChannel
        {
            /// <summary>
            /// Set by Send so that the test can wait for the command, which may reach the channel
            /// on another thread.
            /// </summary>
            public readonly System.Threading.ManualResetEventSlim Sent = new System.Threading.ManualResetEventSlim();
            public object Message;
            public SendingChannel ChannelType => SendingChannel.SmsModem;
            public string ChannelName => "";
            public object Settings { get; set; }
            public string GetChannelName() => "";
            public System.Windows.Controls.Control GetLeftSettingControl() => null;
            public System.Windows.Controls.Control GetRightSettingControl() => null;
            public string GetLeftSettingName() => "";
            public string GetRightSettingName() => "";
            public bool CheckSettingValid() => true;
            public void SaveSetting() { }
            /// <summary>
            /// One fixed number is returned so that the send path has a destination.
            /// </summary>
            public List<string> GetPhoneNumbers() => new List<string> { "+70000000000" };
            public bool IsOpen() => true;
            public MessagingResult Open() => MessagingResult.Success();
            public MessagingResult Close() => MessagingResult.Success();
            public MessagingResult Send(object sendMessage, int ModulePlatform, System.Threading.CancellationToken token, string phoneNumber = null, object CallBackObj = null, bool IsMcp = false)
            {
                // Message is stored before Sent is set, so a waiter that wakes up already sees it.
                Message = sendMessage;
                Sent.Set();
                return MessagingResult.Success();
            }
            public MessagingResult SaveOnSim(object sendMessage, string phoneNumber) => MessagingResult.Success();
            public MessagingResult LoadFromStorage(byte storage, bool onlyData) => MessagingResult.Success();
            public MessagingResult ClearSmsStorage(byte storage) => MessagingResult.Success();
            public event OnOpenPortHandler OnOpenPort;
            public event OnClosePortHandler OnClosePort;
            public event OnOnceSendMessage OnOnceSendMessage;
        }

        /// <summary>
        /// CRC кадра MCP по байтам [from, to) и двум нулям, как его считают обе стороны.
        /// </summary>
        private static ushort Crc(byte[] data, int from, int to)
        {
            ushort crc = 0;
            for (int i = from; i < to; i++)
            {
                crc = UsefulMethods.NeroCrc16(data[i], crc);
            }
            crc = UsefulMethods.NeroCrc16(0, crc);
            return UsefulMethods.NeroCrc16(0, crc);
        }
    }
}
