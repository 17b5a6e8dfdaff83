/*
 * Implements a channel that writes prepared hex payloads onto SIM or modem memory through a GSM
 * modem on a serial port, and reads them back; Send itself is not supported. Settings are loaded
 * from a JSON file under local application data when the object is built, and SaveSetting writes
 * them back. The settings panel's view model edits the same settings object. The API methods share
 * one connection and open it when needed through Open, which validates the port and settings,
 * connects, and selects the configured storage. SaveOnSim clears SIM storage and then writes each
 * payload as a raw PDU, and LoadFromStorage reads them back and joins them into one framed string.
 */
using ChannelBase;
using ModemComm.GsmCommunication;
using ModemComm.PduConverter;
using MyLogger;
using MasterSimChannel.SettingPanel.View;
using MasterSimChannel.SettingPanel.ViewModel;
using ResourcesLib.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using GsmModemChannel;

namespace MasterSimChannel
{
    public class MasterSimMessage : IChannel
    {
        /// <summary>
        /// Full path of the JSON settings file; SaveSetting creates its folder if it is missing.
        /// </summary>
        private string SettingsPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\EvviNor\\ChannelSetting\\MasterSimSetting.json";

        #region Consts
        private const int MAX_SMS_ON_SIM = 5;

        /// <summary>
        /// Used twice: as the communication timeout handed to GsmCommMain, and as the upper limit
        /// for SettingsCurrent.Timeout in CheckNewConnectionSettings.
        /// </summary>
        private const int MAX_TIME_OUT = 5000;

        private const int MODEM_TIME_OUT = 5000;
        #endregion

        /// <summary>
        /// If the settings file is missing or fails to parse, the defaults from
        /// GsmModemConnectionSetting are used. A file whose JSON is null leaves SettingsCurrent
        /// null, which CheckNewConnectionSettings reports as an error.
        /// </summary>
        public MasterSimMessage()
        {
            if (!LoadSetting())
            {
                SettingsCurrent = new GsmModemConnectionSetting();
            }
        }

        #region Property

        /// <summary>
        /// Set only when GetLeftSettingControl builds a panel. Until then CheckSettingValid returns
        /// true.
        /// </summary>
        private LeftPanelViewModel _LeftVM = null;

        public GsmModemConnectionSetting SettingsCurrent { get; set; }

        public object Settings
        {
            get { return SettingsCurrent; }
            // Values of any other type, including null, are ignored and the current settings are
            // kept.
            set
            {
                if (value is GsmModemConnectionSetting)
                {
                    SettingsCurrent = value as GsmModemConnectionSetting;
                }
            }
        }

        public SendingChannel ChannelType { get; } = SendingChannel.MasterSim;

        public string ChannelName { get; private set; } = Resources.Lang_SendTypeMasterSim;
        #endregion

        #region Events

        public event OnOpenPortHandler OnOpenPort;

        public event OnClosePortHandler OnClosePort;

        public event OnOnceSendMessage OnOnceSendMessage;

        #endregion

        #region Methods
        #region Left&Right Panel

        /// <summary>
        /// Each call creates a new panel and view model. Both are bound to the same SettingsCurrent
        /// instance, so edits in the panel change the live settings directly.
        /// </summary>
        public Control GetLeftSettingControl()
        {

            LeftSettingPanel leftSettingsPanel = new LeftSettingPanel();
            _LeftVM = new LeftPanelViewModel(this.SettingsCurrent);
            leftSettingsPanel.DataContext = _LeftVM;
            return leftSettingsPanel;

        }

        public bool CheckSettingValid()
        {
            return _LeftVM == null ? true : _LeftVM.CheckValid();
        }

        /// <summary>
        /// Closes and raises OnClosePort only if a connection exists and is open; otherwise it just
        /// reports success. Exceptions become an error result carrying their message.
        /// </summary>
        public MessagingResult Close()
        {
            try
            {
                
                if ((this.connection != null) && (this.connection.IsOpen()))
                {
                    this.connection.Close();
                    this.OnClosePort?.Invoke(this);
                }
                return MessagingResult.Success();
            }
            catch (Exception ex)
            {
                return MessagingResult.Error(ex.Message);
            }
        }

        public string GetLeftSettingName()
        {
            return string.Empty;
        }
        
        public List<string> GetPhoneNumbers()
        {
            return null;
        }

        public Control GetRightSettingControl()
        {
            return null;
        }

        public string GetRightSettingName()
        {
            return string.Empty;
        }

        /// <summary>
        /// Creates the folder if needed and overwrites the file with indented JSON. Timeout is not
        /// written because of JsonIgnore. Unlike LoadSetting, this method does not catch
        /// exceptions.
        /// </summary>
        public void SaveSetting()
        {
                if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\EvviNor\\ChannelSetting"))
                {

                    string json = JsonConvert.SerializeObject(SettingsCurrent, Formatting.Indented);
                    System.IO.File.WriteAllText(SettingsPath, json);
                }
                else
                {
                    Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\EvviNor\\ChannelSetting");
                    string json = JsonConvert.SerializeObject(SettingsCurrent, Formatting.Indented);
                    System.IO.File.WriteAllText(SettingsPath, json);
                }

        }

        /// <summary>
        /// Returns true only when the file exists and deserializing does not throw. Any exception
        /// is logged with its stack trace and reported as false.
        /// </summary>
        private bool LoadSetting()
        {
            try
            {
                Logger.WriteLog("Setting path " + SettingsPath, LogType.ConfiguratorLog, LogsLevel.Debug);
                if (File.Exists(SettingsPath))
                {
                    Logger.WriteLog("Setting path exist", LogType.ConfiguratorLog, LogsLevel.Debug);
                    string settingJson = File.ReadAllText(SettingsPath);
                    GsmModemConnectionSetting newsetting = JsonConvert.DeserializeObject<GsmModemConnectionSetting>(settingJson);
                    this.SettingsCurrent = newsetting;
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, LogType.ConfiguratorLog, LogsLevel.Error);
                return false;
            }
        }

        #endregion
        #region connection open close

        /// <summary>
        /// Connection shared by every API method. It is null until the first Open and is replaced
        /// on each new connect.
        /// </summary>
        GsmCommMain connection;

        public bool IsOpen()
        {
            return this.connection != null && this.connection.IsOpen();
        }

        /// <summary>
        /// Checks run in this order: the port must currently exist, then the settings must pass
        /// validation. If a connection is already open, OnOpenPort is raised and no new connection
        /// is made. Otherwise the method connects, confirms the modem answers and selects storage.
        /// When a later step fails, the new connection is closed, so the next call builds a fresh
        /// one.
        /// </summary>
        public MessagingResult Open()
        {
            try
            {
                if (!SerialPort.GetPortNames().Contains(SettingsCurrent.ComPort))
                {
                    return MessagingResult.Error(Resources.Error_Modem_EmptyComPort);
                }
                var result = this.CheckNewConnectionSettings();
                if (result.Result != Results.Success) return result;


                if ((this.connection != null) && (this.connection.IsOpen()))
                {
                    this.OnOpenPort?.Invoke(this);
                    return MessagingResult.Success();
                }

                // The communication timeout is always MAX_TIME_OUT (5000); the value in
                // SettingsCurrent.Timeout is only range-checked.
                this.connection = new GsmCommMain(SettingsCurrent.ComPort, SettingsCurrent.BaudRate, MAX_TIME_OUT);
                this.connection.Open();

                if (!this.connection.IsConnected())
                {
                    this.connection.Close();
                    return MessagingResult.Error(Resources.ModemIsNotConnectedToPort);
                }

                // Selects the configured storage as the first CPMS memory before the port is
                // reported as open.
                var chandeRes = this.ChangeSmsStorage(this.SettingsCurrent.Storage);
                if (chandeRes.Result != Results.Success)
                {
                    this.connection.Close();
                    return chandeRes;
                }

                this.OnOpenPort?.Invoke(this);
                return MessagingResult.Success();
            }
            catch (ArgumentNullException argEx)
            {
                // A null port name that surfaces under the parameter name "PortName" is mapped to
                // the invalid-port message; other null arguments report their own message.
                if (argEx.ParamName == "PortName")
                {
                    return MessagingResult.Error(Resources.InvalidComPortName);
                }
                return MessagingResult.Error(argEx.Message);
            }
            catch (Exception ex)
            {
                return MessagingResult.Error(ex.Message);
            }
        }

        /// <summary>
        /// Checks if the new connectin setting are ok.
        /// </summary>
        private MessagingResult CheckNewConnectionSettings()
        {

            // Timeout must be between 1 and 5000 inclusive, so the default 300 passes. The
            // settings panel allows only 1 to 600.
            if (SettingsCurrent == null)
            {
                return MessagingResult.Error(Resources.SettingsNull);
            }

            if (string.IsNullOrEmpty(SettingsCurrent.ComPort))
            {
                return MessagingResult.Error(Resources.InvalidComPortName);
            }
            else if (SettingsCurrent.Timeout <= 0 || SettingsCurrent.Timeout > MAX_TIME_OUT)
            {
                return MessagingResult.Error(Resources.InvalidTimeOut5000ms);
            }
            return MessagingResult.Success();
        }

        #endregion
        #region API

        /// <summary>
        /// Maps Sim to "SM" and Modem to "ME", then sends AT+CPMS with only the first memory. For
        /// example, Sim sends AT+CPMS="SM". This method does not open the connection, so it relies
        /// on Open having created it. Any exception, or a response containing ERROR, becomes an
        /// error result.
        /// </summary>
        public MessagingResult ChangeSmsStorage(SmsStorageType storageEnum)
        {
            string strSmsStorageType = string.Empty;
            switch (storageEnum)
            {
                case SmsStorageType.Sim:
                    strSmsStorageType = "SM";
                    break;

                case SmsStorageType.Modem:
                    strSmsStorageType = "ME";
                    break;
            }

            try
            {
                string resStr = connection.GetProtocol().ExecAndReceiveAnything(string.Format("AT+CPMS=\"{0}\"", strSmsStorageType), "OK");

                if (resStr.Contains("ERROR"))
                {
                    return MessagingResult.Error(Resources.Lang_SmsStorageErr);
                }

                return MessagingResult.Success();
            }
            catch (Exception ex)
            {
                return MessagingResult.Error(ex.Message);
            }
        }

        /// <summary>
        /// Waits one second and then always reads SIM storage, whatever the storage argument is;
        /// that argument is used only in the text-listing branch. The result of the read is
        /// ignored, so a failed read leaves smsDecoded null, which ends in the SimEmpty error.
        /// </summary>
        public MessagingResult LoadFromStorage(byte storage, bool onlyData)
        {
            Thread.Sleep(1000);

            DecodedShortMessage[] smsDecoded;
            GetDecoderShortMessages(out smsDecoded, SmsStorageType.Sim);

            if (onlyData)
            {
                StringBuilder str = new StringBuilder();
                string allSMSStr = string.Empty;
                foreach (DecodedShortMessage smsD in smsDecoded ?? new DecodedShortMessage[0])
                {
                    // Every stored message must be a submit PDU, as SaveSmsToSim writes them; any
                    // other PDU type throws InvalidCastException out of this method.
                    foreach (byte b in ((SmsSubmitPdu)smsD.Data).UserData)
                    {
                        str.Append(b.ToString("X2"));
                    }
                    //объеденяем все СМС в одно и делим их не пробелами как делаеться в МСП поток а по номеру телефона 01313233343536373802 стартовый мессадж из конца и от конца 03
                    string fullMess = str.ToString();
                    // удаляем начало мессаджа 0 1 3 1 3 2 3 3 3 4 3 5 3 6 3 7 3 8 02 где 31 это "1" 32 это "2" и т.д так как два в символах (1)3 1 (2)3 2 03 
                    fullMess = fullMess.Substring(20);
                    //обрезаем конец после 03
                    fullMess = fullMess.Remove(fullMess.LastIndexOf("03")); 
                    //добавляем к строке с сообщениями
                    allSMSStr = allSMSStr + fullMess;

                // Emptied so the next message's hex does not follow the previous one's.
                str.Clear();

                }
                //добавляем в начало стартовое сообщение со стартовыми символами 
                string startString = "01313233343536373802";
                // Example: two stored payloads whose bodies are "AABB" and "CCDD" are joined as
                // "01313233343536373802AABBCCDD03".
                allSMSStr = allSMSStr.Insert(0, startString);
                allSMSStr = allSMSStr + "03";

                // On success the list holds the joined frame, then the destination address of the
                // first message. SaveSmsToSim set that address from the phone number it was given.
                if (smsDecoded != null && smsDecoded.Length > 0)
                {
                    //возвращаем результат в виде пачки СМС и номером отправителя полученного из первого сообщения
                    return MessagingResult.Success(new List<string> { allSMSStr, ((SmsSubmitPdu)smsDecoded[0].Data).DestinationAddress });
                }
                return MessagingResult.Error(Resources.Lang_SimEmpty);
            }
            else
            {
                List<string> listMess = new List<string>();
                // The byte is cast straight to SmsStorageType, so 0 means Sim and 1 means Modem.
                // The result carries one formatted text block per message.
                return DisplayMessages(out listMess, (SmsStorageType)storage);
            }
        }


        /// <summary>
        /// sendMessage must be a List of hex payload strings. Any other value makes sms null, and
        /// the resulting exception in the loop becomes an error result. SIM storage is cleared
        /// before writing. Writing stops at the first failure, which leaves the earlier payloads
        /// stored.
        /// </summary>
        public MessagingResult SaveOnSim(object sendMessage, string phoneNumber)
        {
            List<string> sms = sendMessage as List<string>;

            try
            {
                MessagingResult res = MessagingResult.Success();

                if (this.connection == null || !this.connection.IsOpen())
                {
                    res = Open();
                    if (res.Result != Results.Success)
                        return res;
                }

                res = DeleteAllSms(SmsStorageType.Sim);
                if (res.Result != Results.Success)
                    return res;

                foreach (string s in sms)
                {
                    res = SaveSmsToSim(s, phoneNumber);
                    if (res.Result != Results.Success)
                        return res;
                }

                return res;
            }
            catch (Exception ex)
            {
                return MessagingResult.Error(ex.Message);
            }
        }

        /// <summary>
        /// Opens the connection if needed and reads messages of every status. The out array stays
        /// null whenever an error result is returned.
        /// </summary>
        public MessagingResult GetDecoderShortMessages(out DecodedShortMessage[] smsList, SmsStorageType storageType)
        {
            smsList = null;
            try
            {
                string modemStorage = this.GetPrefferedSMSMessageStorage(storageType);
                if (this.connection == null || !this.connection.IsOpen())
                {
                    MessagingResult res = Open();
                    if (res.Result != Results.Success)
                    {
                        return res;
                    }
                }
                // читаем сообщения в сим карте
                smsList = connection.ReadMessages(PhoneMessageStatus.All, modemStorage);
                return MessagingResult.Success();
            }
            catch (Exception ex)
            {
                return MessagingResult.Error(ex.Message);
            }
        }

        /// <summary>
        /// Sending is not offered by this channel; it always returns the not-supported error.
        /// </summary>
        public MessagingResult Send(object sendMessage, int ModulePlatform, CancellationToken token, string phoneNumber, object CallBackObj, bool IsMcp)
        {
            return MessagingResult.Error(Resources.Lang_NotSupportInChannel);
        }

        #endregion

        int oldSmsQuantity = 0;
        int oldSmsQuantitySub = 0;
        int oldSmsQuantitySubSub = 0;

        /// <summary>
        /// Builds a raw SMS-SUBMIT PDU in hex. It has an empty SMSC field ("00"), first octet "01",
        /// message reference "00", the encoded address, protocol id "00", data coding "08" (UCS2),
        /// the user data length and the payload. The PDU is then written to SIM with AT+CMGW, and
        /// the configured storage is selected again afterwards.
        /// </summary>
        private MessagingResult SaveSmsToSim(string smsText, string savedPhoneNum)
        {
            string quantOfString = ((smsText.Length / 2)).ToString("X2");

            string codSavedPhoneNum = EncodePhoneNumber(savedPhoneNum);

            // UCS2 needs an even number of bytes, so an odd byte count is padded with one zero
            // byte. For example, "AABBCC" (3 bytes) becomes "AABBCC00" with length "04".
            if ((smsText.Length / 2) % 2 != 0)
            {
                // добавляем 00
                quantOfString = ((smsText.Length + 2) / 2).ToString("X2");
                smsText = smsText + "00";
            }
            else
                quantOfString = ((smsText.Length / 2)).ToString("X2");

            SmsSubmitPdu sms = new SmsSubmitPdu("000100" + codSavedPhoneNum + "0008" + quantOfString + smsText, true, -1);
            // AT+CMGW writes to the second CPMS memory, so both memories are switched to SIM
            // first.
            MessagingResult res = ChangeModemMessageStorage(SmsStorageType.Sim);
            if (res.Result != Results.Success)
            {
                return res;
            }

            IProtocol protocol = connection.GetProtocol();

            string str = string.Format("AT+CMGW={0}\r", sms.ActualLength);
            // The modem answers with the ">" prompt before it accepts PDU data.
            string value = protocol.ExecAndReceiveAnything(str, ">");

            // Character 26 (Ctrl-Z) ends the PDU input and tells the modem to store it.
            str = sms.ToString() + ((char)26);
            value = protocol.ExecAndReceiveAnything(str, "OK");
            if (value.Contains("ERROR"))
            {
                return MessagingResult.Error(Resources.ErrorMessageSave);
            }

            if (SettingsCurrent != null)
            {
                // Selects the configured storage again so later reads use the user's choice. If
                // SettingsCurrent is null, storage stays on SIM.
                res = ChangeModemMessageStorage(SettingsCurrent.Storage);
                if (res.Result != Results.Success)
                {
                    return res;
                }
            }

            return MessagingResult.Success();
        }

        /// <summary>
        /// Encodes a phone number as a length-prefixed, international-type address with swapped
        /// digit pairs. For example, "+12345" becomes "12345", is padded to "12345F", and is
        /// swapped pairwise to "2143F5". The result is "05" (digit count without F) + "91" +
        /// "2143F5", giving "05912143F5".
        /// </summary>
        public static string EncodePhoneNumber(string phoneMumber)
        {
            string res = "";
            phoneMumber = phoneMumber.Replace("+", "");
            if ((phoneMumber.Length % 2) > 0)
            {
                phoneMumber += "F";
            }
            for (int i = 0; i < phoneMumber.Length; i += 2)
            {
                res = res + phoneMumber[i + 1] + phoneMumber[i];
            }
            string result = res.Trim();
            return (result.Replace("F", "").Length.ToString("X2") + "91" + result);

        }

        /// <summary>
        /// Opens the connection if needed and sets both CPMS memories to the same storage, for
        /// example AT+CPMS="SM","SM". A response containing ERROR and any exception both give the
        /// same storage-selection error.
        /// </summary>
        public MessagingResult ChangeModemMessageStorage(SmsStorageType storageType)
        {
            if (connection == null || !connection.IsOpen())
            {
                MessagingResult res = Open();
                if (res.Result != Results.Success)
                {
                    return res;
                }
            }

            try
            {
                string resStr = connection.GetProtocol().ExecAndReceiveAnything(string.Format("AT+CPMS=\"{0}\",\"{0}\"",
                                                                        GetPrefferedSMSMessageStorage(storageType)), "OK");

                if (resStr.Contains("ERROR"))
                {
                    return MessagingResult.Error(Resources.ErrorStorageSelectionCaption);
                }

                return MessagingResult.Success();
            }
            catch (Exception)
            {
                return MessagingResult.Error(Resources.ErrorStorageSelectionCaption);
            }
        }

        /// <summary>
        /// Reads the messages first so their indexes are on hand. It then tries AT+CMGD=1,4, which
        /// deletes every message in the storage. Only if that answers ERROR are messages deleted
        /// one by one, from the last index to the first. On success it returns a listing of
        /// whatever remains.
        /// </summary>
        public MessagingResult DeleteAllSms(SmsStorageType storageType)
        {
            try
            {
                string prefferedSMSTStorage;
                if (connection == null || !connection.IsOpen())
                {
                    MessagingResult res = Open();
                    if (res.Result != Results.Success)
                    {
                        return res;
                    }
                }

                prefferedSMSTStorage = this.GetPrefferedSMSMessageStorage(storageType);
                // получили все смс
                DecodedShortMessage[] messages = connection.ReadMessages(PhoneMessageStatus.All, prefferedSMSTStorage);

                string resStr = connection.GetProtocol().ExecAndReceiveAnything(string.Format("AT+CMGD=1,4"), "OK");
                if (resStr.Contains("ERROR"))
                {
                    for (int i = messages.Length - 1; i >= 0; i--)
                    {
                        connection.DeleteMessage(messages[i].Index, prefferedSMSTStorage);
                    }
                }

                oldSmsQuantity = 0;
                oldSmsQuantitySub = 0;
                oldSmsQuantitySubSub = 0;

                List<string> smsList = new List<string>();

                return DisplayMessages(out smsList, storageType);
            }
            catch (Exception ex)
            {
                return MessagingResult.Error(ex.Message);
            }
        }

        /// <summary>
        /// Any value other than Sim or Modem also maps to "SM".
        /// </summary>
        private string GetPrefferedSMSMessageStorage(SmsStorageType storageType)
        {
            switch (storageType)
            {
                case SmsStorageType.Sim:
                    return "SM";
                case SmsStorageType.Modem:
                    return "ME";
            }
            return "SM";
        }

        /// <summary>
        /// Opens the connection if needed, reads messages of every status and formats them with
        /// MessageEncoder. The same list is returned through the out parameter and inside the
        /// result. On error the out list is null.
        /// </summary>
        public MessagingResult DisplayMessages(out List<string> smsList, SmsStorageType storageType)
        {
            smsList = null;
            try
            {
                string modemStorage = GetPrefferedSMSMessageStorage(storageType);
                if (connection == null || !connection.IsOpen())
                {
                    MessagingResult res = Open();
                    if (res.Result != Results.Success)
                    {
                        return res;
                    }
                }
                // читаем сообщения в сим карте
                DecodedShortMessage[] messages = connection.ReadMessages(PhoneMessageStatus.All, modemStorage);

                smsList = MessageEncoder.MessagesToText(messages);

                return MessagingResult.Success(smsList);
            }
            catch (Exception ex)
            {
                return MessagingResult.Error(ex.Message);
            }
        }

        /// <summary>
        /// The byte is cast to SmsStorageType, so 0 clears SIM storage and 1 clears modem storage.
        /// </summary>
        public MessagingResult ClearSmsStorage(byte storage)
        {
            return DeleteAllSms((SmsStorageType)storage);
        }



        #region get channel name
        /// <summary>
        /// Reads the resource text again on every call and stores it in ChannelName before
        /// returning it.
        /// </summary>
        public string GetChannelName()
        {
            ChannelName = Resources.Lang_SendTypeMasterSim;
            return ChannelName;
        }
        #endregion
        #endregion
    }
}
