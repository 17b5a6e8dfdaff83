/*
 * Sends SMS through a GSM modem on a serial port and waits for an SMS reply from the same number.
 * Settings are read from a JSON file under local application data at construction. They are edited
 * through two WPF panels that receive the same SettingsCurrent object, and SaveSetting writes them
 * back. Open checks the port and the settings and opens a GsmCommMain connection, which Send uses
 * from its first step, so Open must come first. A reply is detected by comparing the used-message
 * counts of the three storages reported by AT+CPMS? with three counters.
 * PrepearStorageBeforeSendSmsNew records those counters, GetReceivedMessage updates them and
 * DeleteAllSms resets them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Controls;
using ChannelBase;
using GsmModemChannel.SettingPanel.View;
using GsmModemChannel.SettingPanel.ViewModel;
using ModemComm;
using ModemComm.GsmCommunication;
using ModemComm.PduConverter;
using MyLogger;
using Newtonsoft.Json;
using ResourcesLib.Properties;

namespace GsmModemChannel
{
    /// <summary>
    /// Raised by DisplayMessages with the list MessageEncoder built from the messages it just read.
    /// </summary>
    public delegate void OnDisplayMessagesChangeHandler(GsmMessaging gsmModem, List<string> sms);

    public class GsmMessaging : IChannel
    {
        

        /// <summary>
        /// LoadSetting reads this file in the constructor, and SaveSetting creates its folder when
        /// it does not exist.
        /// </summary>
        private string SettingsPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\EvviNor\\ChannelSetting\\GsmModemSetting.json";
        /// <summary>
        /// Static, so every instance shares it; Open sets it back to 1.
        /// </summary>
        private static int SmsIndex = 1;
        /// <summary>
        /// Null until the matching Get...SettingControl call. Each call replaces it with a new view
        /// model, and CheckSettingValid reads both fields.
        /// </summary>
        private LeftPanelViewModel _LeftVM = null;
        private RightPanelViewModel _RightVM = null;

        /// <summary>
        /// Capacity assumed when the AT+CPMS? reply does not yield a total for the preferred
        /// storage.
        /// </summary>
        private const int MAX_SMS_ON_SIM = 5;


        public string ChannelName { get; private set; } = Resources.Lang_SendTypeModem;

        public SendingChannel ChannelType { get; }


        /// <summary>
        /// Each call builds a new view and view model and hands the view model the current
        /// SettingsCurrent instance itself.
        /// </summary>
        public Control GetLeftSettingControl()
        {
            var view = new LeftSettingPanel();
            _LeftVM = new LeftPanelViewModel(SettingsCurrent);
            view.DataContext = _LeftVM;
            return view;
        }

        public Control GetRightSettingControl()
        {
            var view = new RightSettingPanel();
            _RightVM = new RightPanelViewModel(SettingsCurrent);
            view.DataContext = _RightVM;
            return view;
        }

        /// <summary>
        /// The setter ignores values of any other type, null included, and leaves the current
        /// settings in place. The getter returns the live object.
        /// </summary>
        public object Settings
        {
            set
            {
                if (value is GsmModemConnectionSetting)
                    SettingsCurrent = value as GsmModemConnectionSetting;
            }
            get => SettingsCurrent;
        }


        /// <summary>
        /// Returns true until both panels have been created. After that, only the left view model's
        /// check decides; the right one is not consulted.
        /// </summary>
        public bool CheckSettingValid()
        {
            if (_LeftVM == null || _RightVM == null)
                return true;

            return _LeftVM.CheckValid();
        }

        /// <summary>
        /// Returns true only after the file has been read and deserialized. If the file does not
        /// exist, or any exception occurs (logged with its stack trace), it returns false and the
        /// constructor falls back to defaults.
        /// </summary>
        private bool LoadSetting()
        {
            try
            {
                Logger.WriteLog($"Setting path {SettingsPath}", LogType.ConfiguratorLog, LogsLevel.Debug);
                if (File.Exists(SettingsPath))
                {
                    Logger.WriteLog($"Setting path exist", LogType.ConfiguratorLog, LogsLevel.Debug);
                    var loadSetting = JsonConvert.DeserializeObject<GsmModemConnectionSetting>(File.ReadAllText(SettingsPath));
                    SettingsCurrent = loadSetting;
                    return true;
                }
                return false;             
            }
            catch (Exception e)
            {
                Logger.WriteLog(e.Message + "\n" + e.Source + "\n" + e.StackTrace, LogType.ConfiguratorLog, LogsLevel.Error);
                return false;
            }
        }
        /// <summary>
        /// Creates the folder if needed and overwrites the file with indented JSON of
        /// SettingsCurrent. Exceptions are not caught here and reach the caller. Timeout is marked
        /// JsonIgnore and is not written.
        /// </summary>
        public void SaveSetting()
        {
            if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\EvviNor\\ChannelSetting"))
            {
                var saveSetting = JsonConvert.SerializeObject(SettingsCurrent, Formatting.Indented);
                File.WriteAllText(SettingsPath, saveSetting);
            }
            else
            {
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\EvviNor\\ChannelSetting");
                var saveSetting = JsonConvert.SerializeObject(SettingsCurrent, Formatting.Indented);
                File.WriteAllText(SettingsPath, saveSetting);
            }
            
            

        }

        /// <summary>
        /// The panel view models receive this same object, and every send and receive step reads
        /// it.
        /// </summary>
        public GsmModemConnectionSetting SettingsCurrent { get; set; }

        /// <summary>
        /// Copies each entry's Number in collection order; throws if SettingsCurrent or its
        /// PhoneNumbers is null.
        /// </summary>
        public List<string> GetPhoneNumbers()
        {
            var res = new List<string>();
            foreach (var number in SettingsCurrent.PhoneNumbers)
                {
                res.Add(number.Number);
                }
            return res;
        }

        /// <summary>
        /// The left panel has no title.
        /// </summary>
        public string GetLeftSettingName()
        {
            return String.Empty;
        }

        public string GetRightSettingName()
        {
            return Resources.Lang_PhoneNumbWork;
        }

        public event OnDisplayMessagesChangeHandler OnDisplayMessagesChange;
        public event OnOpenPortHandler OnOpenPort;
        public event OnClosePortHandler OnClosePort;
        public event LoglineAddedEventHandler LoglineAdded;
        /// <summary>
        /// Invoked once per answered message in Send; a non-success result from the handler stops
        /// the remaining messages.
        /// </summary>
        public event OnOnceSendMessage OnOnceSendMessage;

        /// <summary>
        /// False before the first Open and after Close.
        /// </summary>
        public bool IsOpen()
        {
            return connection != null && connection.IsOpen();
        }

        /// <summary>
        /// Created by Open when no open connection exists, and kept after Close, so the
        /// open-if-needed checks in other methods go through its IsOpen.
        /// </summary>
        private GsmCommMain connection = null;
        /// <summary>
        /// These three counters pair with Item1, Item2 and Item3 of GetAllStorage. A Used count
        /// that differs from the stored counter is treated as a new arrival.
        /// </summary>
        private int oldSmsQuantity; //кол-во сообщений в памяти телефона СУГУБО для глобального списка
        private int oldSmsQuantitySub; //кол-во сообщений в памяти телефона СУГУБО для списка 1
        private int oldSmsQuantitySubSub; //кол-во сообщений в памяти телефона СУГУБО для списка 2

        /// <summary>
        /// Upper bound for the Timeout setting, and the timeout handed to GsmCommMain in Open.
        /// </summary>
        private const int MAX_TIME_OUT = 5000;
        private const int MODEM_TIME_OUT = 5000;

        /// <summary>
        /// Loads the saved settings, or starts from defaults when none can be read.
        /// </summary>
        public GsmMessaging()
        {
            if (!LoadSetting())
                SettingsCurrent = new GsmModemConnectionSetting();
        }

        /// <summary>
        /// The order matters. The port must be among the system's current serial port names before
        /// the settings are checked. An already open connection is reused as it is, so a changed
        /// port or baud rate takes effect only after Close.
        /// </summary>
        public ChannelBase.MessagingResult Open()
        {
            try
            {
                SmsIndex = 1;
                // Exact string match against SerialPort.GetPortNames, so the name must be spelled
                // the way the system lists it.
                var checkPorts = SerialPort.GetPortNames().Contains(SettingsCurrent.ComPort);
                if (!checkPorts)
                    return MessagingResult.Error(Resources.Error_Modem_EmptyComPort);

                var checkSet = CheckNewConnectionSettings();
                if (checkSet.Result != ChannelBase.Results.Success)
                    return checkSet;

                if (connection != null && connection.IsOpen())
                {
                    OnOpenPort?.Invoke(this);
                }
                else
                {
                    connection = new GsmCommMain(SettingsCurrent.ComPort, SettingsCurrent.BaudRate, MAX_TIME_OUT);
                    connection.LoglineAdded += Connection_LoglineAdded;
                    connection.Open();
                    // If the port opens but IsConnected reports false, the port is closed and the
                    // log handler is removed again, so no subscription is left behind.
                    if (!connection.IsConnected())
                    {
                        connection.Close();
                        connection.LoglineAdded -= Connection_LoglineAdded;
                        return MessagingResult.Error(Resources.ModemIsNotConnectedToPort);
                    }
                    OnOpenPort?.Invoke(this);
                }
                return MessagingResult.Success(null);
            }
            catch (ArgumentNullException argNull)
            {
                // An ArgumentNullException for PortName maps to the invalid-port message; any
                // other exception becomes an error carrying its own text.
                if (argNull.ParamName == "PortName")
                    return MessagingResult.Error(Resources.InvalidComPortName);
                return MessagingResult.Error(argNull.Message);
            }
            catch (Exception exception)
            {
                return MessagingResult.Error(exception.Message);
            }
        }

        private void Connection_LoglineAdded(object sender, LoglineAddedEventArgs e)
        {
            LoglineAdded?.Invoke(this, e);
        }

        /// <summary>
        /// Checks run in this order and return the first failure: settings present, port name
        /// non-empty, Timeout in 1..5000, and WaiteResponse an integer in 10..600 seconds. For
        /// example, "60" passes, while "5", "601" or "abc" all give the wait-time error.
        /// </summary>
        private MessagingResult CheckNewConnectionSettings()
        {
            if (SettingsCurrent == null)
                return MessagingResult.Error(Resources.SettingsNull);
            if (string.IsNullOrEmpty(SettingsCurrent.ComPort))
                return MessagingResult.Error(Resources.InvalidComPortName);
            if (SettingsCurrent.Timeout <= 0 || SettingsCurrent.Timeout > MAX_TIME_OUT)
                return MessagingResult.Error(Resources.InvalidTimeOut5000ms);
            var timeOut = 0;
            if (int.TryParse(SettingsCurrent.WaiteResponse, out timeOut))
            {
                if (timeOut < 10 || timeOut > 600)
                    return MessagingResult.Error(Resources.Lang_WaitSmsTimeErr);
            }
            else
            {
                return MessagingResult.Error(Resources.Lang_WaitSmsTimeErr);
            }
            return MessagingResult.Success(null);
        }

        /// <summary>
        /// Sends AT+CPMS with "SM" for the SIM or "ME" for the modem; any other enum value sends an
        /// empty name. A reply containing ERROR maps to the storage error. Exceptions, including
        /// those from a null connection, become error results.
        /// </summary>
        public MessagingResult ChangeSmsStorage(SmsStorageType storageEnum)
        {
            var storageString = string.Empty;
            switch (storageEnum)
            {
                case SmsStorageType.Sim:
                    storageString = "SM";
                    break;
                case SmsStorageType.Modem:
                    storageString = "ME";
                    break;
            }
            try
            {
                string res = connection.GetProtocol().ExecAndReceiveAnything($"AT+CPMS=\"{storageString}\"", "OK");

                if (res.Contains("ERROR"))
                    return MessagingResult.Error(Resources.Lang_SmsStorageErr);
                return MessagingResult.Success(null);
            }
            catch (Exception ex)
            {
                return MessagingResult.Error(ex.Message);
            }
        }

        /// <summary>
        /// When no connection is open, this only returns success. Otherwise it closes the
        /// connection, removes the log handler and raises OnClosePort. The connection object is
        /// kept.
        /// </summary>
        public ChannelBase.MessagingResult Close()
        {
            try
            {
                if (connection != null && connection.IsOpen())
                {
                    connection.Close();
                    connection.LoglineAdded -= Connection_LoglineAdded;
                    OnClosePort?.Invoke(this);
                }
                return MessagingResult.Success(null);
            }
            catch (Exception ex)
            {
                return MessagingResult.Error(ex.Message);
            }
        }

        /// <summary>
        /// sendMessage is read as a map from message key to (hex user data, display text).
        /// CallBackObj is read as a per-phone list of (key, sent text, received text), and this
        /// method appends to it, so the caller sees the log afterwards. Messages go out one at a
        /// time: each is checked, room is made in storage, it is sent, and its reply is awaited
        /// before the next one starts. The first failure returns at once, and the remaining
        /// messages are not sent.
        /// </summary>
        public MessagingResult Send(object sendMessage, int ModulePaltform, CancellationToken token, string phoneNumber, object CallBackObj,bool IsMcp)
        {
            // Selecting the configured storage first makes later reads and deletes use it; if
            // selection fails, the connection is closed here.
            var result1 = ChangeSmsStorage(SettingsCurrent.Storage);
            if (result1.Result != ChannelBase.Results.Success)
            {
                connection.Close();
                connection.LoglineAdded -= Connection_LoglineAdded;
                return result1;
            }

            Dictionary<int, (string, string)> m_SendSms = new Dictionary<int, (string, string)>();
            m_SendSms = sendMessage as Dictionary<int, (string, string)>;

            Dictionary<string, List<(int, string, string)>> perMsgInfo = new Dictionary<string, List<(int, string, string)>>();
            // Without CallBackObj, a local dictionary is used and the log is lost when the method
            // returns.
            if (CallBackObj != null)
                perMsgInfo = CallBackObj as Dictionary<string, List<(int, string, string)>>;
            if (!perMsgInfo.ContainsKey(phoneNumber))
            {
                perMsgInfo.Add(phoneNumber, new List<(int, string, string)>());
            }


            foreach (var item in m_SendSms)
            {
                try
                {
                    var answer = string.Empty;

                    var result = CheckPhoneNumber(phoneNumber);

                    var itemMsg = new ValueTuple<int, string, string>(-10, string.Empty, string.Empty);
                    itemMsg.Item1 = item.Key;
                    // Drops the last two characters of the display text, so "Hi\r\n" gives "Send:
                    // Hi". Text shorter than two characters throws and is returned as an error.
                    itemMsg.Item2 = "Send: " + item.Value.Item2.Remove(item.Value.Item2.Length-2);

                    var sbMsg = new StringBuilder();

                    if (result.Result != ChannelBase.Results.Success)
                        return result;

                    if (string.IsNullOrEmpty(item.Value.Item1))
                        return MessagingResult.Error(Resources.EmptySmsList);

                    // Passes the size of the whole batch on every iteration, not the count still
                    // left.
                    result = PrepearStorageBeforeSendSmsNew(m_SendSms.Count);
                    if (result.Result != ChannelBase.Results.Success)
                        return result;

                    result = SendSms(item.Value.Item1, phoneNumber);
                    if (result.Result != ChannelBase.Results.Success)
                        return result;


                    sbMsg.Append("\nRecieved:\n");

                    // sbMsg collects the decoded reply text; only on success is it stored as Item3
                    // and the entry logged.
                    result = ReadAnswer(token, phoneNumber,ref sbMsg);
                    if (result.Result == ChannelBase.Results.Success)
                    {
                        itemMsg.Item3 = sbMsg.ToString();
                        perMsgInfo[phoneNumber].Add(itemMsg);

                        answer = result.RecivedMessage[0];
                        

                        // With no subscriber the result is null and sending continues.
                        var resultOnSend = OnOnceSendMessage?.Invoke(phoneNumber, answer, ModulePaltform);
                        if (resultOnSend != null && resultOnSend.Result != ChannelBase.Results.Success)
                            return resultOnSend;
                    }
                    else
                        return result;
                }
                catch (Exception ex)
                {
                    return ChannelBase.MessagingResult.Error(ex.Message);
                }
            }
            return MessagingResult.Success(null);
        }

        /// <summary>
        /// Builds the PDU as one hex string in 3GPP TS 23.040 layout: the SMSC part from settings,
        /// "01" as first octet, "00" as message reference, the encoded destination, "00" as
        /// protocol identifier, "08" (UCS2) as data coding scheme, the user data length, then the
        /// hex user data.
        /// </summary>
        private MessagingResult SendSms(string smsText, string phoneNum)
        {
            try
            {
                string hexLengt, phoneNumberToSend;

                // smsText is hex, so Length / 2 is the octet count. An odd count is padded with
                // one "FF" octet, which is included in the length: 6 hex characters (3 octets)
                // become 8 with length "04", while 8 hex characters stay unchanged with length
                // "04".
                if ((smsText.Length / 2) % 2 != 0)
                {
                    hexLengt = ((smsText.Length + 2) / 2).ToString("X2");
                    smsText += "FF";
                }
                else
                    hexLengt = (smsText.Length / 2).ToString("X2");


                phoneNumberToSend = EncodePhoneNumber(phoneNum);

                // The true flag marks the string as starting with SMSC data.
                var sMS = new SmsSubmitPdu(SettingsCurrent.SmsCenterString + "0100" + phoneNumberToSend + "0008" + hexLengt + smsText, true,-1);

                connection.SendMessage(sMS);
                return MessagingResult.Success(null);
            }
            catch (Exception e)
            {
                // A modem timeout is recognized only by this message text and is mapped to the
                // localized timeout error.
                if (e.Message.Contains("No data received from phone after waiting for"))
                {
                    return MessagingResult.Error(Resources.TIME_OUT_MODEM);
                }

                return MessagingResult.Error(e.Message);
            }

        }
        
        /// <summary>
        /// Polls once per second for a reply from currentphoneNumber, checking cancellation before
        /// each wait. Only with WaitInterval Seconds (the panel's time limit) is the elapsed time
        /// compared with WaiteResponse; "60" ends after the first poll past 60 s. Other values keep
        /// polling until a reply, a cancellation or an exception.
        /// </summary>
        private MessagingResult ReadAnswer(CancellationToken token, string currentphoneNumber, ref StringBuilder sb)
        {
            var sw = Stopwatch.StartNew();
            try
            {
                while (true)
                {
                    if (token.IsCancellationRequested)
                    {
                        return MessagingResult.UserStop();
                    }

                    // The wait comes before the first check, so even an immediate reply is seen no
                    // sooner than one second after sending.
                    Thread.Sleep(1000);

                    SmsDeliverPdu data;
                    // Yields data only for a message from currentphoneNumber. That message's text
                    // is also appended to sb, and the message is deleted from the modem.
                    GetReceivedMessage(out data, ref sb, currentphoneNumber);

                    if (data != null && data.OriginatingAddress == currentphoneNumber)
                    {
                        return ProcessIncomingMessage(data);
                    }

                    if (SettingsCurrent.WaitInterval != WaitIntervalType.Seconds)
                        continue;

                    // Reparsed on every poll; Open has already checked that it is an integer in
                    // 10..600.
                    if (sw.Elapsed.TotalSeconds > int.Parse(SettingsCurrent.WaiteResponse))
                        break;
                }

                return MessagingResult.Error(Resources.WAITE_TIME_ELAPSED);
            }
            catch (Exception e)
            {

                return MessagingResult.Error(e.Message);
            }
        }

        

        /// <summary>
        /// The decoded user text becomes the result's payload, which Send reads as
        /// RecivedMessage[0].
        /// </summary>
        private MessagingResult ProcessIncomingMessage(SmsDeliverPdu messageData)
        {
            return MessagingResult.Success(messageData.UserDataText);
        }

        /// <summary>
        /// Builds the destination address field. The "+" is removed, an odd digit count is padded
        /// with "F", and each digit pair is swapped. The prefix is the digit count in hex followed
        /// by "91", the international number type. For "+1234567", "1234567F" becomes "214365F7"
        /// and the result is "0791214365F7".
        /// </summary>
        public static string EncodePhoneNumber(string phoneMumber)
        {
            string encodedPhone = "";
            phoneMumber = phoneMumber.Replace("+", "");

            if (phoneMumber.Length % 2 > 0) phoneMumber += "F";

            for (int i = 0; i < phoneMumber.Length; i += 2)
            {
                encodedPhone += phoneMumber[i + 1];
                encodedPhone += phoneMumber[i];
            }

            string encP = encodedPhone.Trim();
            string hexLength = encP.Replace("F", "").Length.ToString("X2");
            encP = hexLength + "91" + encP;

            return encP;
        }

        /// <summary>
        /// Only checks for presence and a leading "+"; the remaining characters are not checked
        /// here.
        /// </summary>
        private MessagingResult CheckPhoneNumber(string phoneNumber)
        {
            if (string.IsNullOrEmpty(phoneNumber) || !phoneNumber.StartsWith("+"))
                return MessagingResult.Error(Resources.InvalidPhoneNumber);

            return MessagingResult.Success(null);
        }

        /// <summary>
        /// Runs before every send. It confirms that the modem reports three storages and records
        /// how many messages each holds, as the baseline for GetReceivedMessage. It empties the
        /// configured storage when the current count plus needSendSmsCount reaches its capacity: 3
        /// stored plus 2 to send against a capacity of 5 triggers the wipe, while 2 plus 2 does
        /// not.
        /// </summary>
        private MessagingResult PrepearStorageBeforeSendSmsNew(int needSendSmsCount)
        {
            var preferredSmsMessageStorage = GetPrefferedSMSMessageStorage(SettingsCurrent.Storage);
            var allStorage = GetAllStorage();
            // Empty names mean the AT+CPMS? reply could not be parsed, and "ERROR" means the
            // command failed; both stop the send.
            if (allStorage.Item1 != string.Empty && allStorage.Item2 != string.Empty && allStorage.Item3 != string.Empty)
            {
                if (allStorage.Item1 == "ERROR" || allStorage.Item2 == "ERROR" || allStorage.Item3 == "ERROR")
                {
                    return MessagingResult.Error(Resources.Error_Modem_FailWork);
                }
            }
            else
            {
                return MessagingResult.Error(Resources.Error_Modem_FailWork);
            }
            try
            {
                // The first counter comes from the configured storage; the other two come from the
                // second and third storage names the modem reports.
                oldSmsQuantity = connection.ReadMessages(PhoneMessageStatus.All, preferredSmsMessageStorage).Length;
                oldSmsQuantitySub = connection.ReadMessages(PhoneMessageStatus.All, allStorage.Item2).Length;
                oldSmsQuantitySubSub = connection.ReadMessages(PhoneMessageStatus.All, allStorage.Item3).Length;
                var result = connection.GetProtocol().ExecAndReceiveAnything($"AT+CPMS?", "OK");
                if (result.Contains("ERROR"))
                {
                    return MessagingResult.Error(Resources.Error_Modem_FailWork);
                }
                var idx = result.IndexOf(preferredSmsMessageStorage);
                int maxMessageCount = MAX_SMS_ON_SIM; 
                try
                {
                    // Reads the total that follows the storage name and its used count: "SM",12,30
                    // gives 30. A reply without it throws, and 5 is kept.
                    if(idx > -1)
                        maxMessageCount = Int32.Parse(Regex.Match(result.Substring(idx), "^\\w+\",\\d+,(\\d+)").Groups[1].Value);
                }
                catch (Exception e)
                {
                    Logger.WriteLog(e.Message, LogType.ConfiguratorLog, LogsLevel.Error);
                }

                // DeleteAllSms also zeroes the three counters, so the baseline restarts from an
                // empty storage.
                if (oldSmsQuantity + needSendSmsCount >= maxMessageCount)
                {
                    var result1 = DeleteAllSms(SettingsCurrent.Storage);
                    if (result1.Result != Results.Success)
                        return result1;
                }
                return MessagingResult.Success(null);
            }
            catch (Exception ex)
            {
                // A failed read zeroes the baseline, so the next count check treats any stored
                // message as new.
                oldSmsQuantity = 0;
                oldSmsQuantitySub = 0;
                oldSmsQuantitySubSub = 0;
                return MessagingResult.Error(ex.Message);
            }
        }

        /// <summary>
        /// Takes the Used counts of all three storages and acts only when one of them is non-zero
        /// and differs from its saved counter. It reads just the first such storage in slot order
        /// and looks for the first message from phoneNumber. That message's text is appended to sb,
        /// the message is passed out through data, and it is deleted on the modem. The new counts,
        /// reduced for the deletion, become the saved counters even when nothing matched, so an
        /// unrelated arrival does not by itself trigger a read on the next poll.
        /// </summary>
        private void GetReceivedMessage(out SmsDeliverPdu data, ref StringBuilder sb, string phoneNumber)
        {
            data = null;

            var allStorage = GetAllStorage();

            int newSmsQuantity = connection.GetMessageMemoryStatus(allStorage.Item1).Used;
            int newSmsQuantitySub = connection.GetMessageMemoryStatus(allStorage.Item2).Used;
            int newSmsQuantitySubSub = connection.GetMessageMemoryStatus(allStorage.Item3).Used;

            if (newSmsQuantity > 0 && newSmsQuantity != oldSmsQuantity || 
                (newSmsQuantitySub > 0 && newSmsQuantitySub != oldSmsQuantitySub || newSmsQuantitySubSub > 0 && newSmsQuantitySubSub != oldSmsQuantitySubSub))
            {
                DecodedShortMessage[] newestMessages = null;

                if (newSmsQuantity > 0 && newSmsQuantity != oldSmsQuantity)
                {
                    newestMessages = connection.ReadMessages(PhoneMessageStatus.All, allStorage.Item1);
                }
                else if(newSmsQuantitySub > 0 && newSmsQuantitySub != oldSmsQuantitySub)
                {
                    newestMessages = connection.ReadMessages(PhoneMessageStatus.All, allStorage.Item2);
                }
                else if (newSmsQuantitySubSub > 0 && newSmsQuantitySubSub != oldSmsQuantitySubSub)
                {
                    newestMessages = connection.ReadMessages(PhoneMessageStatus.All, allStorage.Item3);
                }

                DecodedShortMessage decodedMsg = null;

                if (newestMessages != null)
                {
                    decodedMsg = newestMessages.FirstOrDefault(x => (x.Data as SmsDeliverPdu)?.OriginatingAddress == phoneNumber);
                    if (decodedMsg != null)
                    {
                        MessageEncoder.MessagesToText(decodedMsg, ref sb);
                    }

                }


                if (decodedMsg != null)
                {
                    if (decodedMsg.Data is SmsDeliverPdu)
                        data = (SmsDeliverPdu)decodedMsg.Data;

                    connection.DeleteMessage(decodedMsg.Index, decodedMsg.Storage); //удалить сообщение из памяти сразу после получения

                    #region подсчет новых сообщений в памяти

                    // Two or three storage slots can name the same memory, so the deletion is
                    // subtracted from every slot whose name equals the deleted message's storage.
                    // With "SM","SM","ME" and a deletion from SM, the first two counts drop by one
                    // and the third stays.
                    if (decodedMsg.Storage == allStorage.Item1)
                    {
                        if (allStorage.Item1 == allStorage.Item2 && allStorage.Item1 == allStorage.Item3)
                        {
                            newSmsQuantity--;
                            newSmsQuantitySub--;
                            newSmsQuantitySubSub--;
                        }
                        else if (allStorage.Item1 == allStorage.Item2 && allStorage.Item1 != allStorage.Item3)
                        {
                            newSmsQuantity--;
                            newSmsQuantitySub--;
                        }
                        else if (allStorage.Item1 != allStorage.Item2 && allStorage.Item1 == allStorage.Item3)
                        {
                            newSmsQuantity--;
                            newSmsQuantitySubSub--;
                        }
                        else if (allStorage.Item1 != allStorage.Item2 && allStorage.Item1 != allStorage.Item3)
                        {
                            newSmsQuantity--;
                        }

                    }
                    else if (decodedMsg.Storage == allStorage.Item2)
                    {
                        if (allStorage.Item2 == allStorage.Item1 && allStorage.Item2 == allStorage.Item3)
                        {
                            newSmsQuantity--;
                            newSmsQuantitySub--;
                            newSmsQuantitySubSub--;
                        }
                        else if (allStorage.Item2 == allStorage.Item1 && allStorage.Item2 != allStorage.Item3)
                        {
                            newSmsQuantity--;
                            newSmsQuantitySub--;
                        }
                        else if (allStorage.Item2 != allStorage.Item1 && allStorage.Item2 == allStorage.Item3)
                        {
                            newSmsQuantitySub--;
                            newSmsQuantitySubSub--;
                        }
                        else if (allStorage.Item2 != allStorage.Item1 && allStorage.Item2 != allStorage.Item3)
                        {
                            newSmsQuantitySub--;
                        }
                    }
                    else if (decodedMsg.Storage == allStorage.Item3)
                    {
                        if (allStorage.Item3 == allStorage.Item1 && allStorage.Item3 == allStorage.Item2)
                        {
                            newSmsQuantity--;
                            newSmsQuantitySub--;
                            newSmsQuantitySubSub--;
                        }
                        else if (allStorage.Item3 == allStorage.Item1 && allStorage.Item3 != allStorage.Item2)
                        {
                            newSmsQuantity--;
                            newSmsQuantitySubSub--;
                        }
                        else if (allStorage.Item3 != allStorage.Item1 && allStorage.Item3 == allStorage.Item2)
                        {
                            newSmsQuantitySub--;
                            newSmsQuantitySubSub--;
                        }
                        else if (allStorage.Item3 != allStorage.Item1 && allStorage.Item3 != allStorage.Item2)
                        {
                            newSmsQuantitySubSub--;
                        }
                    }

                    #endregion
                }

                oldSmsQuantity = newSmsQuantity;
                oldSmsQuantitySub = newSmsQuantitySub;
                oldSmsQuantitySubSub = newSmsQuantitySubSub;
            }
        }

        /// <summary>
        /// Only indications carrying a MemoryLocation lead to a read of that index in that storage.
        /// </summary>
        private void GsmMessaging_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            if (e.IndicationObject is MemoryLocation memLoc)
            {
                connection.ReadMessage(memLoc.Index, memLoc.Storage);
            }
        }
        /// <summary>
        /// Maps the setting to the AT storage name; anything other than Modem gives "SM".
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
        /// Parses the AT+CPMS? reply, which lists the read, write and receive storages in that
        /// order. Each Regex match runs from where the previous one ended up to the next quoted
        /// string of two or more characters. The last three characters of the match, minus the
        /// closing quote, give the name, so +CPMS: "SM",3,30,"SM",3,30,"ME",0,100 yields
        /// ("SM","SM","ME"). Fewer than three matches throws. A null reply, or one containing
        /// ERROR, puts "ERROR" in every slot.
        /// </summary>
        private (string, string, string) GetAllStorage()
        {
            var tupleResult = new ValueTuple<string, string, string>(string.Empty, string.Empty, string.Empty);
            var result = connection.GetProtocol().ExecAndReceiveAnything("AT+CPMS?", "OK"); //Чтение настроек памяти, указывающая стоку настроек
            if (result != null && !result.Contains("ERROR"))
            {
                var r = new Regex("\\G(?:[^\"]+|\"[^\"\\n]{0,1}\")*(\"[^\"\\n]{2,}\")"); //Фильтруем все что в кавычках
                var matches = r.Matches(result);
                var software_groupList = new List<string>();
                foreach (var x in matches) software_groupList.Add(((Match)x).Groups[0].Value);
                for (var i = 0; i < software_groupList.Count; i++)
                {
                    software_groupList[i] = software_groupList[i].Substring(software_groupList[i].Length - 3);
                    software_groupList[i] = software_groupList[i].Remove(software_groupList[i].Length - 1, 1);
                }

                tupleResult.Item1 = software_groupList[0];
                tupleResult.Item2 = software_groupList[1];
                tupleResult.Item3 = software_groupList[2];
            }
            else
            {
                tupleResult.Item1 = "ERROR";
                tupleResult.Item2 = "ERROR";
                tupleResult.Item3 = "ERROR";
            }
            return tupleResult;

        }



        /// <summary>
        /// Opens the connection when needed, lists the storage's messages, then tries AT+CMGD=1,4,
        /// which in 3GPP TS 27.005 deletes all messages of the current storage. If the modem
        /// answers ERROR, the listed messages are deleted one by one, starting from the end of the
        /// list. Finally the counters are zeroed and the storage is re-read through
        /// DisplayMessages, so a successful result carries the remaining messages and
        /// OnDisplayMessagesChange fires.
        /// </summary>
        public MessagingResult DeleteAllSms(SmsStorageType storageType)
        {
            try
            {
                if (connection == null || !connection.IsOpen())
                {
                    var result = Open();
                    if (result.Result != ChannelBase.Results.Success)
                        return result;
                }
                string preferredSmsMessageStorage = GetPrefferedSMSMessageStorage(storageType);
                DecodedShortMessage[] smsList = connection.ReadMessages(PhoneMessageStatus.All, preferredSmsMessageStorage);
                var answer = connection.GetProtocol().ExecAndReceiveAnything("AT+CMGD=1,4", "OK");
                if (answer.Contains("ERROR"))
                {
                    for (int i = smsList.Length - 1; i >= 0; i--)
                    {
                        connection.DeleteMessage(smsList[i].Index, preferredSmsMessageStorage);
                    }
                }
                oldSmsQuantity = 0;
                oldSmsQuantitySub = 0;
                oldSmsQuantitySubSub = 0;

                var sms = new List<string>();
                return DisplayMessages(out sms, storageType);
            }
            catch (Exception exception)
            {
                return MessagingResult.Error(exception.Message);
            }
        }

        /// <summary>
        /// Opens the connection if needed, reads every message of the storage and converts them to
        /// text. It raises OnDisplayMessagesChange and returns the list as payload; on any error
        /// smsList stays null.
        /// </summary>
        public MessagingResult DisplayMessages(out List<string> smsList, SmsStorageType storageType)
        {
            smsList = null;
            try
            {
                string preferredSmsMessageStorage = GetPrefferedSMSMessageStorage(storageType);
                DecodedShortMessage[] list;

                if (connection == null || !connection.IsOpen())
                {
                    var result = Open();
                    if (result.Result != ChannelBase.Results.Success)
                        return result;
                }

                list = connection.ReadMessages(PhoneMessageStatus.All, preferredSmsMessageStorage);

                smsList = MessageEncoder.MessagesToText(list);

                OnDisplayMessagesChange?.Invoke(this, smsList);

                return MessagingResult.Success(smsList);
            }
            catch (Exception exception)
            {
                return MessagingResult.Error(exception.Message);
            }
        }

        /// <summary>
        /// Not supported by this channel; always returns an error.
        /// </summary>
        public MessagingResult SaveOnSim(object sendMessage, string phoneNumber)
        {
            return MessagingResult.Error(Resources.Lang_NotSupportInChannel);
        }

        public MessagingResult LoadFromSim()
        {
            return MessagingResult.Error(Resources.Lang_NotSupportInChannel);
        }

        /// <summary>
        /// With onlyData false, this shows the storage selected by the byte. With onlyData true, it
        /// ignores that byte and reads the SIM. It joins the hex user data of every message after
        /// dropping the first 20 hex characters and everything from the last "03". The joined text
        /// is wrapped in a fixed hex prefix and a trailing "03", then returned together with the
        /// first message's destination address.
        /// </summary>
        public MessagingResult LoadFromStorage(byte storage, bool onlyData)
        {
            System.Threading.Thread.Sleep(1000);
            MessagingResult.Success(null);

            var readResult = GetDecoderShortMessages(out DecodedShortMessage[] shortMessages, SmsStorageType.Sim);

            if (onlyData)
            {
                if (readResult.Result != ChannelBase.Results.Success)
                    return readResult;
                var sb = new StringBuilder();
                var resultString = string.Empty;
                string test;

                foreach (var singleMsg in shortMessages)
                {
                    foreach (var _byte in (singleMsg.Data as SmsSubmitPdu).UserData)
                    {
                        sb.Append(_byte.ToString("X2"));
                    }
                    string toBeCached = sb.ToString();
                    toBeCached = toBeCached.Substring(20);
                    toBeCached = toBeCached.Remove(toBeCached.LastIndexOf("03"));
                    resultString += toBeCached;

                    sb.Clear();
                }
                test = "01313233343536373802";
                resultString = resultString.Insert(0, test);
                resultString = resultString + "03";

                string phoneNumHex = (shortMessages[0].Data as SmsSubmitPdu).DestinationAddress;

                return MessagingResult.Success(new List<string>() { resultString, phoneNumHex });
            }
            else
            {
                var smsString = new List<string>();
                // The byte is cast straight to SmsStorageType; any value other than Modem ends up
                // read as "SM".
                return DisplayMessages(out smsString, (SmsStorageType)storage);
            }
        }

        /// <summary>
        /// Converts the byte to a storage type and empties that storage through DeleteAllSms, which
        /// also returns the messages that remain.
        /// </summary>
        public MessagingResult ClearSmsStorage(byte storage)
        {
            MessagingResult.Success(null);

            
            return DeleteAllSms((SmsStorageType) storage);
        }
        
        /// <summary>
        /// Refreshes ChannelName from the resources on every call before returning it.
        /// </summary>
        public string GetChannelName()
        {
            ChannelName = Resources.Lang_SendTypeModem;
            return ChannelName;
        }

        /// <summary>
        /// Follows the same open-and-read path as DisplayMessages, but returns the decoded messages
        /// through smsList and raises no event. On error smsList stays null, and the result never
        /// carries a payload.
        /// </summary>
        public MessagingResult GetDecoderShortMessages(out DecodedShortMessage[] smsList, SmsStorageType storageType)
        {
            smsList = null;
            try
            {
                string preferredSmsMessageStorage = GetPrefferedSMSMessageStorage(storageType);

                if (connection == null || !connection.IsOpen())
                {
                    var result = Open();
                    if (result.Result != ChannelBase.Results.Success)
                        return result;
                }

                smsList = connection.ReadMessages(PhoneMessageStatus.All, preferredSmsMessageStorage);

                return MessagingResult.Success(null);
            }
            catch (Exception exception)
            {
                return MessagingResult.Error(exception.Message);
            }
        }
    }
}
