/*
 * Tests the GSM II module library against the shipped configuration file. Covered are the settings
 * texts for direct, PDU SMS and text SMS sending, and a direct text sent over loopback TCP whose
 * reply goes into the module's parser. Also covered are parsing status, error and wrong-platform
 * replies, and saving settings that SetModel reads back. Module() loads a Modul into a new GSM2
 * through SetModel and then adds every parameter to the model, which each test needs before
 * calling TextCreator or ParseStatusResponce. Expected texts are assembled from the hex constants
 * Header, Ordinary, Ntp and Mode.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ChannelBase;
using ChannelTcpIP;
using GSM2Lib;
using GSM2Lib.Parser;
using GSM2Lib.Util;
using ModulLib;
using ModulLibSupport;
using Newtonsoft.Json;
using ResourcesLib.Properties;
using Xunit;

namespace JaltaRen.Tests
{
    /// <summary>
    /// Модуль GSM II (008 + NB01Lib/src/GSM2Lib) с поставляемым "Configuration files/GSM II.json". Окно модуля
    /// (MainView, MainViewModel, GSM2FrameVM, экспертный режим) - WPF и не создаётся: параметры модели
    /// наполняются так, как их наполняет ExpertFrameViewModel (Model.AddParameters по группам modul).
    /// </summary>
    public class Gsm2Tests
    {
        /// <summary>
        /// Module password passed to every TextCreator call.
        /// </summary>
        private const string Password = "1234";
        /// <summary>
        /// Hex prefix that starts every expected message, before the parameter records and the
        /// closing 03.
        /// </summary>
        private const string Header = "01" + "3132333400FFFFFF" + "02";
        /// <summary>
        /// TypeNameHandling.Auto reads type names from the JSON so members come back as their
        /// concrete types; the cast to GsmValueBalanceTemplate below depends on that.
        /// </summary>
        private static readonly JsonSerializerSettings Auto = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

        /// <summary>
        /// Отмеченные в файле параметры по порядку групп (в "GSM IV.json" те же); режим работы (0x22,
        /// LastSend) - последним.
        /// </summary>
        internal const string Ordinary = "23696E7465726E65740017" + "240017" + "250017" + "400017"
            + "263132372E302E302E310017" + "27138817" + "28003C17";
        /// <summary>
        /// The NTP record comes after Ordinary and before Mode in both direct and SMS texts.
        /// </summary>
        internal const string Ntp = "2B" + "01" + "0018" + "03" + "706F6F6C2E6E74702E6F7267" + "00" + "17";
        /// <summary>
        /// The mode record always ends the parameter list, and in text SMS it gets a message of its
        /// own.
        /// </summary>
        private const string Mode = "221117";

        /// <summary>
        /// The path is relative to the current directory; a fresh Modul is read on each call, so
        /// tests can change one without affecting others.
        /// </summary>
        internal static Modul Shipped() =>
            JsonConvert.DeserializeObject<Modul>(File.ReadAllText(Path.Combine("Configuration files", "GSM II.json")), Auto);

        /// <summary>
        /// configPath goes to SetModel, and SaveSetting later writes there, so the save tests pass
        /// a temp path instead of the shipped file.
        /// </summary>
        internal static GSM2 Module(Modul modul, string configPath = "GSM II.json")
        {
            var gsm2 = new GSM2();
            gsm2.SetModel(modul, configPath);
            foreach (Parametr parametr in gsm2.modul.GroupParameters.SelectMany(g => g.GroupParam))
            {
                gsm2.model.AddParameters(parametr);
            }
            return gsm2;
        }

        /// <summary>
        /// Single throws if no parameter, or more than one, carries the header, so a changed
        /// configuration shows up as an exception.
        /// </summary>
        private static Parametr Param(GSM2 gsm2, byte header) => gsm2.model.Parameters.Single(p => p.Header == header);

        [Fact]
        public void ModulLibSupportFindsGsm2UnderTheShippedName()
        {
            ModulLibSupportClass.LoadAssemblyModuls();
            // The module is found by full type name; its ModulName must equal the name in the
            // shipped file.
            IModul gsm2 = ModulLibSupportClass.Moduls.Single(m => m.GetType().FullName == "GSM2Lib.GSM2");
            Assert.Equal(Shipped().ModulName, gsm2.ModulName);
            Assert.Equal("GSM2Lib.GSM2", gsm2.GetInstanse().GetType().FullName);
        }

        [Fact]
        public void DirectTextHoldsMarkedParametersWithModeLast()
        {
            // Direct sending yields a single text: header, marked parameters, NTP record, mode
            // record, and 03.
            Assert.Equal(new[] { Header + Ordinary + Ntp + Mode + "03" }, TextCreator.CreateTextForDirect(Password, Module(Shipped()), null));
        }

        [Fact]
        public void SmsModemMessagesAreNumberedWithTheirParametersAndNewPasswordBeforeMode()
        {
            // The second item of each message lists parameter names chosen by the current culture,
            // here Russian.
            CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
            var gsm2 = Module(Shipped());
            // Marking 0x2A adds the new-password record, which is placed before the mode record,
            // not at the end.
            Param(gsm2, 0x2A).Send = true;
            var sms = TextCreator.CreateSmsForPDU(Password, gsm2, null);
            // All records fit into one message, numbered 1.
            Assert.Equal(new[] { 1 }, sms.Keys);
            Assert.Equal(Header + Ordinary + Ntp + "2A" + "3132333435363738" + "17" + Mode + "03", sms[1].Item1);
            Assert.StartsWith("Точка доступа (APN), ", sms[1].Item2);
            Assert.EndsWith("NTP-сервер, Новый пароль модуля, Режим работы модуля, ", sms[1].Item2);
        }

        [Fact]
        public void TcpPayloadReachesTheModuleAsTheSettingsText()
        {
            var gsm2 = Module(Shipped());
            var text = TextCreator.CreateTextForDirect(Password, gsm2, null);
            var parser = new ParseStatusResponce(gsm2);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var received = new List<byte>();
            // The fake module reads once and replies "OK", so the whole text must arrive in a
            // single Read.
            var module = Task.Run(() =>
            {
                using var client = listener.AcceptTcpClient();
                var stream = client.GetStream();
                var buffer = new byte[1024];
                received.AddRange(buffer.Take(stream.Read(buffer, 0, buffer.Length)));
                stream.Write(Encoding.ASCII.GetBytes("OK"));
            });
            // The TCP channel is constructed directly, with a 5-second reply wait.
            IChannel channel = new TcpMessaging { Settings = new TcpIpConnectionSetting { Ip = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port, WaitResponceTime = 5 } };
            // как MainViewModel.OnOnceSendMessageDirect (без диспетчера окна): ответ - в разбор модуля
            channel.OnOnceSendMessage += (phone, message, platform) => parser.ParseResponce(message, phone);
            try
            {
                Assert.Equal(Results.Success, channel.Open().Result);
                // как MainViewModel.GetTextForSend для TcpIp: каждый текст - своим массивом ASCII
                var result = channel.Send(text.Select(Encoding.ASCII.GetBytes).ToList(), 8411, CancellationToken.None);
                channel.Close();
                Assert.True(module.Wait(5000));
                Assert.Equal(Results.Success, result.Result);
                // received must equal text[0] byte for byte, so the channel adds no framing when
                // IsMcp is not set.
                Assert.Equal(text[0], Encoding.ASCII.GetString(received.ToArray()));
                // The parser keeps the raw reply in the first state entry it creates.
                Assert.Equal(new[] { "OK" }, parser.StatusDiscCollection[0].IncomeOriginalString);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void TextSmsSplitsAt140AndReadBackRestoresValues()
        {
            // The first expected message is exactly 140 characters: 20 for Header, 80 for
            // Ordinary, 38 for Ntp and 2 for 03. The mode record's 6 more characters go into a
            // second message with its own header.
            var sms = TextCreator.CreateTextForSms(Password, Module(Shipped()), null);
            Assert.Equal(new[] { Header + Ordinary + Ntp + "03", Header + Mode + "03" }, sms);

            var read = Module(Shipped());
            // Values are changed first so the assertions prove SetTextFromSms overwrote them.
            Param(read, 0x23).GsmValues[0].Value = "other";
            Param(read, 0x27).GsmValues[0].Value = 1;
            Param(read, 0x22).GsmValues[0].Value = 0;
            // Both messages are joined into one string, so the reader must cope with the repeated
            // header and 03 in the middle.
            TextCreator.SetTextFromSms(read, string.Concat(sms));
            Assert.Equal("internet", Param(read, 0x23).GsmValues[0].Value);
            // Numbers come back as long, so the expected values are 5000L and 0x11L rather than
            // int.
            Assert.Equal(5000L, Param(read, 0x27).GsmValues[0].Value);
            Assert.Equal(0x11L, Param(read, 0x22).GsmValues[0].Value);
        }

        [Fact]
        public void StatusReplyFillsTheModuleState()
        {
            var parser = new ParseStatusResponce(Module(Shipped()));
            // One string carries the version and the status fields; the second argument becomes
            // the state's PhoneNumber.
            var result = parser.ParseResponce("GSM_v3.1.8411.5\r\nSTAT_2A C0A80001  IMEI_861234567890123 CCID_89701012345678901234 MODULE_STATUS_11001211", "+79001234567");
            Assert.Equal(Results.Success, result.Result);
            var state = Assert.Single(parser.StatusDiscCollection);
            Assert.Equal("+79001234567", state.PhoneNumber);
            Assert.Equal("GSM II", state.ModuleType);
            // The version 3.1.8411.5 is split into the four Scope parts.
            Assert.Equal(new[] { 3, 1, 8411, 5 }, new[] { state.Scope.V0, state.Scope.V1, state.Scope.V2, state.Scope.V3 });
            Assert.False(state.Is4_7);
            Assert.Equal(Resources.Lang_Yes, state.EthernetMode);
            Assert.Equal(Resources.Lang_Yes, state.TcpConnect);
            Assert.Equal(Resources.Lang_DalnovoStateWait, state.DalnovoState);
            Assert.Equal("192.168.0.1", state.IpDalnovo);
            Assert.Equal("861234567890123", state.Imei);
            Assert.Equal("89701012345678901234", state.CCID);
            Assert.Equal(Resources.Lang_GprsStateDynamicIP, state.GprsState);
            Assert.Equal(Resources.Lang_MeterStateOk, state.MeterState);
            Assert.Equal(Resources.Lang_NetRegStateReg, state.RegistrationState);
            Assert.Equal(Resources.Lang_FrequState2, state.CurrentFreq);
            Assert.Equal(Resources.Lang_SignalLevel1, state.NetSignal);
            Assert.Equal(Resources.Lang_SimBalanceOnAndOk, state.SimBalance);
            Assert.False(state.HaveError);
        }

        [Fact]
        public void OtherPlatformIsAWrongModuleNamedByTheProgram()
        {
            var gsm2 = Module(Shipped());
            // OnModuleName lets the program name a platform this module does not serve; here 8420
            // is named GSM IV.
            gsm2.OnModuleName += platform => platform == 8420 ? "GSM IV" : "Unknown";
            var result = new ParseStatusResponce(gsm2).ParseResponce("v4.7.8420.1 STAT_00", null);
            // A reply from another platform stops parsing with WrongModule, and the
            // program-supplied name becomes the message.
            Assert.Equal(Results.WrongModule, result.Result);
            Assert.Equal("GSM IV", result.Message);
        }

        [Fact]
        public void ErrorReplyNamesTheParameter()
        {
            CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
            var parser = new ParseStatusResponce(Module(Shipped()));
            var result = parser.ParseResponce("ERR_05_23", null);
            Assert.Equal(Results.Error, result.Result);
            // Error 05 for parameter 23 gives the ERR05 resource text plus the parameter's Russian
            // name, and marks the state as having an error.
            Assert.Equal(Resources.Lang_ERR05 + ": Точка доступа (APN)", result.Message);
            Assert.True(parser.StatusDiscCollection[0].HaveError);
        }

        [Fact]
        public void MalformedStatusIsAFormatError()
        {
            // A status field that is not hex makes the parser throw FormatException rather than
            // return an error result.
            Assert.Throws<FormatException>(() => new ParseStatusResponce(Module(Shipped())).ParseResponce("v3.1.8411.5 STAT_G1", null));
        }

        [Fact]
        public void ShownSmsTextIsTheSelectedMessage()
        {
            var show = new GSM2Lib.ViewModel.ShowSms.ShowSmsTextVM(TextCreator.CreateTextForSms(Password, Module(Shipped()), null));
            // SmsNumberSelect counts from 1: 2 selects the second message, the one with the mode
            // record.
            show.SmsNumberSelect = 2;
            Assert.Equal(Header + Mode + "03", show.SmsText);
        }

        [Fact]
        public void SaveSettingWritesWhatSetModelReadsBack()
        {
            string dir = Path.Combine(Path.GetTempPath(), "Gsm2Tests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // GSM2.SettingsPath: один файл на пользователя; что там было, возвращается после теста
            string settings = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\EvviNor\\ModuleSetting\\GSM2Setting.json";
            string before = File.Exists(settings) ? File.ReadAllText(settings) : null;
            try
            {
                string config = Path.Combine(dir, "GSM II.json");
                var saved = Module(Shipped(), config);
                // Each changed setting must survive SaveSetting and reload; ApnSettingSend is left
                // alone and must stay false.
                saved.model.SelectedChannel = SendingChannel.TcpIp;
                saved.model.ExpertModeEnable = true;
                saved.model.NtpSettingSend = true;
                Param(saved, 0x23).GsmValues[0].Value = "apn.test";
                ((GsmValueBalanceTemplate)Param(saved, 0x3C).GsmValues[0]).TemplateValues[0] = "*102#";
                saved.SaveSetting();

                // The config is reread from the file just written into a new GSM2, so nothing
                // carries over in memory.
                var loaded = Module(JsonConvert.DeserializeObject<Modul>(File.ReadAllText(config), Auto), config);
                Assert.Equal(SendingChannel.TcpIp, loaded.model.SelectedChannel);
                Assert.True(loaded.model.ExpertModeEnable);
                Assert.True(loaded.model.NtpSettingSend);
                Assert.False(loaded.model.ApnSettingSend);
                Assert.Equal("apn.test", Param(loaded, 0x23).GsmValues[0].Value);
                Assert.Equal("*102#", ((GsmValueBalanceTemplate)Param(loaded, 0x3C).GsmValues[0]).TemplateValues[0]);
            }
            finally
            {
                if (before != null) File.WriteAllText(settings, before); else File.Delete(settings);
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// GSM IV - тоже GSM2, но выбор канала хранит в своём файле настроек: сохранение одного модуля не
        /// меняет канал другого.
        /// </summary>
        [Fact]
        public void TwoModulesKeepTheirOwnChannelAfterSaveAndReload()
        {
            string dir = Path.Combine(Path.GetTempPath(), "Gsm2Tests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\EvviNor\\ModuleSetting\\";
            // Both per-user settings files are backed up first; null marks a file that did not
            // exist and is deleted at the end.
            var settings = new[] { "GSM2Setting.json", "GSM4Setting.json" }.Select(f => folder + f).ToDictionary(f => f, f => File.Exists(f) ? File.ReadAllText(f) : null);
            try
            {
                // как программа при запуске: новый модуль и SetModel, который читает файл настроек
                GSM2 Load(GSM2 modul, string file) { modul.SetModel(Shipped(), Path.Combine(dir, file)); return modul; }
                var gsm2 = Load(new GSM2(), "GSM II.json");
                // GSM4 loads the same GSM II Modul; only its config file and its per-user settings
                // file differ.
                var gsm4 = Load(new GSM4Lib.GSM4(), "GSM IV.json");
                gsm2.model.SelectedChannel = SendingChannel.TcpIp;
                gsm4.model.SelectedChannel = SendingChannel.DirectChannel;
                gsm2.SaveSetting();
                // Saving GSM IV after GSM II must not overwrite the channel GSM II saved.
                gsm4.SaveSetting();

                // New instances reread the files, so each channel must come from that module's own
                // settings.
                Assert.Equal(SendingChannel.TcpIp, Load(new GSM2(), "GSM II.json").model.SelectedChannel);
                Assert.Equal(SendingChannel.DirectChannel, Load(new GSM4Lib.GSM4(), "GSM IV.json").model.SelectedChannel);
            }
            finally
            {
                foreach (var file in settings)
                {
                    if (file.Value != null) File.WriteAllText(file.Key, file.Value); else File.Delete(file.Key);
                }
                Directory.Delete(dir, true);
            }
        }
    }
}
