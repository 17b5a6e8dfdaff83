/*
 * Provides a message channel over a serial port. Connection settings are read from a JSON file
 * when the object is built and written back by SaveSetting. Open configures and opens the port,
 * sends a direct-close command, then starts a direct session through the protocol object chosen in
 * the settings. Send pushes each string of a list in fixed-size chunks, polls the port for a
 * reply, trims and validates the reply, and hands each accepted reply to the OnOnceSendMessage
 * handler. Every public operation runs through InvokeFunc, which turns exceptions into error
 * results. The _isDirectOpen flag links Open to Close.
 */
using ChannelBase;
using DirectChannel.SettingPanel.View;
using DirectChannel.SettingPanel.ViewModel;
using MyLogger;
using Newtonsoft.Json;
using ResourcesLib.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace DirectChannel
{
    public class DirectMessaging :IChannel
    {
        /// <summary>
        /// LoadSetting reads this file from the constructor and SaveSetting writes it; the folder
        /// part is rebuilt separately in SaveSetting, so both must change together.
        /// </summary>
        private string SettingsPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)+"\\EvviNor\\ChannelSetting\\DirectSetting.json";
        public SendingChannel ChannelType { get; } = SendingChannel.DirectChannel;
        public string ChannelName { get; private set; } = Resources.Lang_SendTypeDirect;

        /// <summary>
        /// Chunk size in characters used by SendSms; longer strings go out as several writes.
        /// </summary>
        private const int SEND_LENGTH = 100;
        /// <summary>
        /// ReadAnswer treats a reply as complete after this many milliseconds of silence following
        /// received data; MAX_WAITE_TIME is the limit when nothing arrives at all.
        /// </summary>
        private const int MIN_WAITE_TIME = 1000;
        private const int MAX_WAITE_TIME = 5000;

        private bool disposedValue;
        /// <summary>
        /// Set at the end of a successful Open and cleared by CloseDirect only after its command
        /// succeeds, so a failed close leaves it set and a later Close sends the command again.
        /// </summary>
        private bool _isDirectOpen = false;
        /// <summary>
        /// Created here; Open recreates it only if it has become null.
        /// </summary>
        private SerialInterface _comm = new SerialInterface();
        private SimpleMek _mek = new SimpleMek();
        private SmpProtocol _smp = new SmpProtocol();

        /// <summary>
        /// Builds a new panel and view model on each call, passing the current settings object to
        /// the view model.
        /// </summary>
        public System.Windows.Controls.Control GetLeftSettingControl()
        {
            DirectSettingPanel panel=new DirectSettingPanel();
            DirectSettingPanelVM vm = new DirectSettingPanelVM(SettingsCurrent);
            panel.DataContext = vm;
            return panel;
        }

        public DirectConnectionSetting SettingsCurrent
        {
            get;set;
        }
        /// <summary>
        /// The setter ignores any value that is not a DirectConnectionSetting, including null, so
        /// SettingsCurrent keeps its old value.
        /// </summary>
        public object Settings { get=>SettingsCurrent;
            set {
                if (value is DirectConnectionSetting)
                {
                    SettingsCurrent=value as DirectConnectionSetting;
                }
            }
        }



        /// <summary>
        /// Performs no checks and always reports the settings as valid.
        /// </summary>
        public bool CheckSettingValid()
        {
            return true;
        }
        /// <summary>
        /// Returns true only when the file exists and reading and deserializing it do not throw;
        /// any exception is logged and gives false, so the constructor falls back to default
        /// settings.
        /// </summary>
        private bool LoadSetting()
        {
            try
            {
                Logger.WriteLog("Setting path "+SettingsPath, LogType.ConfiguratorLog, LogsLevel.Debug);
                if (File.Exists(SettingsPath))
                {
                    Logger.WriteLog("Setting path exist", LogType.ConfiguratorLog, LogsLevel.Debug);
                    string json = File.ReadAllText(SettingsPath);
                   DirectConnectionSetting rs = JsonConvert.DeserializeObject<DirectConnectionSetting>(json);
                    SettingsCurrent = rs;
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, LogType.ConfiguratorLog, LogsLevel.Error);
                return false;
            }
        }
        /// <summary>
        /// Creates the settings folder when it is missing, then writes the current settings as
        /// indented JSON; both branches write the same content. Exceptions are not caught here and
        /// reach the caller.
        /// </summary>
        public void SaveSetting()
        {
            string json;
            if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\EvviNor\\ChannelSetting"))
            {

                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)+"\\EvviNor\\ChannelSetting");
                 json = JsonConvert.SerializeObject(SettingsCurrent, Formatting.Indented);
                File.WriteAllText(SettingsPath , json);
                return;
            }
            json = JsonConvert.SerializeObject(SettingsCurrent, Formatting.Indented);
            File.WriteAllText(SettingsPath, json);
        }
        public string GetLeftSettingName()
        {
            return Resources.Lang_ConnectionSetting;
        }

        public System.Windows.Controls.Control GetRightSettingControl()
        {
            return null;
        }

        public string GetRightSettingName()
        {
            return string.Empty;
        }

        public event OnOpenPortHandler OnOpenPort;
        public event OnClosePortHandler OnClosePort;
        public event OnOnceSendMessage OnOnceSendMessage;

        /// <summary>
        /// Uses defaults when the settings file is missing or unreadable, so SettingsCurrent is set
        /// before any other member runs.
        /// </summary>
        public DirectMessaging()
        {
            if (!LoadSetting())
            {
                SettingsCurrent = new DirectConnectionSetting();
            }           
        }

   
        public bool IsOpen()
        {
            if(_comm != null)
            {
                return _comm.IsOpen();
            }
            return false;      
        }

        /// <summary>
        /// Copies all port parameters from the current settings on every call, so settings edited
        /// after construction take effect at the next Open.
        /// </summary>
        public MessagingResult Open()
        {
            return InvokeFunc(() =>
            {
                string message = "";

                if (_comm == null)
                    _comm = new SerialInterface();

                _comm.ComPort = SettingsCurrent.ComPort;
                _comm.BaudRate = SettingsCurrent.BaudRate;
                _comm.DataBits = SettingsCurrent.DataBits;
                _comm.Parity = SettingsCurrent.Parity;
                _comm.StopBits = SettingsCurrent.StopBits;
                _comm.DtrEnable = SettingsCurrent.DtrEnable;
                _comm.OpenChanel();
                // A false return ends Open with the message filled in by the call, before any
                // session is started or the flag is set.
                if (!_comm.SendDirectCloseComm(ref message))
                {
                    return MessagingResult.Error(message);
                }

                // With a protocol other than Mek or Smp no session is opened, yet the flag is
                // still set and Open reports success.
                if (SettingsCurrent.Protocol == ProtocolType.Mek)
                {
                    _mek.CommInterface = _comm;
                    _mek.OpenDirect("", SettingsCurrent.Password, SettingsCurrent.DirectPort, 20);
                }
                else if(SettingsCurrent.Protocol==ProtocolType.Smp)
                {
                    _smp.Chanel = _comm;
                    _smp.OpenDirect("", SettingsCurrent.Password, SettingsCurrent.DirectPort, 20);

                }
                _isDirectOpen = true;
                OnOpenPort?.Invoke(this);
                return MessagingResult.Success();
            });
        }

        /// <summary>
        /// Turns exceptions into error results. An ArgumentNullException for the parameter PortName
        /// maps to the invalid port name text, and any message containing ERR17 maps to its
        /// localized description; all other exceptions return their own message.
        /// </summary>
        private MessagingResult InvokeFunc(Func<MessagingResult> operation)
        {
            try
            {
                return operation();
            }
            catch (ArgumentNullException ex)
            {
                if (ex.ParamName == "PortName")
                {
                    return MessagingResult.Error(Resources.InvalidComPortName);
                }
                else
                    return MessagingResult.Error(ex.Message);
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("ERR17"))
                    return MessagingResult.Error(Resources.Lang_Err17_desc);
                return MessagingResult.Error(ex.Message);
            }
        }
        /// <summary>
        /// Runs CloseDirect first; the port is closed and OnClosePort raised only when that
        /// succeeds, otherwise the port stays open and the error is returned.
        /// </summary>
        public MessagingResult Close()
        {
            return InvokeFunc(() =>
            {
                MessagingResult answer = CloseDirect();
                if (answer.Result == Results.Success)
                {
                    _comm.CloseChanel();
                    OnClosePort?.Invoke(this);
                    return MessagingResult.Success();
                }
                else
                {
                    return answer;
                }
            });

        }

        #region Work with Data


        /// <summary>
        /// Expects sendMessage to be a List&lt;string&gt;; any other value makes data null, the
        /// foreach throws, and InvokeFunc returns that exception as an error. An empty list returns
        /// the initial Success.
        /// </summary>
        public MessagingResult Send(object sendMessage, int ModulePlatform, CancellationToken token, string phoneNumber, object CallBackObj, bool IsMcp)
        {
            return InvokeFunc(() =>
            {
                MessagingResult answer= MessagingResult.Success();

                List<string> data = sendMessage as List<string>;
                foreach (string message in data)
                {
                    if(token.IsCancellationRequested)
                    {
                        return MessagingResult.UserStop();
                    }
                    // With repeate at 1 the inner loop runs once per message; the retries happen
                    // inside SendDirectData.
                    int repeate = 1;
                    for (int i = 0; i < repeate; i++)
                    {
                        answer = SendDirectData(message, token, MAX_WAITE_TIME);
                        if (answer.Result == Results.Success)
                        {
                            // The handler's result replaces the answer and gets the phone number,
                            // the first received string and the module platform; with no
                            // subscriber the send result is kept. A handler failure stops the
                            // whole list.
                            answer = OnOnceSendMessage?.Invoke(phoneNumber, answer.RecivedMessage[0], ModulePlatform) ?? answer;
                            if (answer.Result == Results.Success)
                            {
                                break;
                            }
                            return answer;
                        }
                        else if (answer.Result == Results.Falture || answer.Result == Results.WrongModule)
                        {
                            return answer;
                        }
                    }
                    // A timeout is reported to the caller as Falture and ends the list.
                    if (answer.Result == Results.TimeOutWaiteSms)
                    {
                        answer.Result = Results.Falture;
                        return answer;
                    }
                }



                return answer;
            });

        }

        /// <summary>
        /// Splits data into SEND_LENGTH pieces. Example: 250 characters go out as 100, 100 and 50;
        /// exactly 100 characters skip the loop and go out as one write. Cancellation stops
        /// silently between pieces and the caller checks the token afterwards.
        /// </summary>
        private void SendSms(string data, CancellationToken token)
        {
            int sendLength = SEND_LENGTH;

            int length = data.Length;
            while (length > sendLength)
            {

                if(token.IsCancellationRequested)
                { 
                    return; 
                }
                _comm.SendString(data.Substring(0, sendLength), true);
                data = data.Remove(0, sendLength);
                length -= sendLength;
            }
            if (length > 0)
            {
                if(token.IsCancellationRequested)
                { 
                    return; 
                }
                _comm.SendString(data, true);
            }
        }

       

        /// <summary>
        /// Makes up to four attempts, since i runs from 0 to repeate inclusive, and each attempt
        /// resends the whole string. It returns the first reply that passes
        /// CheckDirectReceiveMessage; a timeout, an empty reply or a rejected reply leads to
        /// another attempt, and after the last attempt that attempt's result is returned.
        /// </summary>
        private MessagingResult SendDirectData(string data, CancellationToken token, int time = 5000)
        {
            int repeate = 3;
            MessagingResult answer = MessagingResult.Error("nope");
            for (int i = 0; i <= repeate; i++)
            {
                if(token.IsCancellationRequested)
                {
                    return MessagingResult.UserStop();
                }
                Logger.WriteLog(_comm.ComPort + " ---> " + data, LogType.ExchangeLog, LogsLevel.Info);
                SendSms(data, token);
                if (token.IsCancellationRequested)
                {
                    return MessagingResult.UserStop();
                }
                answer = ReadAnswer(MIN_WAITE_TIME, time, token);


                if (answer.Result == Results.Success)
                {
                    if (answer.RecivedMessage != null && answer.RecivedMessage.Count > 0)
                    {
                        Logger.WriteLog(_comm.ComPort + " <--- " + answer.RecivedMessage[0], LogType.ExchangeLog, LogsLevel.Info);
                        answer = CheckDirectReceiveMessage(answer.RecivedMessage[0]);
                        if (answer.Result == Results.Success)
                        {
                            return answer;
                        }

                        if (i == repeate)
                            return answer;
                    }
                    else if (i == repeate)
                    {
                        return answer;
                    }
                }
                else
                {
                    if (i == repeate)
                        return answer;
                }
            }
            return answer;
        }

        /// <summary>
        /// Polls the port in a tight loop. Each non-empty read is appended and restarts the
        /// stopwatch, so with 1000 and 5000 a reply ends after one second of silence, while no data
        /// for five seconds gives a timeout result. Because the timer restarts, a reply arriving in
        /// steady pieces can take longer than maxWaiteTime in total.
        /// </summary>
        private MessagingResult ReadAnswer(int stopAnswerTime, int maxWaiteTime, CancellationToken token)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();    

            string recivedMessage = "";            
            string answer = string.Empty;
            while (true)
            {
                if (token.IsCancellationRequested)
                {
                    return MessagingResult.UserStop();
                }
                _comm.GetString(ref recivedMessage);
                if (recivedMessage.Length > 0)
                {
                    answer += recivedMessage;
                    stopwatch.Restart();
                }
                else
                {
                    if (answer.Length > 0)
                    {
                        if (stopwatch.Elapsed.TotalMilliseconds > stopAnswerTime)
                            break;
                    }
                    if (stopwatch.Elapsed.TotalMilliseconds > maxWaiteTime)
                        return new MessagingResult() { Result = Results.TimeOutWaiteSms, Message = Resources.NOT_ANSWER_FROM_MODULE };
                }                                                           
            }

            // When the marker starts within the first five characters, the text after the line
            // break that follows it is kept; otherwise the text ending two characters before the
            // marker is kept. Example: "MCVAL=1\r\nABCDEF" becomes "ABCDEF". If no line break
            // follows the marker, IndexOf gives -1 and everything from the second character is
            // kept.
            if (answer.Contains("MCVAL"))
            {

                int idx = answer.IndexOf("MCVAL");
                int z = answer.IndexOf("\r\n", idx);

                if (idx < 5)
                    answer = answer.Substring(z + 2);
                else
                    answer = answer.Substring(0, idx - 2);

                // A remainder shorter than five characters is reported as no answer, the same
                // result as a timeout.
                if (answer.Length < 5)
                {
                    return new MessagingResult() { Result = Results.TimeOutWaiteSms, Message = Resources.NOT_ANSWER_FROM_MODULE };
                }
            }
            // A leading marker and its line break, five characters in all, are dropped; a marker
            // further in keeps only the text before it. Example: "/?!\r\nAB123" becomes "AB123",
            // which just meets the five-character minimum.
            if (answer.Contains("/?!\r\n"))
            {
                int idx = answer.IndexOf("/?!\r\n");
                if (idx == 0)
                    answer = answer.Substring(5);
                else
                    answer = answer.Substring(0, idx);

                if (answer.Length < 5)
                {
                    return new MessagingResult() { Result = Results.TimeOutWaiteSms, Message = Resources.NOT_ANSWER_FROM_MODULE };
                }

            }
            // After the last 'v', digits, dots and commas are kept and the text is cut at the
            // first other character. Example: "dev v1.2.3\r\n" becomes "dev v1.2.3".
            if (answer.Contains("v"))
            {
                string t = answer;
                for (int i = answer.LastIndexOf("v") + 1; i < answer.Length; ++i)
                {
                    if (answer[i] == '.' || answer[i] == ',')
                        continue;
                    if (answer[i] < '0' || answer[i] > '9')
                    {
                        answer = answer.Substring(0, i);
                        break;
                    }
                }
                // When the untrimmed reply has "CCID_", a space and the printable ASCII run
                // starting at its last occurrence are appended, so that text survives even if the
                // cut above removed it.
                if (t.Contains("CCID_"))
                {
                    answer += " ";
                    for (int i = t.LastIndexOf("CCID_"); i < t.Length; ++i)
                    {
                        if (t[i] <= ' ' || t[i] > '~') break;
                        answer += t[i];
                    }
                }
            }
            return MessagingResult.Success(new List<string>() { answer });
        }

        /// <summary>
        /// Writes progress text to the console only.
        /// </summary>
        private void WriteReport(string text)
        {
            Console.WriteLine(text);

        }
        private void WriteSystemAddress(string text)
        {

        }
        #endregion

        #region Private methods

        /// <summary>
        /// When no direct session was opened, returns success without sending anything.
        /// </summary>
        private MessagingResult CloseDirect()
        {
            if (_isDirectOpen)
            {
                string message = "";
                if (!_comm.SendDirectCloseComm(ref message))
                {
                    return MessagingResult.Error(message);
                }
                _isDirectOpen = false;
            }
            return MessagingResult.Success();
        }
        /// <summary>
        /// Accepts a reply when the first "01" comes before the first "02", which comes before the
        /// first "1703", and returns the text from that "01". Example: "xx01ab02cd1703" yields
        /// "01ab02cd1703".
        /// </summary>
        private MessagingResult TestReadCommand(string message)
        {

            int address = message.IndexOf("01");
            int logPack = message.IndexOf("02");
            int enter = message.IndexOf("1703");

            if (address >= 0 && logPack > address && enter > logPack)
            {
                string rx = message.Substring(address);
                WriteReport("Ответ счетчика: " + rx);
                WriteReport("Настройки считаны.");
                return MessagingResult.Success(new List<string>() { rx });
            }
            return MessagingResult.Error(Resources.INVALID_ANSWER);
        }

        /// <summary>
        /// Checks the reply against the known markers and trims it in place; messages shorter than
        /// seven characters are rejected.
        /// </summary>
        private bool TestMessage(ref string message)
        {
            int idx = 0;
            bool answer = false;

            if (message.Length < 7)
            {
                return answer;
            }

            // An OK or ERR_ marker found at position eight or later trims the message to start
            // eight characters before it. The searches run one after another on the already
            // trimmed text, so a later marker sees the earlier cut. Example:
            // "garbage12345678\r\nOK\r\n" becomes "12345678\r\nOK\r\n".
            idx = message.IndexOf("\r\nOK\r\n");
            if (idx >= 8)
            {
                message = message.Substring(idx - 8);
                answer = true;

            }
            idx = message.IndexOf("\n\nOK\n\n");
            if (idx >= 8)
            {
                message = message.Substring(idx - 8);
                answer = true;
            }

            idx = message.IndexOf("\r\nERR_");
            if (idx >= 8)
            {
                message = message.Substring(idx - 8);
                answer = true;
            }
            idx = message.IndexOf("\n\nERR_");
            if (idx >= 8)
            {
                message = message.Substring(idx - 8);
                answer = true;
            }

            // A message 20 to 22 characters long is accepted after all CRLF pairs are removed; the
            // three checks run in turn on the same variable.
            if (message.Length == 22)
            {
                message = message.Replace("\r\n", "");
                answer = true;
            }
            if (message.Length == 21)
            {
                message = message.Replace("\r\n", "");
                answer = true;
            }
            if (message.Length == 20)
            {
                message = message.Replace("\r\n", "");
                answer = true;
            }

            if (message.Contains("CCID_"))
            {
                answer = true;
            }
            if (message.Contains("ERR_CCID"))
            {
                answer = true;
            }
            return answer;
        }

        /// <summary>
        /// Null or empty input gives INVALID_ANSWER. A reply accepted by TestMessage is parsed as a
        /// MeterResponse and succeeds only if its IsCorrect is true; otherwise it falls through to
        /// the same error. A reply TestMessage rejects is left to TestReadCommand.
        /// </summary>
        private MessagingResult CheckDirectReceiveMessage(string directReceiveMessage)
        {
            if (!string.IsNullOrEmpty(directReceiveMessage))
            {
                if (TestMessage(ref directReceiveMessage))
                {

                    MeterResponse mr = new MeterResponse(directReceiveMessage);
                    WriteReport("Ответ счетчика: " + mr.ToString());
                    WriteSystemAddress(mr.ToString());
                    if (mr.IsCorrect)
                    {
                        return MessagingResult.Success(new List<string>() { directReceiveMessage });
                    }
                }
                else
                {
                    return TestReadCommand(directReceiveMessage);
                }
            }


            return MessagingResult.Error(Resources.INVALID_ANSWER);
        }

        #endregion

        /// <summary>
        /// The disposedValue guard makes repeated calls do nothing after the first.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _mek?.Dispose();
                    _comm?.Dispose();
                }
                disposedValue = true;
            }
        }


        #region IChannel
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This channel has no phone list and returns null, not an empty list.
        /// </summary>
        public List<string> GetPhoneNumbers()
        {
            return null;
        }

        /// <summary>
        /// SIM and storage operations are not supported and always return an error result.
        /// </summary>
        public MessagingResult SaveOnSim(object sendMessage, string phoneNumber)
        {
            return MessagingResult.Error(Resources.Lang_NotSupportInChannel);
        }

        public MessagingResult LoadFromSim()
        {
            return MessagingResult.Error(Resources.Lang_NotSupportInChannel);
        }

        public MessagingResult LoadFromStorage(byte storage)
        {
            return MessagingResult.Error(Resources.Lang_NotSupportInChannel);
        }

        public MessagingResult LoadFromStorage(byte storage, bool onlyData)
        {
            return MessagingResult.Error(Resources.Lang_NotSupportInChannel);
        }

        public MessagingResult ClearSmsStorage(byte storage)
        {
            return MessagingResult.Error(Resources.Lang_NotSupportInChannel);
        }

        /// <summary>
        /// Reloads the name from resources on every call, so it follows the current resource
        /// culture.
        /// </summary>
        public string GetChannelName()
        {
            ChannelName = Resources.Lang_SendTypeDirect;
            return ChannelName;
        }

        #endregion
    }
}
