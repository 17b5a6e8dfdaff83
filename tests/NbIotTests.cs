extern alias NB01;

using System.Globalization;
using System.IO;
using System.Linq;
using ChannelBase;
using ModulLib;
using ModulLibSupport;
using Newtonsoft.Json;
using ResourcesLib.Properties;
using Xunit;
using NB01FrameVM = NB01::CommunicationModule.ViewModel.UserMode.NB01FrameVM;
using NbModul = NB01::NB01Lib.NB01;
using ParseStatusResponce = NB01::GSM4Lib.Parser.ParseStatusResponce;
using TextCreator = NB01::GSM4Lib.Util.TextCreator;

namespace JaltaRen.Tests
{
    /// <summary>
    /// The NB-IoT module (NB01Lib). Its GSM4Lib.* classes share full names with the GSM IV module,
    /// so the assembly is referenced under the alias NB01.
    /// </summary>
    public class NbIotTests
    {
        private const string Header = "01" + "3132333400FFFFFF" + "02";

        /// <summary>
        /// The module with the shipped NB-IoT.json, its parameters in the model as the expert frame
        /// puts them there when the screen opens.
        /// </summary>
        private static NbModul Shipped()
        {
            string path = Path.Combine("Configuration files", "NB-IoT.json");
            var modul = JsonConvert.DeserializeObject<Modul>(File.ReadAllText(path), new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
            var nb = new NbModul();
            nb.SetModel(modul, path);
            foreach (var parametr in modul.GroupParameters.SelectMany(g => g.GroupParam))
            {
                nb.model.AddParameters(parametr);
            }
            return nb;
        }

        [Fact]
        public void SmsTextOfShippedConfigurationEndsWithBandsThenMode()
        {
            var texts = TextCreator.CreateTextForSms("1234", Shipped(), null);

            Assert.Equal(new[]
            {
                Header + Ordinary + "03",
                // no room left in the first message: bands (0x45) and the mode bit field (0x44) go
                // in one more, the mode last
                Header + "450C17" + "440117" + "03",
            }, texts);

            // the module's own reader takes the two messages back as one settings reply
            var read = Shipped();
            foreach (var value in read.model.Parameters.SelectMany(p => p.GsmValues))
            {
                value.Value = null;
            }
            TextCreator.SetTextFromSms(read, string.Concat(texts));
            Assert.Equal(1L, read.model.Parameters.Single(p => p.Header == 0x44).GsmValues[0].Value);
            Assert.Equal(12L, read.model.Parameters.Single(p => p.Header == 0x45).GsmValues[0].Value);
            Assert.Equal("pool.ntp.org", read.model.Parameters.Single(p => p.Header == 0x2B).GsmValues[3].Value);

            // new password and bands without the mode still go in the last message
            var noMode = Shipped();
            noMode.model.Parameters.Single(p => p.Header == 0x44).Send = false;
            noMode.model.Parameters.Single(p => p.Header == 0x2A).Send = true;
            texts = TextCreator.CreateTextForSms("1234", noMode, null);
            Assert.StartsWith(Header + "2A", texts.Last());
            Assert.EndsWith("17" + "450C17" + "03", texts.Last());
        }

        /// <summary>
        /// The parameters marked in NB-IoT.json that are neither bands nor mode, in file order.
        /// </summary>
        private const string Ordinary = "23696E7465726E65740017" + "263132372E302E302E310017" + "27138817"
            + "2B01001803706F6F6C2E6E74702E6F72670017" + "3A303030300017";

        [Fact]
        public void DirectAndTcpTextEndsWithBandsThenMode()
        {
            Assert.Equal(new[] { Header + Ordinary + "450C17" + "440117" + "03" },
                TextCreator.CreateTextForDirect("1234", Shipped(), (NB01FrameVM)null));
        }

        [Fact]
        public void SmsModemMessageEndsWithBandsThenMode()
        {
            var sms = TextCreator.CreateSmsForPDU("1234", Shipped(), null);

            Assert.Equal(new[] { 1 }, sms.Keys);
            Assert.Equal(Header + Ordinary + "450C17" + "440117" + "03", sms[1].body);
        }

        [Fact]
        public void UserFrameSendsModeUnder0x44AndVersionEndingInOneForcesEncryptedClient()
        {
            var nb = Shipped();
            nb.model.ApnSettingSend = nb.model.NtpSettingSend = nb.model.NewPasswordSend = false;
            var frame = new NB01FrameVM(nb);
            frame.CheckedUDP = true;
            var mode = nb.model.Parameters.Single(p => p.Header == 0x44).GsmValues[0];

            Assert.Equal(new[] { Header + "263132372E302E302E310017" + "27138817" + "441117" + "03" },
                TextCreator.CreateTextForSms("1234", nb, frame));

            // a module whose version ends in 1 (ParseStatusResponce -> NB01.ChangeByV3) has neither UDP
            // nor HTTP loading: the frame goes back to the encrypted client alone
            frame.ChangeVisibleByV3(1);
            Assert.Equal(2, frame.SelectedModeIndex);
            Assert.False(frame.CheckedUDP);
            Assert.Equal((byte)0x01, mode.Value);
        }

        [Fact]
        public void StatusReplyFillsItsContainer()
        {
            var parser = new ParseStatusResponce(Shipped());

            var result = parser.ParseResponce("STAT_46  IP:10.0.0.5\r\nIMEI:861234567890123 CCID:8970101234567890123 IPv6:2001:db8::5", "+79990000001");

            Assert.Equal(Results.Success, result.Result);
            var disc = Assert.Single(parser.StatusDiscCollection);
            Assert.Equal("+79990000001", disc.PhoneNumber);
            Assert.Equal(Resources.Lang_Yes, disc.EthernetMode);
            Assert.Equal(Resources.Lang_Yes, disc.GainIp);
            Assert.Equal(Resources.Lang_DalnovoStateGainAns, disc.DalnovoState);
            Assert.Equal("10.0.0.5", disc.Ip);
            Assert.Equal("861234567890123", disc.Imei);
            Assert.Equal("8970101234567890123", disc.CCID);
            Assert.Equal("2001:db8::5", disc.Ipv6);
            Assert.False(disc.HaveError);
        }

        [Fact]
        public void MalformedStatusIsAFormatError()
        {
            var parser = new ParseStatusResponce(Shipped());
            Assert.Throws<System.FormatException>(() => parser.ParseResponce("STAT_G1 IP:10.0.0.5", null));
        }

        [Fact]
        public void RejectedParameterGivesErrorWithItsName()
        {
            var parser = new ParseStatusResponce(Shipped());
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
                var result = parser.ParseResponce("ERR_05_44", null);

                Assert.Equal(Results.Error, result.Result);
                Assert.Equal(Resources.Lang_ERR05 + ": Режим работы NB-IoT", result.Message);
                Assert.True(parser.StatusDiscCollection[0].HaveError);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ModulLibSupportFindsNb01()
        {
            ModulLibSupportClass.LoadAssemblyModuls();

            var nb = Assert.Single(ModulLibSupportClass.Moduls.OfType<NbModul>());
            Assert.Equal("Nb_IoT", ((IModul)nb).ModulName);
        }
    }
}
