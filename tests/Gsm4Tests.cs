/*
 * Checks the GSM IV module against its shipped JSON file. Module() loads that file, hands it to
 * GSM4 and fills the model with every parameter, and Param then finds a parameter there by header.
 * The tests then check that TextCreator builds the direct, SMS-modem and plain-SMS texts with the
 * mode parameter last, and that SetTextFromSms reads those texts back into a fresh model. They
 * also check that GSM4FrameVM and the expert editor share the mode byte 0x22 (mode in the low four
 * bits, band in the high four), and that ParseStatusResponce fills the status entry, reports
 * errors and clears them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using ChannelBase;
using CommunicationModule.ViewModel.UserMode;
using GSM2Lib.Util.Validation;
using GSM2Lib.ViewModel.Editors;
using GSM4Lib;
using GSM4Lib.Parser;
using GSM4Lib.Util;
using ModulLib;
using ModulLibSupport;
using Newtonsoft.Json;
using ResourcesLib.Properties;
using Xunit;

namespace JaltaRen.Tests
{
    /// <summary>
    /// Модуль GSM IV (009) с поставляемым "Configuration files/GSM IV.json". Классы модуля загружаются через
    /// фасады WPF (WpfFacade), но члены WPF не выполняются: окно (MainViewModel, экспертный режим) здесь не
    /// создаётся, параметры модели наполняются так, как это делает ExpertFrameViewModel, тексты строятся
    /// экспертным путём; из рамки GSM4FrameVM проверен байт режима и частот; версия и расширенное
    /// состояние в разборе ответа (кисти, иконка сигнала) не разбираются.
    /// </summary>
    public class Gsm4Tests
    {
        private const string Password = "1234";
        /// <summary>
        /// Every expected text starts with this: byte 01, the password field, byte 02. The password
        /// field is the form GsmValuePassword gives "1234" in ModulLibTests, so it must stay in
        /// step with Password.
        /// </summary>
        private const string Header = "01" + "3132333400FFFFFF" + "02";

        /// <summary>
        /// These bytes come from Gsm2Tests, so the parameters marked in the GSM IV file must encode
        /// to the same bytes as they do there.
        /// </summary>
        private const string Ordinary = Gsm2Tests.Ordinary;
        private const string Ntp = Gsm2Tests.Ntp;
        /// <summary>
        /// Header 0x22, one value byte, then the 0x17 that ends a parameter; the read-back test
        /// expects this value byte to come back as 1.
        /// </summary>
        private const string Mode = "220117";

        /// <summary>
        /// TypeNameHandling.Auto lets Newtonsoft create the concrete IGsmValue classes named in the
        /// file; an interface-typed list entry cannot be created without it.
        /// </summary>
        private static Modul Shipped() =>
            JsonConvert.DeserializeObject<Modul>(File.ReadAllText(Path.Combine("Configuration files", "GSM IV.json")),
                new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });

        private static GSM4 Module()
        {
            var gsm4 = new GSM4();
            // SetModel gets the parsed Modul and also the file path.
            gsm4.SetModel(Shipped(), Path.Combine("Configuration files", "GSM IV.json"));
            // Each parameter of every group goes into the model, because Param and TextCreator
            // look for parameters there; without this loop the model has none.
            foreach (Parametr parametr in gsm4.modul.GroupParameters.SelectMany(g => g.GroupParam))
            {
                gsm4.model.AddParameters(parametr);
            }
            return gsm4;
        }

        /// <summary>
        /// Single throws if no parameter has the header or if two do, so a missing or duplicated
        /// header in the file fails the test here.
        /// </summary>
        private static Parametr Param(GSM4 gsm4, byte header) => gsm4.model.Parameters.Single(p => p.Header == header);

        [Fact]
        public void ModulLibSupportFindsGsm4UnderTheShippedName()
        {
            // The module list has to be loaded before it can be searched; the full type name
            // chooses GSM4 among the loaded modules.
            ModulLibSupportClass.LoadAssemblyModuls();
            IModul gsm4 = ModulLibSupportClass.Moduls.Single(m => m.GetType().FullName == "GSM4Lib.GSM4");
            Assert.Equal(Shipped().ModulName, gsm4.ModulName);
            Assert.IsType<GSM4>(gsm4.GetInstanse());
        }

        [Fact]
        public void DirectAndTcpTextHoldsMarkedParametersWithModeLast()
        {
            // A null frame builds the text without the user frame; direct and TCP sending put
            // everything into one text.
            var text = TextCreator.CreateTextForDirect(Password, Module(), null);
            Assert.Equal(new[] { Header + Ordinary + Ntp + Mode + "03" }, text);
        }

        [Fact]
        public void SmsModemMessageIsNumberedWithModeLast()
        {
            // The result is keyed by message number, and this configuration fits into message 1.
            var sms = TextCreator.CreateSmsForPDU(Password, Module(), null);
            Assert.Equal(new[] { 1 }, sms.Keys);
            Assert.Equal(Header + Ordinary + Ntp + Mode + "03", sms[1].Item1);
        }

        [Fact]
        public void ReadSettingAsksForBothHalvesOfTheSettings()
        {
            // ReadSettingCommand: after the status request, the read command "2F 05" for each half
            Assert.Equal(Header + "2F" + "05" + "00FF" + "17" + "03", TextCreator.GainTextForReadSetting(Password));
            // With a different password, only the password field changes: eight characters fill it
            // with no 00 or FF padding. The half is chosen by the two bytes after 2F 05 (00FF
            // here, FF00 in the other text).
            Assert.Equal("01" + "3132333435363738" + "02" + "2F" + "05" + "FF00" + "17" + "03", TextCreator.GainTextForReadSetting2("12345678"));
        }

        [Fact]
        public void TextSmsSplitsAt140AndReadBackRestoresValues()
        {
            var sms = TextCreator.CreateTextForSms(Password, Module(), null);
            // The mode does not fit into the first message, so it goes into a second one with its
            // own header and end byte 03.
            Assert.Equal(new[] { Header + Ordinary + Ntp + "03", Header + Mode + "03" }, sms);

            // ReadSettingCommand applies each settings reply of the module in turn
            var read = Module();
            // Values differ from the sent ones first, so the assertions below prove that reading
            // back overwrote them.
            Param(read, 0x23).GsmValues[0].Value = "other";
            Param(read, 0x27).GsmValues[0].Value = 1;
            // 0x26 means band 2 and mode 6; after reading back, the whole byte becomes 1, so the
            // band bits are replaced as well.
            Param(read, 0x22).GsmValues[0].Value = 0x26;
            foreach (string reply in sms)
            {
                // Each reply is applied on its own, in sending order, as ReadSettingCommand does.
                TextCreator.SetTextFromSms(read, reply);
            }
            Assert.Equal("internet", Param(read, 0x23).GsmValues[0].Value);
            // Numbers read back come out as long, so the expected values carry the L suffix.
            Assert.Equal(5000L, Param(read, 0x27).GsmValues[0].Value);
            Assert.Equal(1L, Param(read, 0x22).GsmValues[0].Value);
        }

        /// <summary>
        /// Байт режима (0x22): режим в младших 4 битах, частоты - в старших; смена режима частоты не стирает.
        /// </summary>
        [Fact]
        public void ModeChangeKeepsTheBandBits()
        {
            var gsm4 = Module();
            IGsmValue mode = Param(gsm4, 0x22).GsmValues[0];
            mode.Value = 6;
            var frame = new GSM4FrameVM(gsm4);
            // Band index 2 goes into the high four bits and mode 6 stays: 6 | 2 << 4 = 0x26.
            frame.SelectedIndexFrequ = 2;
            Assert.Equal(0x26, Convert.ToInt32(mode.Value));
            // Mode index 2 replaces only the low four bits: 0x26 becomes 0x22.
            frame.SelectedIndexChannel = 2;
            Assert.Equal(0x22, Convert.ToInt32(mode.Value));
            // RefreshAll builds the indices again from the byte, so both come back as 2 from 0x22.
            frame.RefreshAll();
            Assert.Equal(2u, frame.SelectedIndexChannel);
            Assert.Equal(2u, frame.SelectedIndexFrequ);
        }

        /// <summary>
        /// Каждый режим и каждая частота, которые экспертный редактор берёт из 0x22 файла, есть в рамке: байт
        /// после RefreshAll остаётся тем же.
        /// </summary>
        [Fact]
        public void EveryModeAndBandOfTheFileHasItsPlaceInTheFrame()
        {
            CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
            var gsm4 = Module();
            var editor = new Gsm2ModuleWorkViewModel(new ValidationServiceNothing(), Param(gsm4, 0x22), 0);
            editor.UpdateTitles();
            var frame = new GSM4FrameVM(gsm4);
            Assert.Equal(new[] { 0, 1, 2, 6 }, editor.FixedValuesNetWork.Values);
            Assert.Equal(new[] { 0, 1, 2 }, editor.FixedValuesFrequencyRate.Values);
            // Every mode is paired with every band as mode | band << 4, which gives twelve values;
            // for example 6 and 2 give 0x26.
            foreach (int value in editor.FixedValuesNetWork.Values.SelectMany(m => editor.FixedValuesFrequencyRate.Values, (m, b) => m | b << 4))
            {
                Param(gsm4, 0x22).GsmValues[0].Value = value;
                frame.RefreshAll();
                // The frame must not rewrite the byte when it refreshes, so every pair has to
                // match an index of its own.
                Assert.Equal(value, Convert.ToInt32(Param(gsm4, 0x22).GsmValues[0].Value));
            }
        }

        [Fact]
        public void StatusReplyFillsTheModuleState()
        {
            var parser = new ParseStatusResponce(Module());
            // The hex after the status line is the server address, C0A80001 giving 192.168.0.1.
            // The flags asserted below come from the status byte after STAT_.
            var result = parser.ParseResponce("STAT_2A\r\nC0A80001  IMEI_861234567890123 IP_10.20.30.40 89701012345678901234", "+79001234567");
            Assert.Equal(Results.Success, result.Result);
            var state = Assert.Single(parser.StatusDiscCollection);
            Assert.Equal("+79001234567", state.PhoneNumber);
            Assert.Equal(Resources.Lang_Yes, state.EthernetMode);
            Assert.Equal(Resources.Lang_Yes, state.TcpConnect);
            Assert.Equal(Resources.Lang_DalnovoStateWait, state.DalnovoState);
            Assert.Equal("192.168.0.1", state.IpDalnovo);
            Assert.Equal("861234567890123", state.Imei);
            Assert.Equal("10.20.30.40", state.Ip);
            Assert.Equal("89701012345678901234", state.CCID);
            Assert.False(state.HaveError);
        }

        [Fact]
        public void ErrorReplyNamesTheMissingParameter()
        {
            CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
            var parser = new ParseStatusResponce(Module());
            // Code 05 with header 0x40; the message adds that parameter's name from the file,
            // which is why the culture is set to ru-RU first.
            var result = parser.ParseResponce("ERR_05_40", null);
            Assert.Equal(Results.Error, result.Result);
            Assert.Equal(Resources.Lang_ERR05 + ": Тип авторизации", result.Message);
            // an error does not stay: the next reply without one clears it
            Assert.Equal(Results.Success, parser.ParseResponce("STAT_00", null).Result);
            Assert.False(Assert.Single(parser.StatusDiscCollection).HaveError);
        }

        [Fact]
        public void MalformedStatusIsAFormatError()
        {
            var parser = new ParseStatusResponce(Module());
            // Non-hex status digits throw instead of returning an error result.
            Assert.Throws<FormatException>(() => parser.ParseResponce("STAT_G1", null));
        }
    }
}
