/*
 * Implements IChannel over an external TCP/IP communication library loaded from an Ethernet_IS.dll
 * found under the working directory. The constructor loads a ConnectionSetting from a JSON file in
 * local application data, or builds defaults when that fails. ShowSettings, Open, Close, IsOpen,
 * Send and Dispose all work through the single comm field, which Open recreates each time. Every
 * Send overload writes each message, polls for a reply until a timeout passes, and makes up to
 * three attempts per message. Three overloads open the connection themselves, while Send(object,
 * ...) uses whatever comm already holds. SIM and storage operations report that they are not
 * supported.
 */
using ChannelBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using ChannelTcpIpDalnovo.SettingPanel.View;
using ChannelTcpIpDalnovo.SettingPanel.ViewModel;
using System.IO;
using Newtonsoft.Json;
using System.Threading;
using System.Diagnostics;
using ChannelTcpIP;

namespace ChannelTcpIpDalnovo
{
    /// <summary>
    /// Реализация интерфеса IChannel
    /// </summary>
    public class DalnovoMessaging : IChannel
    {
        /// <summary>
        /// Класс для обмена данными
        /// </summary>
        private Oblatia.TpoCommunication.Communication comm;

        /// <summary>
        /// Тип канала ... SIM картой,модемом или через удалённый сервис
        /// </summary>
        public SendingChannel ChannelType { get; } = SendingChannel.TcpIpDalnovo;

        /// <summary>
        /// Имя канала
        /// </summary>
        public string ChannelName { get; private set; } = ResourcesLib.Properties.Resources.Lang_SendTypeTcpIp_DALNOVO;

        /// <summary>
        /// Текущие настройки
        /// </summary>
        public ConnectionSetting SettingsCurrent { get; set; }

        /// <summary>
        /// Класс отправляющий событие об открытии порта
        /// </summary>
        public event OnOpenPortHandler OnOpenPort;

        /// <summary>
        /// Класс отправляющий событие о закрытии порта
        /// </summary>
        public event OnClosePortHandler OnClosePort;

        /// <summary>
        /// Класс отправляющий событие об логах о разовой попытке отправки сообщения
        /// </summary>
        public event OnOnceSendMessage OnOnceSendMessage;

        /// <summary>
        /// Настройки объекта
        /// </summary>
        public object Settings
        {
            // Returns the SettingsCurrent reference itself, typed as object.
            get
            {
                return SettingsCurrent;
            }
            set
            {
                // Any value that is not a ConnectionSetting, null included, is ignored and leaves
                // the current settings in place.
                if(value is ConnectionSetting)
                    SettingsCurrent = (value as ConnectionSetting);
            }
        }

        /// <summary>
        /// Проверка валидности настроек
        /// </summary>
        /// <returns></returns>
        public bool CheckSettingValid() 
        { 
            // Reports valid without checking any field of SettingsCurrent; ShowSettings is where a
            // missing DllPath gets reported.
            return true;  
        }

        /// <summary>
        /// Путь к файлу настроек канала
        /// </summary>
        private string SettingsPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
            + "\\EvviNor\\ChannelSetting\\TcpIpDalnovoSetting.json";

        /// <summary>
        /// Loads the saved JSON settings first. If that fails for any reason (no file, bad JSON, a
        /// null result or an I/O error), a default ConnectionSetting is built instead and DllPath
        /// is filled by the same search that LoadSetting uses.
        /// </summary>
        public DalnovoMessaging()
        {
            bool IsLoaded = LoadSetting();
            if (!IsLoaded)
            {
                SettingsCurrent = new ConnectionSetting();
                // Searches the working directory and every subfolder. If no Ethernet_IS.dll is
                // found, DllPath stays null and Open reports the missing driver. With several
                // matches, the first one returned is used.
                string[] dllPath = Directory.GetFiles(Directory.GetCurrentDirectory(), "Ethernet_IS.dll",
                      SearchOption.AllDirectories);
                // When no driver was found, FirstOrDefault returns null and the log line shows an
                // empty path.
                MyLogger.Logger.WriteLog(String.Format("Dll dalnovo path: {0}", dllPath.FirstOrDefault()), MyLogger.LogType.ConfiguratorLog, MyLogger.LogsLevel.Debug);
                SettingsCurrent.DllPath = dllPath.FirstOrDefault();
            }
        }

        /// <summary>
        /// Метод для загрузки и применения настроек
        /// </summary>
        /// <returns></returns>
        private bool LoadSetting()
        {
            // Returns true only when the file exists and loads. Every exception is logged and
            // turned into false, so nothing escapes to the constructor.
            try
            {
                MyLogger.Logger.WriteLog("Setting path " + SettingsPath, MyLogger.LogType.ConfiguratorLog, MyLogger.LogsLevel.Debug);
                // A missing file is not an error: false is returned without logging, and the
                // constructor creates defaults.
                if (File.Exists(this.SettingsPath))
                {
                    MyLogger.Logger.WriteLog("Setting path exist", MyLogger.LogType.ConfiguratorLog, MyLogger.LogsLevel.Debug);
                    string json = File.ReadAllText(this.SettingsPath);
                    ConnectionSetting setting = JsonConvert.DeserializeObject<ConnectionSetting>(json);
                    SettingsCurrent = setting;

                    // DllPath is always replaced by a fresh search after loading, so the path
                    // stored in the JSON is never used (null when no driver is found). If the file
                    // deserializes to null, this line throws and the catch returns false, so the
                    // constructor falls back to defaults.
                    string[] dllPath = Directory.GetFiles(Directory.GetCurrentDirectory(), "Ethernet_IS.dll",
                                      SearchOption.AllDirectories);
                    MyLogger.Logger.WriteLog(String.Format("Dll dalnovo path: {0}", dllPath.FirstOrDefault()), MyLogger.LogType.ConfiguratorLog, MyLogger.LogsLevel.Debug);
                    SettingsCurrent.DllPath = dllPath.FirstOrDefault();
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Message, source and stack trace are written at Error level to the configurator
                // log.
                MyLogger.Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, MyLogger.LogType.ConfiguratorLog, MyLogger.LogsLevel.Error);
                return false;
            }
        }

        /// <summary>
        /// Writes SettingsCurrent as indented JSON to SettingsPath and overwrites any existing
        /// file. When the ChannelSetting folder is absent, it and any missing parent folders are
        /// created first. Nothing here catches exceptions, so an I/O failure reaches the caller.
        /// The DllPath written here is replaced on the next load.
        /// </summary>
        public void SaveSetting()
        {
            if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\EvviNor\\ChannelSetting"))
            {
                string jsonSetting = JsonConvert.SerializeObject(this.SettingsCurrent, Formatting.Indented);
                File.WriteAllText(this.SettingsPath, jsonSetting);
            }
            else
            {
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\EvviNor\\ChannelSetting");
                string jsonSetting = JsonConvert.SerializeObject(this.SettingsCurrent, Formatting.Indented);
                File.WriteAllText(this.SettingsPath, jsonSetting);
            }
        }

        /// <summary>
        /// Получить основную настройку
        /// </summary>
        /// <returns></returns>
        public System.Windows.Controls.Control GetLeftSettingControl()
        {
            // A new panel and a new view model are built on every call, and the view model
            // receives this channel instance.
            LeftSettingPanel tempLeftSetting = new LeftSettingPanel();
            LeftPanelViewModel viewModel = new LeftPanelViewModel(this);
            tempLeftSetting.DataContext = viewModel;
            return tempLeftSetting;
        }

        /// <summary>
        /// Получить дополнительную настройку
        /// </summary>
        /// <returns></returns>
        public System.Windows.Controls.Control GetRightSettingControl()
        {
            // This channel has no second settings panel, so null is returned here and both name
            // getters return empty strings.
            return null;
        }

        public string GetLeftSettingName()
        {
            return string.Empty;
        }

        public string GetRightSettingName()
        {
            return String.Empty;
        }

        /// <summary>
        /// Shows the external library's own settings dialog. A null SettingsCurrent or an empty
        /// DllPath returns the path error before comm is touched.
        /// </summary>
        public MessagingResult ShowSettings()
        {
            if (SettingsCurrent == null || String.IsNullOrEmpty(SettingsCurrent.DllPath))
            {
                return MessagingResult.Error(ResourcesLib.Properties.Resources.Lng_DalnovoPathError);
            }

            try
            {
                // The comm field holds the one library instance used by ShowSettings, Open, Close,
                // IsOpen, Send and Dispose. Here it is created only when absent, so a later Open
                // replaces this instance and disposes it.
                if (comm == null)
                {
                    comm = new Oblatia.TpoCommunication.Communication(SettingsCurrent.DllPath);
                }
                // Stored library settings are pushed in before the dialog opens. When none exist
                // yet, the library shows its own values.
                if (SettingsCurrent.DalnovoDllSettings != null)
                {
                    comm.SetSettings(SettingsCurrent.DalnovoDllSettings);
                }
                // Any exception from creating the instance, applying settings or showing the
                // dialog comes back as an error result carrying its message.
                comm.ShowSetting();

                // Whatever the library holds after the dialog is copied back into SettingsCurrent.
                // It reaches disk only when SaveSetting is called.
                SettingsCurrent.DalnovoDllSettings = comm.GetSettings();

                return MessagingResult.Success(null);
            }
            catch (Exception ex)
            {
                return MessagingResult.Error(ex.Message);
            }
        }

        /// <summary>
        /// Deactivates the connection but keeps the comm instance, so IsOpen can still query it and
        /// the next Open disposes it. With no instance, nothing is done and Success is still
        /// returned. OnClosePort is raised only after DeActivate returns normally.
        /// </summary>
        public MessagingResult Close()
        {
            try
            {
                if (comm != null)
                {
                    comm.DeActivate();
                    this.OnClosePort?.Invoke(this);
                }
                return MessagingResult.Success(null);
            }
            catch (Exception ex)
            {
                return MessagingResult.Error(ex.Message);
            }
        }

        /// <summary>
        /// Returns false when no library instance exists; otherwise returns the library's own port
        /// state. A failure is rethrown as a plain Exception carrying only the original message,
        /// unlike the other members, which report failures through MessagingResult.
        /// </summary>
        public bool IsOpen()
        {
            try
            {
                if (comm != null)
                {
                    return comm.IsPortOpen();
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// A null SettingsCurrent throws inside the try, so the caller gets an error result rather
        /// than an exception.
        /// </summary>
        public MessagingResult Open()
        {
            try
            {
                // A new library instance is created on every Open, and the previous one is disposed
                // once it is loaded. The stored settings must be applied before Activate so the
                // connection uses them. OnOpenPort is raised only after Activate returns without
                // throwing.
                var previous = comm;
                comm = new Oblatia.TpoCommunication.Communication(SettingsCurrent.DllPath);
                // Disposal comes only after the new instance has been created, so if that
                // constructor throws, comm still holds the old instance unchanged.
                previous?.Dispose();
                if (SettingsCurrent.DalnovoDllSettings != null)
                {
                    comm.SetSettings(SettingsCurrent.DalnovoDllSettings);
                }
                // If Activate throws, the new instance stays in comm without being activated, and
                // the exception message is returned as an error.
                comm.Activate();
                this.OnOpenPort?.Invoke(this);
                return MessagingResult.Success(null);
            }
            catch (Exception ex)
            {
                return MessagingResult.Error(ex.Message);
            }
        }

        /// <summary>
        /// Sends each byte array from sendMessage over the connection comm already holds and hands
        /// every reply to OnOnceSendMessage. phoneNumber and CallBackObj are not read. sendMessage
        /// must be a List&lt;byte[]&gt;: anything else leaves smsList null, the foreach throws, and
        /// the catch turns that into an error result.
        /// </summary>
        public MessagingResult Send(object sendMessage,int ModulePlatform , CancellationToken token, string phoneNumber,object CallBackObj,bool IsMcp)
        {
            List<byte[]> smsList = new List<byte[]>();
            smsList = sendMessage as List<byte[]>;
            // Starts as Success, so an empty list returns Success. After that it holds the result
            // most recently returned by OnOnceSendMessage.
            MessagingResult messagingResult = MessagingResult.Success(null);

            try
            {
                List<string> response = new List<string>();
                foreach (byte[] sendBytes in smsList)
                {
                   
                    // Cancellation is checked before each message and again on every poll below,
                    // returning UserStop at once.
                    if (token.IsCancellationRequested)
                        return MessagingResult.UserStop();
                    bool answerResult = false;
                    Stopwatch stopWatch = new Stopwatch();

                    // Each message gets up to three attempts. Every attempt resends the request
                    // and waits up to 30 seconds, so a module that never answers costs about 90
                    // seconds before TIME_OUT_MODULE is returned.
                    for (int i = 0; i < 3; i++)
                    {
                        byte[] request = sendBytes;
                        // With IsMcp set, the request is wrapped by Mcp.MCP_for_NB before sending.
                        // The plain and wrapped forms are both logged as uppercase hex, two digits
                        // per byte, so byte 10 becomes 0A.
                        if (IsMcp)
                        {
                            var bytesWithoutMcp = new StringBuilder();
                            foreach (var b in sendBytes)
                            {
                                bytesWithoutMcp.Append(b.ToString("X2"));
                            }
                            string strWithoutMcp = bytesWithoutMcp.ToString();

                            bytesWithoutMcp.Clear();
                            foreach (var b in Mcp.MCP_for_NB(sendBytes))
                            {
                                bytesWithoutMcp.Append(b.ToString("X2"));
                            }

                            string strWithMcp = bytesWithoutMcp.ToString();

                            MyLogger.Logger.WriteLog(String.Format("{0} {1}", "DALNOVO without mcp --->", strWithoutMcp), MyLogger.LogType.ExchangeLog, MyLogger.LogsLevel.Info);
                            MyLogger.Logger.WriteLog(String.Format("{0} {1}", "DALNOVO with mcp --->", strWithMcp), MyLogger.LogType.ExchangeLog, MyLogger.LogsLevel.Info);

                            // MCP_for_NB is called again here to build the bytes actually sent;
                            // the earlier call only fed the log.
                            request = Mcp.MCP_for_NB(sendBytes);
                        }
                        else
                        {
                            // Without MCP, the bytes are logged as ASCII text and sent unchanged.
                            MyLogger.Logger.WriteLog(String.Format("{0} {1}", "DALNOVO --->", Encoding.ASCII.GetString(sendBytes)), MyLogger.LogType.ExchangeLog, MyLogger.LogsLevel.Info);
                            request = sendBytes;
                        }
                        // If comm is null because neither Open nor ShowSettings has run, this call
                        // throws and the catch returns the exception message as an error.
                        this.comm.SendString(request);

                        // Restart resets the timer on each attempt, so every attempt gets its own
                        // 30-second window.
                        stopWatch.Restart();
                        do
                        {
                            // GetString is polled in a tight loop with no delay, and a null result
                            // is treated as no reply yet.
                            request = this.comm.GetString(); ;
                            if (token.IsCancellationRequested)
                                return MessagingResult.UserStop();

                            if (request != null)
                            {
                                string msgResult = String.Empty;
                                
                                if (IsMcp)
                                {
                                    // The reply is copied into a list and hex-formatted for the
                                    // log. Mcp.MCP_ParsePacket_CmdWrite then turns the packet into
                                    // the string that is passed on.
                                    List<byte> bytes = new List<byte>();
                                    var bytesString = new StringBuilder();
                                    for (int j = 0; j < request.Length; j++)
                                    {
                                        bytes.Add(request[j]);
                                        bytesString.Append(request[j].ToString("X2"));
                                    }

                                    msgResult = Mcp.MCP_ParsePacket_CmdWrite(bytes.ToArray());
                                    MyLogger.Logger.WriteLog(String.Format("{0} {1}", "DALNOVO with mcp <---", bytesString), MyLogger.LogType.ExchangeLog, MyLogger.LogsLevel.Info);
                                    MyLogger.Logger.WriteLog(String.Format("{0} {1}", "DALNOVO without mcp <---", msgResult), MyLogger.LogType.ExchangeLog, MyLogger.LogsLevel.Info);
                                }
                                else
                                {
                                    msgResult = Encoding.ASCII.GetString(request);
                                    MyLogger.Logger.WriteLog(String.Format("{0} {1}", "DALNOVO <---", msgResult), MyLogger.LogType.ExchangeLog, MyLogger.LogsLevel.Info);
                                }

                                // Only the first non-null reply of an attempt is kept, because the
                                // poll loop breaks right after it.
                                response.Add(msgResult);
                                answerResult = true;
                                
                                break;
                            }
                        }
                        while (stopWatch.ElapsedMilliseconds <= 30000);

                        // No reply arrived within 30 seconds, so the next attempt resends the same
                        // request.
                        if (!answerResult)
                            continue;
                        else
                        {
                                // The handler receives the decoded reply as response[0]. response
                                // holds a single entry here because it is cleared after each
                                // handled message. A non-success result from the handler stops the
                                // whole send and is returned as it is.
                                messagingResult = this.OnOnceSendMessage?.Invoke(null, response[0], ModulePlatform);
                            
                            if (messagingResult != null && messagingResult.Result != Results.Success)
                                return messagingResult;

                            // Clearing keeps response[0] pointing at the next message's reply.
                            response.Clear();
                            break;
                        }
                    }
                    // All three attempts passed without a reply, so the remaining messages are not
                    // sent.
                    if (!answerResult)
                        return MessagingResult.Error(ResourcesLib.Properties.Resources.TIME_OUT_MODULE);
                }
            }
            catch (Exception ex)
            {
                return MessagingResult.Error(ex.Message);
            }
            // Returns the result of the last handler call, or the initial Success when the list
            // was empty.
            return messagingResult;
        }

        /// <summary>
        /// Opens a new connection itself, then sends each string as ASCII and collects one reply
        /// per message into the list returned on Success. Each message gets up to three attempts of
        /// 10 seconds, about 30 seconds in all before TIME_OUT_MODULE. Cancellation is checked only
        /// before each message, not while waiting. The connection stays open afterwards, and
        /// phoneNumber is not read.
        /// </summary>
        public MessagingResult Send(List<string> smsList, CancellationToken token, string phoneNumber) 
        {
            try
            {
                // Any failure from Open is returned before any message is sent.
                MessagingResult messagingResult = this.Open();
                if (messagingResult.Result != Results.Success)
                    return messagingResult;

                List<string> response = new List<string>();
                foreach (string sendStr in smsList)
                {
                    if (token.IsCancellationRequested)
                        return MessagingResult.UserStop();
                    bool answerResult = false;
                    Stopwatch stopWatch = new Stopwatch();
                    for (int i = 0; i < 3; i++)
                    {
                        MyLogger.Logger.WriteLog(String.Format("{0} {1}", "DALNOVO --->", sendStr), MyLogger.LogType.ExchangeLog, MyLogger.LogsLevel.Info);
                        // Encoding.ASCII replaces every character outside 0–127 with '?' before
                        // sending.
                        byte[] sendBytes = Encoding.ASCII.GetBytes(sendStr);
                        this.comm.SendString(sendBytes);

                        stopWatch.Restart();
                        do
                        {
                            sendBytes = this.comm.GetString(); ;
                            if (sendBytes != null)
                            {
                                // Replies accumulate in response in send order, one per message,
                                // and the whole list is returned at the end.
                                response.Add(Encoding.ASCII.GetString(sendBytes));
                                MyLogger.Logger.WriteLog(String.Format("{0} {1}", "DALNOVO <---", response[0]), MyLogger.LogType.ExchangeLog, MyLogger.LogsLevel.Info);
                                answerResult = true;
                                break;
                            }
                        }
                        while (stopWatch.ElapsedMilliseconds <= 10000);

                        if (answerResult)
                            break;
                    }
                    if (!answerResult)
                        return MessagingResult.Error(ResourcesLib.Properties.Resources.TIME_OUT_MODULE);
                }
                return MessagingResult.Success(response);
            }
            catch (Exception ex)
            {
                return MessagingResult.Error(ex.Message);
            }
        }

        #region IDisposable Support
        private bool disposedValue = false; // Для определения избыточных вызовов

        /// <summary>
        /// When disposing is true, the connection is deactivated and OnClosePort raised only if the
        /// library still reports the port open; the instance is then disposed either way. When
        /// disposing is false, nothing is released and only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (this.comm != null)
                    {
                        if (this.comm.IsPortOpen())
                        {
                            this.comm.DeActivate();
                            this.OnClosePort?.Invoke(this);
                        }
                        this.comm.Dispose();
                    }
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Не изменяйте этот код. Разместите код очистки выше, в методе Dispose(bool disposing).
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Follows the same flow as the string overload, but sends the arrays unchanged and returns
        /// the raw reply arrays without logging the exchange. Each message gets three attempts of
        /// 10 seconds each.
        /// </summary>
        public MessagingResult Send(List<byte[]> smsList, CancellationToken token, string phoneNumber)
        {
            try
            {
                MessagingResult messagingResult = this.Open();
                if (messagingResult.Result != Results.Success)
                    return messagingResult;

                List<byte[]> response = new List<byte[]>();
                foreach (byte[] sendStr in smsList)
                {
                    if (token.IsCancellationRequested)
                        return MessagingResult.UserStop();
                    bool answerResult = false;
                    Stopwatch stopWatch = new Stopwatch();
                    for (int i = 0; i < 3; i++)
                    {
                        byte[] sendBytes = sendStr;
                        this.comm.SendString(sendBytes);

                        stopWatch.Restart();
                        do
                        {
                            // The sendBytes variable is reused for the reply, and a non-null reply
                            // is stored exactly as received.
                            sendBytes = this.comm.GetString(); ;
                            if (sendBytes != null)
                            {
                                response.Add(sendBytes);
                                answerResult = true;
                                break;
                            }
                        }
                        while (stopWatch.ElapsedMilliseconds <= 10000);

                        if (answerResult)
                            break;
                    }
                    if (!answerResult)
                        return MessagingResult.Error(ResourcesLib.Properties.Resources.TIME_OUT_MODULE);
                }
                return MessagingResult.Success(response);
            }
            catch (Exception ex)
            {
                return MessagingResult.Error(ex.Message);
            }
        }

        /// <summary>
        /// Opens the connection, sends each packet unchanged, trims each reply and passes it
        /// through the caller's decode function; the decoded strings are returned on Success. Each
        /// message gets three attempts of up to 30 seconds. A null decode throws at the first
        /// reply, and the catch turns that into an error result.
        /// </summary>
        public MessagingResult Send(List<byte[]> smsList, CancellationToken token, string phoneNumber, Func<byte[], string> decode)
        {
            try
            {
                MessagingResult messagingResult = this.Open();
                if (messagingResult.Result != Results.Success)
                    return messagingResult;

                List<string> response = new List<string>();
                foreach (byte[] sendStr in smsList)
                {
                    if (token.IsCancellationRequested)
                        return MessagingResult.UserStop();
                    bool answerResult = false;
                    Stopwatch stopWatch = new Stopwatch();
                    for (int i = 0; i < 3; i++)
                    {

                        var bytes = new StringBuilder();
                        foreach (var b in sendStr)
                        {
                            bytes.Append(b.ToString("X2"));
                        }

                        MyLogger.Logger.WriteLog(String.Format("{0} {1}", "DALNOVO with mcp --->", bytes), MyLogger.LogType.ExchangeLog, MyLogger.LogsLevel.Info);
                        // The hex form is logged a second time with its first 46 and last 8
                        // characters removed. A packet shorter than 27 bytes makes Remove throw,
                        // and the catch turns that into an error result before anything is sent.
                        string copy = bytes.ToString().Remove(0, 46);
                        copy = copy.Remove(copy.Length - 8, 8);
                        MyLogger.Logger.WriteLog(String.Format("{0} {1}", "DALNOVO without mcp --->", copy), MyLogger.LogType.ExchangeLog, MyLogger.LogsLevel.Info);

                        byte[] sendBytes = sendStr;
                        this.comm.SendString(sendBytes);

                        stopWatch.Restart();
                        do
                        {
                            sendBytes = this.comm.GetString();
                            // stopIndex starts at 0, so a reply that contains no byte 192 is cut
                            // down to its first byte.
                            int stopIndex = 0;
                            if (sendBytes != null)
                            {
                                
                                // The scan records each position of byte 192 and stops at the
                                // first one followed by three zero bytes. For example, C0 01 C0 00
                                // 00 00 05 sets stopIndex to 0, then to 2, and breaks there, so
                                // bytes 0 to 2 are decoded. Without such a match, stopIndex is the
                                // last 192 seen.
                                for (int j = 0; j < sendBytes.Length; j++)
                                {
                                    if (sendBytes[j] == 192)
                                    {
                                        stopIndex = j;
                                        if (j + 3 < sendBytes.Length)
                                        {
                                            if (sendBytes[j+1] == 0 && sendBytes[j+2] == 0 && sendBytes[j+3] == 0)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                                List<byte> bytes1 = new List<byte>();
                                bytes.Clear();

                                // Bytes up to and including stopIndex are copied for decoding and
                                // logged as hex, reusing the cleared builder; the rest of the
                                // reply is dropped.
                                for (int j = 0; j < stopIndex+1; j++)
                                {
                                    bytes1.Add(sendBytes[j]);
                                    bytes.Append(sendBytes[j].ToString("X2"));
                                }

                                // decode receives only the trimmed packet, and its string is
                                // logged and stored as this message's reply.
                                string result = decode.Invoke(bytes1.ToArray());
                                MyLogger.Logger.WriteLog(String.Format("{0} {1}", "DALNOVO with mcp <---", bytes), MyLogger.LogType.ExchangeLog, MyLogger.LogsLevel.Info);
                                MyLogger.Logger.WriteLog(String.Format("{0} {1}", "DALNOVO without mcp <---", result), MyLogger.LogType.ExchangeLog, MyLogger.LogsLevel.Info);
                                response.Add(result);
                                answerResult = true;
                                break;
                            }
                        }
                        while (stopWatch.ElapsedMilliseconds <= 30000);

                        if (answerResult)
                            break;
                    }
                    if (!answerResult)
                        return MessagingResult.Error(ResourcesLib.Properties.Resources.TIME_OUT_MODULE);
                }
                return MessagingResult.Success(response);
            }
            catch (Exception ex)
            {
                return MessagingResult.Error(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Метод для получения списка емеющихся телефонных номеров
        /// </summary>
        /// <returns>Список емеющихся телефонных номеров</returns>
        public List<string> GetPhoneNumbers()
        {
            // This channel provides no phone numbers and returns null rather than an empty list.
            return null;
        }

        /// <summary>
        /// Сохранить на сим карте сообщение
        /// </summary>
        /// <param name="sendMessage">Сообщение для сохранения</param>
        /// <param name="phoneNumber">Номер телефона, с которым связано сообщение</param>
        /// <returns>Результат сохранения</returns>
        public MessagingResult SaveOnSim(object sendMessage, string phoneNumber)
        {
            // SIM and storage operations are not available over this channel and return the
            // not-supported error without doing anything.
            return MessagingResult.Error(ResourcesLib.Properties.Resources.Lang_NotSupportInChannel);
        }

        /// <summary>
        /// Загрузить сообщения с симкарты
        /// </summary>
        /// <returns>Загруженные смс сообщения</returns>
        public MessagingResult LoadFromSim()
        {
            return MessagingResult.Error(ResourcesLib.Properties.Resources.Lang_NotSupportInChannel);
        }

        public MessagingResult LoadFromStorage(byte storage, bool onlyData)
        {
            return MessagingResult.Error(ResourcesLib.Properties.Resources.Lang_NotSupportInChannel);
        }

        public MessagingResult ClearSmsStorage(byte storage)
        {
            return MessagingResult.Error(ResourcesLib.Properties.Resources.Lang_NotSupportInChannel);
        }

        /// <summary>
        /// Получить имя канала
        /// </summary>
        /// <returns></returns>
        public string GetChannelName()
        {
            // ChannelName is refreshed from the resource string on every call, and that same
            // string is returned.
            ChannelName = ResourcesLib.Properties.Resources.Lang_SendTypeTcpIp_DALNOVO;
            return ResourcesLib.Properties.Resources.Lang_SendTypeTcpIp_DALNOVO;
        }
    }
}
