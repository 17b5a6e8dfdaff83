// Замена библиотеки GSM-модема ModemComm: связь с модемом AT-командами (3GPP TS 27.005, режим PDU)
// через System.IO.Ports.SerialPort - только то, что вызывают GsmMessaging (010) и MasterSimMessage (011).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Threading;
using ModemComm.PduConverter;

namespace ModemComm.GsmCommunication
{
    /// <summary>
    /// Статус сообщения в памяти, как его числом задают и выдают AT+CMGL / AT+CMGR в режиме PDU.
    /// </summary>
    public enum PhoneMessageStatus
    {
        ReceivedUnread = 0,
        ReceivedRead = 1,
        StoredUnsent = 2,
        StoredSent = 3,
        All = 4,
    }

    public interface IProtocol
    {
        /// <summary>
        /// Шлёт команду (без "\r" или Ctrl-Z в конце добавляет "\r") и возвращает всё принятое,
        /// как только в нём найден pattern (регулярное выражение) или ответ ERROR.
        /// </summary>
        string ExecAndReceiveAnything(string command, string pattern);
    }

    /// <summary>
    /// Сообщение, прочитанное из памяти модема: место, статус и разобранный PDU.
    /// </summary>
    public class DecodedShortMessage
    {
        public DecodedShortMessage(int index, string storage, PhoneMessageStatus status, SmsPdu data)
        {
            Index = index;
            Storage = storage;
            Status = status;
            Data = data;
        }

        public int Index { get; }

        public string Storage { get; }

        public PhoneMessageStatus Status { get; }

        public SmsPdu Data { get; }
    }

    public class MemoryStatus
    {
        public MemoryStatus(int used)
        {
            Used = used;
        }

        public int Used { get; }
    }

    /// <summary>
    /// Место нового сообщения (индикация +CMTI: память и индекс).
    /// </summary>
    public class MemoryLocation
    {
        public MemoryLocation(string storage, int index)
        {
            Storage = storage;
            Index = index;
        }

        public string Storage { get; }

        public int Index { get; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(object indicationObject)
        {
            IndicationObject = indicationObject;
        }

        public object IndicationObject { get; }
    }

    /// <summary>
    /// Модем на последовательном порту. Open только открывает порт; отвечает ли модем, говорит
    /// IsConnected. Перед первой командой после Open эхо выключается (ATE0) и включается режим PDU
    /// (AT+CMGF=0). Ответ, не дождавшийся шаблона за timeout мс, - TimeoutException.
    /// </summary>
    public class GsmCommMain : IProtocol
    {
        private const string OkPattern = "\r\nOK\r\n";
        private const string ErrorPattern = @"(^|\n)(\+CM[ES] )?ERROR";

        private readonly SerialPort port;
        private readonly int timeout;
        private bool prepared;

        public event LoglineAddedEventHandler LoglineAdded;

        public GsmCommMain(string portName, int baudRate, int timeout)
        {
            port = new SerialPort(portName, baudRate);
            this.timeout = timeout;
        }

        public void Open()
        {
            port.Open();
            prepared = false;
        }

        public void Close()
        {
            port.Close();
        }

        public bool IsOpen()
        {
            return port.IsOpen;
        }

        public bool IsConnected()
        {
            try
            {
                return Regex.IsMatch(Send("AT", OkPattern), OkPattern);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public IProtocol GetProtocol()
        {
            return this;
        }

        string IProtocol.ExecAndReceiveAnything(string command, string pattern)
        {
            return Exec(command, pattern);
        }

        public DecodedShortMessage[] ReadMessages(PhoneMessageStatus status, string storage)
        {
            SelectStorage(storage);
            string answer = Check(Exec("AT+CMGL=" + (int)status, OkPattern));
            var messages = new List<DecodedShortMessage>();
            foreach (Match m in Regex.Matches(answer, "\\+CMGL: (\\d+),(\\d+),(?:\"[^\"]*\")?,\\d+\r\n([0-9A-Fa-f]+)"))
            {
                messages.Add(new DecodedShortMessage(int.Parse(m.Groups[1].Value), storage,
                    (PhoneMessageStatus)int.Parse(m.Groups[2].Value), SmsPdu.Decode(m.Groups[3].Value)));
            }
            return messages.ToArray();
        }

        public DecodedShortMessage ReadMessage(int index, string storage)
        {
            SelectStorage(storage);
            string answer = Check(Exec("AT+CMGR=" + index, OkPattern));
            var m = Regex.Match(answer, "\\+CMGR: (\\d+),(?:\"[^\"]*\")?,\\d+\r\n([0-9A-Fa-f]+)");
            if (!m.Success)
            {
                throw new IOException($"No message at {storage} {index}.");
            }
            return new DecodedShortMessage(index, storage, (PhoneMessageStatus)int.Parse(m.Groups[1].Value), SmsPdu.Decode(m.Groups[2].Value));
        }

        public void DeleteMessage(int index, string storage)
        {
            SelectStorage(storage);
            Check(Exec("AT+CMGD=" + index, OkPattern));
        }

        /// <summary>
        /// AT+CMGS с длиной TPDU, после приглашения "&gt;" - PDU и Ctrl-Z.
        /// </summary>
        public void SendMessage(SmsSubmitPdu pdu)
        {
            Check(Exec("AT+CMGS=" + pdu.ActualLength, ">"));
            Check(Exec(pdu.ToString() + (char)26, OkPattern));
        }

        /// <summary>
        /// Выбирает память для чтения; Used - первое число ответа +CPMS.
        /// </summary>
        public MemoryStatus GetMessageMemoryStatus(string storage)
        {
            string answer = SelectStorage(storage);
            return new MemoryStatus(int.Parse(Regex.Match(answer, @"\+CPMS: (\d+)").Groups[1].Value));
        }

        private string SelectStorage(string storage)
        {
            return Check(Exec($"AT+CPMS=\"{storage}\"", OkPattern));
        }

        private string Exec(string command, string pattern)
        {
            if (!prepared)
            {
                prepared = true;
                Send("ATE0", OkPattern);
                Check(Send("AT+CMGF=0", OkPattern));
            }
            return Send(command, pattern);
        }

        private string Send(string command, string pattern)
        {
            if (!command.EndsWith('\r') && !command.EndsWith('\u001A'))
            {
                command += "\r";
            }
            port.DiscardInBuffer();
            port.Write(command);
            Log("> " + command.TrimEnd('\r', '\u001A'));
            string answer = string.Empty;
            var watch = Stopwatch.StartNew();
            while (!Regex.IsMatch(answer, pattern) && !Regex.IsMatch(answer, ErrorPattern))
            {
                if (watch.ElapsedMilliseconds > timeout)
                {
                    throw new TimeoutException($"No data received from phone after waiting for {timeout} ms.");
                }
                if (port.BytesToRead > 0)
                {
                    answer += port.ReadExisting();
                }
                else
                {
                    Thread.Sleep(10);
                }
            }
            Log("< " + answer.Trim());
            return answer;
        }

        private static string Check(string answer)
        {
            if (Regex.IsMatch(answer, ErrorPattern))
            {
                throw new IOException("Phone reports error: " + answer.Trim());
            }
            return answer;
        }

        private void Log(string text)
        {
            LoglineAdded?.Invoke(this, new LoglineAddedEventArgs(text));
        }
    }
}
