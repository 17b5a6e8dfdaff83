using ChannelBase;
using ChannelSupport;
using GsmModemChannel;
using MasterSimChannel;
using ModemComm.GsmCommunication;
using ModemComm.PduConverter;
using ResourcesLib.Properties;
using Xunit;

namespace JaltaRen.Tests
{
    /// <summary>
    /// Каналы GSM-модема (010) и Мастер-SIM (011), как их находит программа (ChannelSupportMain из
    /// папки Channels). Их Open берёт только порт из SerialPort.GetPortNames, а модема и его порта
    /// здесь нет: работа с модемом прочитана по коду (README), тесты - то, что идёт без порта.
    /// </summary>
    [Collection("ChannelSupportMain")]
    public class GsmModemTests
    {
        private const string Phone = "+71234567891";
        // SMS-SUBMIT на Phone, UCS2: как его пишет на SIM MasterSimMessage.SaveOnSim.
        private const string StoredPdu = "000100" + "0B911732547698F1" + "0008" + "02" + "0041";

        /// <summary> PDU не из трёх известных MessageEncoder типов. </summary>
        private class OtherPdu : SmsPdu
        {
        }

        private static T Channel<T>(SendingChannel type) where T : IChannel
        {
            ChannelSupportMain.LoadAssembly();
            return (T)ChannelSupportMain.GetChannel(type);
        }

        [Fact]
        public void ModemOpenRefusesPortNotListed()
        {
            var channel = Channel<GsmMessaging>(SendingChannel.SmsModem);
            channel.SettingsCurrent.ComPort = "COM1";

            var result = channel.Open();

            Assert.Equal(Results.Error, result.Result);
            Assert.Equal(Resources.Error_Modem_EmptyComPort, result.Message);
            Assert.False(channel.IsOpen());
            // Чтение настроек с SIM отдаёт ту же ошибку открытия.
            Assert.Equal(Resources.Error_Modem_EmptyComPort, channel.LoadFromStorage(0, true).Message);
        }

        [Fact]
        public void StoredMessagesListedAsNumberedTexts()
        {
            var messages = new[]
            {
                new DecodedShortMessage(1, "SM", PhoneMessageStatus.StoredSent, new SmsSubmitPdu(StoredPdu, true, -1)),
                new DecodedShortMessage(2, "SM", PhoneMessageStatus.StoredUnsent, new SmsSubmitPdu(StoredPdu.Replace("0041", "0042"), true, -1)),
            };

            var texts = MessageEncoder.MessagesToText(messages);

            Assert.Equal(2, texts.Count);
            // Число сообщений - только в начале первого текста.
            Assert.StartsWith($"{Resources.LngMessageCount}: 2", texts[0]);
            Assert.DoesNotContain(Resources.LngMessageCount, texts[1]);
            Assert.Contains(string.Format(Resources.Lng_IndexFormat, 1), texts[0]);
            Assert.Contains(string.Format(Resources.Lng_SavedInFormat, "SM"), texts[0]);
            Assert.Contains(string.Format(Resources.Lng_MessageStatusFormat, Resources.SentBy), texts[0]);
            Assert.Contains($"{Resources.Lng_Recipient}: {Phone}", texts[0]);
            Assert.Contains("0041", texts[0]);
            Assert.Contains(string.Format(Resources.Lng_IndexFormat, 2), texts[1]);
            Assert.Contains(string.Format(Resources.Lng_MessageStatusFormat, Resources.NotSent), texts[1]);
            Assert.Contains("0042", texts[1]);
        }

        [Fact]
        public void UnknownMessageTypeAndStatusAreNamed()
        {
            var texts = MessageEncoder.MessagesToText(new[] { new DecodedShortMessage(3, "ME", (PhoneMessageStatus)7, new OtherPdu()) });

            Assert.Contains(string.Format(Resources.Lng_MessageStatusFormat, Resources.Undefined + " (7)"), texts[0]);
            Assert.Contains(string.Format(Resources.Lng_UnknownMessageType, typeof(OtherPdu)), texts[0]);
        }

        [Fact]
        public void LoadFromSimWithoutModemReportsEmptySim()
        {
            var result = Channel<MasterSimMessage>(SendingChannel.MasterSim).LoadFromStorage(0, true);

            Assert.Equal(Results.Error, result.Result);
            Assert.Equal(Resources.Lang_SimEmpty, result.Message);
        }

        [Fact]
        public void SimPduAddressCountsDigitsWithoutFiller()
        {
            // 11 цифр: длина 0B, тип 91, пары переставлены, нечётная дополнена F.
            Assert.Equal("0B911732547698F1", MasterSimMessage.EncodePhoneNumber(Phone));
        }
    }
}
