using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading;
using ChannelBase;
using ResourcesLib.Properties;

namespace DirectChannel
{
    /// <summary>
    /// COM интерфейс связи
    /// </summary>
    public class SerialInterface : ISerialInterface, IDisposable
    {
        #region Consts

        /// <summary>
        ///Константа определяющая время паузы (мсек.) после создания COM порта 
        /// так как создание записей реестра может занять до 2 мин. 
        /// а стандартный таймаут 300 мсек.
        /// </summary>
        static private int SERIAL_PORT_MIN_TIME_OUT = 500;

        /// <summary>
        /// Chunk size per read and the initial list capacity. Longer replies still accumulate
        /// across several reads.
        /// </summary>
        private const int READ_BUFFER_LENGTH = 2048;


        #endregion //Consts

        #region Fields

        /// <summary>
        /// Последовательный порт для устройства
        /// </summary>
        private readonly SerialPort _serialPort = new SerialPort();

        #endregion //Fields

        #region Properties

        /// <summary>
        /// имя последовательного порта
        /// </summary>
        public string ComPort { get; set; }

        /// <summary>
        /// скорость передачи в бодах
        /// </summary>
        public int BaudRate { get; set; }

        /// <summary>
        /// количество стоп-бит
        /// </summary>
        public StopBits StopBits { get; set; }

        /// <summary>
        /// количество бит данных
        /// </summary>
        public int DataBits { get; set; }

        /// <summary>
        /// разрешение использования сигнала DTR
        /// </summary>
        public bool DtrEnable { get; set; }

        /// <summary>
        /// контроль четности
        /// </summary>
        public Parity Parity { get; set; }

        #endregion Properties

        /// <summary>
        /// конструктор
        /// </summary>
        public SerialInterface()
        {
            // "COM4" - не обязательно, но без него при открытии канала с уже подключенным
            // прибором, почему-то не передаётся задание скорости для канала и скорость остаётся прежней
            ComPort = "COM4";
            // DataBits and StopBits keep their defaults here (0 and StopBits.None), which
            // SerialPort rejects. Callers must set both before OpenChanel.
            BaudRate = 9600;
        }

        #region Methods

        /// <summary>
        /// Отправка сообщений
        /// </summary>
        /// <param name="data">Данные для отправики</param>
        /// <param name="is7e1">Признак использования бита чётности</param>
        public void SendString(string data, bool is7e1 = true)
        {
            // Write also raises and lowers RTS around its own transfer.
            _serialPort.RtsEnable = true;

            string error = "";
            // ASCII encoding turns characters above 127 into '?'.
            byte[] bytes = ASCIIEncoding.ASCII.GetBytes(data);
            if (is7e1)
            {
                // With is7e1 the parity bit is added to the bytes in software, independent of the
                // port's Parity setting.
                bytes = SimpleMek.AddParity(bytes);
                if (!Write(bytes, 0, bytes.Length, ref error))
                {
                    // Write catches port exceptions and returns their message, which is raised
                    // here.
                    throw new Exception(error);
                }
            }
            else
            {
                if (!Write(bytes, 0, bytes.Length, ref error))
                {
                    throw new Exception(error);
                }
            }

            //Задержка - 1 мс на каждый передаваемый символ
            Thread.Sleep(data.Length);
            _serialPort.RtsEnable = false;
        }

        /// <summary>
        /// Отправка последовательности символов "!!!!", требуется для сброса состояний режима
        /// </summary>
        /// <param name="error">Текст ошибки</param>
        /// <returns>Результат выполнения</returns>
        public bool SendDirectCloseComm(ref string error)
        {
            bool result = true;

            if (_serialPort.IsOpen)
            {
                try
                {
                    // Four '!' characters. The one-second pause follows only a successful write.
                    // If the port is closed nothing is sent and the result stays true.
                    byte[] data = new byte[] { 0x21, 0x21, 0x21, 0x21 };

                    result = Write(data, 0, data.Length, ref error);
                    if (result)
                    {
                        Thread.Sleep(1000);
                    }
                }
                catch (Exception)
                {
                }
            }

            return result;
        }

        /// <summary>
        /// Чтение очередного байта
        /// </summary>
        /// <param name="bt">Считанный символ</param>
        /// <param name="error">Текст ошибки</param>
        /// <returns>Результат выполнения</returns>
        public RESIVE_RESULTS ReadByte(ref byte bt, ref string error)
        {
            try
            {
                // SerialPort.ReadByte throws TimeoutException after ReadTimeout with no data.
                bt = (byte)(_serialPort.ReadByte());
                return RESIVE_RESULTS.OK;
            }
            catch (TimeoutException)
            {
                // A timeout leaves error unchanged.
                return RESIVE_RESULTS.TIME_OUT;
            }
            catch (Exception e)
            {
                error = e.Message;
                return RESIVE_RESULTS.ERROR;
            }
        }

        /// <summary>
        /// Разбор результата
        /// </summary>
        /// <param name="res">результат выполнения</param>
        /// <param name="error">Описание ошибки</param>
        public void RecognizeResult(RESIVE_RESULTS res, string error)
        {
            // Every listed failure throws with its resource text. OK and any unlisted value return
            // normally.
            switch (res)
            {
                case RESIVE_RESULTS.ERROR:
                    throw new Exception(error);

                case RESIVE_RESULTS.INVALID_PASSWORD:
                    throw new Exception(Resources.INVALID_PASSWORD);

                case RESIVE_RESULTS.INVALID_BCC:
                    throw new Exception(Resources.INVALID_BCC);

                case RESIVE_RESULTS.TIME_OUT:
                    throw new Exception(Resources.TIME_OUT);

                case RESIVE_RESULTS.ERR_RECOVER:
                    throw new Exception(Resources.ERR_RECOVER);

                case RESIVE_RESULTS.METER_ERROR:
                    // The meter's own error text is appended to the generic message.
                    throw new Exception(Resources.METER_ERROR + " " + error);

                case RESIVE_RESULTS.NAK:
                    throw new Exception(Resources.NAK);

                case RESIVE_RESULTS.STOP:
                    throw new Exception(Resources.STOP);

                case RESIVE_RESULTS.WAITE:
                    throw new Exception(Resources.WAITE);

                // The GSM case shares the direct-mode message.
                case RESIVE_RESULTS.METER_WITHOUT_GSM:
                case RESIVE_RESULTS.METER_WITHOUT_DIRECT_MODE:
                    throw new Exception(Resources.METER_WITHOUT_DIRECT_MODE);

                default:
                    break;
            }
        }

        /// <summary>
        /// Чтение строки из последовательного порта
        /// </summary>
        /// <param name="getstr">Считанная строка</param>
        public void GetString(ref string getstr)
        {
            // Reading stops once more than 10 bytes are collected or a read times out. For
            // example, 8 bytes then silence give those 8 characters after the timeout. Bytes
            // arriving after the stop stay in the port buffer for the next call.
            getstr = "";
            List<byte> receivedList = new List<byte>(READ_BUFFER_LENGTH);
            byte[] buffer = new byte[READ_BUFFER_LENGTH];
            while (true)
            {
                try
                {
                    int nbyte = _serialPort.Read(buffer, 0, READ_BUFFER_LENGTH);
                    if (nbyte > 0)
                    {
                        for (int i = 0; i < nbyte; i++)
                        {
                            // The 0x7f mask drops the parity bit of 7E1 replies; 0xB0 becomes 0x30
                            // ('0').
                            receivedList.Add((byte)(buffer[i] & 0x7f));
                        }

                        if (receivedList.Count > 10)
                        {
                            getstr = ASCIIEncoding.ASCII.GetString(receivedList.ToArray());
                            break;
                        }
                    }
                }
                catch (TimeoutException)
                {
                    // A timeout with nothing received leaves an empty string. Only
                    // TimeoutException is caught; other port exceptions reach the caller.
                    if (receivedList.Count > 0)
                    {
                        getstr = ASCIIEncoding.ASCII.GetString(receivedList.ToArray());
                    }

                    break;
                }
            }
        }


        /// <summary>
        /// Holds RTS high for the transfer plus a pause of 1 ms per byte, never less than 100 ms.
        /// 20 bytes wait 100 ms; 250 bytes wait 250 ms.
        /// </summary>
        public bool Write(byte[] buffer, int offset, int count, ref string error)
        {
            try
            {
                _serialPort.RtsEnable = true;
                if (_serialPort.IsOpen)
                {
                    _serialPort.Write(buffer, offset, count);
                }

                //Задержка - 1 мс на каждый передаваемый символ
                int span = count;
                if (span < 100)
                {
                    // Минимальная задержка должна составлять 70...100 мс, поэтому устанавливаем 100, 
                    // иначе не работает модем,
                    // а так как это процедура используется для работы с модемом, то важно чтобы работала при 100 мс.
                    span = 100;
                }

                Thread.Sleep(span);
                _serialPort.RtsEnable = false;
                return true;
            }
            catch (Exception e)
            {
                // On failure the message is returned through error instead of throwing.
                error = e.Message;
                return false;
            }
        }

        public bool IsOpen()
        {
            return _serialPort.IsOpen;
        }

        /// <summary>
        /// Открытие канала интерфейса
        /// </summary>
        public void OpenChanel()
        {
            // SerialPort refuses a PortName change while open, so the port is closed first and
            // reopened with the current settings.
            if (_serialPort.IsOpen)
            {
                _serialPort.Close();
            }

            _serialPort.PortName = ComPort;
            _serialPort.BaudRate = BaudRate;
            _serialPort.DataBits = DataBits;
            _serialPort.StopBits = StopBits;
            _serialPort.DtrEnable = DtrEnable;
            _serialPort.Parity = Parity;
            // ReadTimeout is in milliseconds. GetString treats 500 ms of silence as the end of a
            // reply.
            _serialPort.ReadTimeout = SERIAL_PORT_MIN_TIME_OUT;

            // Open failures, such as a port already in use, reach the caller.
            _serialPort.Open();
        }

        /// <summary>
        /// Закрытие канала интерфейса
        /// </summary>
        public void CloseChanel()
        {
            if (_serialPort != null && _serialPort.IsOpen)
            {
                _serialPort.Close();
            }
        }

        #endregion //Methods

        #region IDisposable

        private bool disposedValue;

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing after the first.
            if (!disposedValue)
            {
                if (disposing)
                {
                    CloseChanel();
                    // The port is closed before being disposed.
                    _serialPort?.Dispose();
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Не изменяйте этот код. Разместите её в методе Dispose(bool disposing), как указано выше.
            Dispose(true);
        }
        #endregion //IDisposable
    }
}
