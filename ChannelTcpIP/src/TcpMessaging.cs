/*
 * Implements a TCP/IP sending channel that keeps its connection settings in a JSON file, connects
 * a TcpClient from them, and sends a batch of byte commands one at a time, waiting for one reply
 * to each. The constructor loads the settings or falls back to defaults, and the left settings
 * panel is bound to that same settings object, so SaveSetting writes whatever was edited there.
 * Open must run before Send. Send raises OnOnceSendMessage for each reply, while a watchdog task
 * and the cancellation token can both close the stream to end a blocked read.
 */
using ChannelBase;
using ChannelTcpIP.SettingPanel.View;
using ChannelTcpIP.SettingPanel.ViewModel;
using MyLogger;
using Newtonsoft.Json;
using ResourcesLib.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace ChannelTcpIP
{
    public class TcpMessaging : IChannel
    {
        /// <summary>
        /// Holds the view model of the most recently built left panel; it stays null until
        /// GetLeftSettingControl is first called.
        /// </summary>
        private LeftPanelViewModel _LiftVM;

        /// <summary>
        /// Each call builds a new panel and a new view model over the same SettingsCurrent
        /// instance, replacing _LiftVM, so CheckSettingValid checks only the latest panel.
        /// </summary>
        public Control GetLeftSettingControl()
        {
            LeftSettingPanel result = new LeftSettingPanel();
            _LiftVM = new LeftPanelViewModel(SettingsCurrent);
            result.DataContext = _LiftVM;
            return result;
        }

        public bool CheckSettingValid()
        {
            // With no panel created yet there is nothing to validate, so the settings count as
            // valid.
            return _LiftVM == null || _LiftVM.CheckValid();
        }

        /// <summary>
        /// Returns false when the file is missing or cannot be read or parsed; the error is logged,
        /// and the constructor then uses default settings.
        /// </summary>
        private bool LoadSetting()
        {
            try
            {
                Logger.WriteLog("Setting path " + SettingsPath, LogType.ConfiguratorLog, LogsLevel.Debug);
                if (File.Exists(SettingsPath))
                {
                    Logger.WriteLog("Setting path exist", LogType.ConfiguratorLog, LogsLevel.Debug);
                    TcpIpConnectionSetting tcpIpConnectionSetting = JsonConvert.DeserializeObject<TcpIpConnectionSetting>(File.ReadAllText(SettingsPath));
                    SettingsCurrent = tcpIpConnectionSetting;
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
        /// Both branches write the same indented JSON to SettingsPath; the directory is created
        /// first only when it is missing. Write errors are not caught here and reach the caller.
        /// </summary>
        public void SaveSetting()
        {
            string contents;
            if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\EvviNor\\ChannelSetting"))
            {
                contents = JsonConvert.SerializeObject(SettingsCurrent, Formatting.Indented);
                File.WriteAllText(SettingsPath, contents);
                return;
            }
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\EvviNor\\ChannelSetting");
            string contents2 = JsonConvert.SerializeObject(SettingsCurrent, Formatting.Indented);
            File.WriteAllText(SettingsPath, contents2);
        }

        /// <summary>
        /// This channel has no right-hand settings panel, so callers get null.
        /// </summary>
        public Control GetRightSettingControl()
        {
            return null;
        }

        /// <summary>
        /// This channel keeps no phone numbers, so callers get null.
        /// </summary>
        public List<string> GetPhoneNumbers()
        {
            return null;
        }

        public event OnOpenPortHandler OnOpenPort;

        public event OnClosePortHandler OnClosePort;

        /// <summary>
        /// Raised by Send once per received reply with the reply text and the module platform; the
        /// value it returns decides whether Send goes on to the next command.
        /// </summary>
        public event OnOnceSendMessage OnOnceSendMessage;

        public TcpIpConnectionSetting SettingsCurrent { get; set; }

        /// <summary>
        /// Untyped access to SettingsCurrent; the setter silently ignores values that are not
        /// TcpIpConnectionSetting, including null.
        /// </summary>
        public object Settings
        {
            get
            {
                return SettingsCurrent;
            }
            set
            {
                if (value is TcpIpConnectionSetting)
                {
                    SettingsCurrent = (value as TcpIpConnectionSetting);
                }
            }
        }

        public SendingChannel ChannelType { get; } = SendingChannel.TcpIp;

        public string GetLeftSettingName()
        {
            return string.Empty;
        }

        public string GetRightSettingName()
        {
            return string.Empty;
        }

        public string ChannelName { get; private set; } = Resources.Lang_SendTypeTcpIp;

        public TcpMessaging()
        {
            // A missing or unreadable settings file leaves SettingsCurrent unset, so a default
            // settings object is created instead.
            if (!LoadSetting())
            {
                SettingsCurrent = new TcpIpConnectionSetting();
            }
        }

        /// <summary>
        /// TcpClient.Connected reflects the state as of the socket's last operation, so a peer that
        /// has gone away can still read as open until the next send or receive.
        /// </summary>
        public bool IsOpen()
        {
            Logger.WriteLog("Начало проверки на открытое соединение", LogType.ConfiguratorLog, LogsLevel.Debug);
            if (Client == null)
            {
                Logger.WriteLog("Результат false", LogType.ConfiguratorLog, LogsLevel.Debug);
                return false;
            }
            try
            {
                Logger.WriteLog(string.Format("Результат {0}", Client.Connected), LogType.ConfiguratorLog, LogsLevel.Debug);
                return Client.Connected;
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, LogType.ConfiguratorLog, LogsLevel.Error);
                return false;
            }
        }

        public MessagingResult Close()
        {
            Client.Close();
            return MessagingResult.Success(null);
        }

        public MessagingResult Open()
        {
            // An existing live connection is reused, and no new client is created.
            if (IsOpen())
            {
                return MessagingResult.Success(null);
            }
            // Cleared here because each new connection starts without a watchdog timeout; only
            // Send's watchdog sets it.
            IStopThis = false;
            Client = new TcpClient();
            Client.SendTimeout = SettingsCurrent.WaitResponceTime;
            Client.ReceiveTimeout = SettingsCurrent.WaitResponceTime;
            MessagingResult result;
            try
            {
                // Connection failures are logged and returned as an Error result carrying the
                // exception message, not thrown.
                Client.Connect(SettingsCurrent.Ip, SettingsCurrent.Port);
                Console.WriteLine("Подключение установлено");
                result = MessagingResult.Success(null);
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, LogType.ConfiguratorLog, LogsLevel.Error);
                result = MessagingResult.Error(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// sendMessage must be a List&lt;byte[]&gt;; anything else makes list2 null, and the
        /// foreach throws into the catch, which returns an Error. An empty list sends nothing and
        /// returns Success.
        /// </summary>
        public MessagingResult Send(object sendMessage, int ModulePlatform, CancellationToken token, string phoneNumber, object CallBackObj, bool IsMcp)
        {
            Stopwatch stopwatch;
            NetworkStream stream;
            MessagingResult messagingResult = MessagingResult.Success(null);
            MessagingResult result;
            try
            {
                stopwatch = new Stopwatch();
                List<byte[]> list = new List<byte[]>();
                List<byte[]> list2 = sendMessage as List<byte[]>;
                // Holds the current command's reply text and is cleared after every command, so
                // that reply is always at index 0.
                List<string> list3 = new List<string>();
                stream = Client.GetStream();
                foreach (byte[] array in list2)
                {
                    if (token.IsCancellationRequested)
                    {
                        result = MessagingResult.UserStop();
                        return result;
                    }
                    bool flag = false;
                    // One read of at most 2048 bytes is taken as the whole reply to a command.
                    byte[] array2 = new byte[2048];
                    // Logs the command as ASCII before any MCP encoding is applied.
                    Logger.WriteLog("---> " + Encoding.ASCII.GetString(array), LogType.ExchangeLog, LogsLevel.Info);
                    byte[] array3 = array;
                    if (IsMcp)
                    {
                        // When IsMcp is set, the bytes actually written are the output of
                        // Mcp.MCP_for_NB, not the raw command.
                        array3 = Mcp.MCP_for_NB(array3);
                    }
                    byte[] array4 = array3;
                    Task task = stream.WriteAsync(array4, 0, array4.Length, token);
                    // Spins without sleeping until the write finishes, returning UserStop as soon
                    // as cancellation is seen.
                    while (!task.IsCompleted)
                    {
                        if (token.IsCancellationRequested)
                        {
                            result = MessagingResult.UserStop();
                            return result;
                        }
                    }
                    // Watchdog: unless this command's reply has come (flag) within WaitResponceTime
                    // seconds (5 gives 5000 ms), it closes the stream and sets IStopThis. The read then
                    // fails with ObjectDisposedException, and the catch block reports it as a timeout,
                    // not a user stop.
                    stopwatch.Restart();
                    Task.Run(delegate
                    {
                        while (!flag)
                        {
                            if (stopwatch.ElapsedMilliseconds > SettingsCurrent.WaitResponceTime * 1000)
                            {
                                IStopThis = true;
                                stream.Close();
                                break;
                            }
                            Thread.Sleep(100);
                        }
                    });
                    // The registration closes the stream on cancellation, which ends a blocked
                    // read; disposing it after the read loop limits it to this command.
                    using (token.Register(delegate
                    {
                        stream.Close();
                    }))
                    {
                        Task<int> task2 = stream.ReadAsync(array2, 0, array2.Length, token);
                        while (true)
                        {
                            if (token.IsCancellationRequested)
                            {
                                result = MessagingResult.UserStop();
                                return result;
                            }
                            // Result blocks until the read finishes, so the else branch runs only
                            // when the read returned 0, meaning the peer closed its side.
                            if (task2.Result != 0)
                            {
                                if (IsMcp)
                                {
                                    // Finds the first byte of value 192 followed by three zero
                                    // bytes and keeps its index. If no such run exists, num is the
                                    // last 192 seen, or 0 if none. For example, with 192 at index
                                    // 7 followed by 0, 0, 0, num is 7 and bytes 0 through 7 (8
                                    // bytes) are kept.
                                    int num = 0;
                                    for (int i = 0; i < array2.Length; i++)
                                    {
                                        if (array2[i] == 192)
                                        {
                                            num = i;
                                            if (i + 3 <= array2.Length && array2[i + 1] == 0 && array2[i + 2] == 0 && array2[i + 3] == 0)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    List<byte> list4 = new List<byte>();
                                    for (int j = 0; j < num + 1; j++)
                                    {
                                        list4.Add(array2[j]);
                                    }
                                    // The trimmed packet is turned into reply text by
                                    // Mcp.MCP_ParsePacket_CmdWrite, and only that text is passed
                                    // on.
                                    string text = Mcp.MCP_ParsePacket_CmdWrite(list4.ToArray());
                                    list3.Add(text);
                                    Logger.WriteLog("<--- " + text, LogType.ExchangeLog, LogsLevel.Info);
                                    // Setting flag tells the watchdog task that the reply has
                                    // arrived, so it exits without closing the stream.
                                    flag = true;
                                    break;
                                }
                                list3.Add(Encoding.ASCII.GetString(array2, 0, task2.Result));
                                Logger.WriteLog("<--- " + list3[0], LogType.ExchangeLog, LogsLevel.Info);
                                flag = true;
                                break;
                            }
                            else
                            {
                                // After a 0-byte read this keeps polling every 100 ms until the
                                // timeout in seconds has passed, and then reports a timeout.
                                if (stopwatch.ElapsedMilliseconds > SettingsCurrent.WaitResponceTime * 1000L && task2.Result == 0)
                                {
                                    flag = false;
                                    break;
                                }
                                Thread.Sleep(100);
                            }
                        }
                    }
                    if (!flag)
                    {
                        result = MessagingResult.Error(Resources.TIME_OUT_MODULE);
                        return result;
                    }
                    Stopwatch stopwatch2 = new Stopwatch();
                    stopwatch2.Restart();
                    // With no subscriber the result becomes null; this does not stop the loop, and
                    // after the last command Send returns that null.
                    messagingResult = OnOnceSendMessage?.Invoke(null, list3[0], ModulePlatform);
                    stopwatch2.Stop();
                    Console.WriteLine(stopwatch2.ElapsedMilliseconds);
                    // The first non-success result from a handler ends the batch, and the
                    // remaining commands are not sent.
                    if (messagingResult != null && messagingResult.Result != Results.Success)
                    {
                        result = messagingResult;
                        return result;
                    }
                    list3.Clear();
                }
            }
            catch (Exception ex)
            {
                // A disposed stream (on .NET Core a read aborted by closing it, or cancelled by the
                // token) means either the watchdog or the token closed it; IStopThis tells which.
                if (ex.InnerException?.GetBaseException() is ObjectDisposedException or OperationCanceledException or SocketException { SocketErrorCode: SocketError.OperationAborted })
                {
                    if (IStopThis)
                    {
                        Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, LogType.ConfiguratorLog, LogsLevel.Error);
                        result = MessagingResult.Error(Resources.TIME_OUT_MODULE);
                        return result;
                    }
                    Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, LogType.ConfiguratorLog, LogsLevel.Error);
                    result = MessagingResult.UserStop();
                    return result;
                }
                else
                {
                    // Any other failure, such as a socket error during write or a wrong
                    // sendMessage type, becomes an Error with the exception message.
                    Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, LogType.ConfiguratorLog, LogsLevel.Error);
                    result = MessagingResult.Error(ex.Message);
                }
                return result;
            }
            result = messagingResult;
            return result;
        }

        /// <summary>
        /// disposedValue makes repeated calls no-ops; the client is closed only when disposing and
        /// a client exists.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing && Client != null)
                {
                    Client.Close();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The SIM and SMS storage operations are not available over TCP/IP and always return a
        /// not-supported Error.
        /// </summary>
        public MessagingResult SaveOnSim(object sendMessage, string phoneNumber)
        {
            return MessagingResult.Error(Resources.Lang_NotSupportInChannel);
        }

        public MessagingResult LoadFromSim()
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
        /// Re-reads the resource string on each call, so the returned name follows the resource's
        /// current value, not the one captured when the object was built.
        /// </summary>
        public string GetChannelName()
        {
            ChannelName = Resources.Lang_SendTypeTcpIp;
            return ChannelName;
        }

        /// <summary>
        /// Set by Send's watchdog when a reply times out and cleared by Open; Send's catch block
        /// reads it to tell a timeout from a user stop.
        /// </summary>
        private bool IStopThis;

        private bool disposedValue;

        /// <summary>
        /// Null until Open first runs; each Open that finds no live connection replaces it with a
        /// new client.
        /// </summary>
        private TcpClient Client;

        /// <summary>
        /// Points into the same local application data folder that SaveSetting creates when it is
        /// missing.
        /// </summary>
        private string SettingsPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\EvviNor\\ChannelSetting\\TcpSetting.json";
    }
}
