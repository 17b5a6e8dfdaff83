using BootTool.Model.Exchange;
using ChannelBase;
using General.Protocols.SMP;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace DirectChannel
{
    /// <summary>
    /// Открытие прямого канала счётчика по протоколу SMP (двоичный, без бита чётности).
    /// Кадр: END (0xC0), затем с байт-стаффингом байт команды (SmpCommandTypes), запрос SmpCommand
    /// и CRC-16 SmpDecoder старшим байтом вперёд (CRC всего кадра с ним - 0), затем END.
    /// Ответ - такой же кадр: байт команды и код ошибки (0 - успех).
    /// Ошибки уходят в Chanel.RecognizeResult, который их выбрасывает, как в SimpleMek.
    /// </summary>
    public class SmpProtocol
    {
        private const byte END = 0xC0;
        /// <summary>Миллисекунды тишины после последнего принятого байта.</summary>
        private const int TIME_OUT = 3500;

        public ISerialInterface Chanel { get; set; }

        /// <summary> Открытие прямого канала</summary>
        /// <param name="ident">не используется: запроса идентификации в SMP нет</param>
        /// <param name="password">пароль; пустой - без авторизации</param>
        /// <param name="port">номер порта (0 - выбирает счётчик)</param>
        /// <param name="time">время работы канала</param>
        public void OpenDirect(string ident, string password, int port, int time)
        {
            if (!string.IsNullOrEmpty(password))
                Execute(SmpCommand.CreateActionBuffer((uint)BOOT_SMP_ACTION.AUTH, new List<byte>(Encoding.ASCII.GetBytes(password))));
            // Как CMDDI в МЭК: порт в старшем байте, время в младшем.
            Execute(SmpCommand.CreateActionUInt((uint)BOOT_SMP_ACTION.OPEN_DIRECT_PORT_CMD, (ulong)((port << 8) + time)));
        }

        private void Execute(SmpCommand command)
        {
            var frame = new List<byte> { (byte)command.Cmd };
            frame.AddRange(command.GetRequest());
            ushort crc = SmpDecoder.CalcCRC16_SMP(frame.ToArray(), frame.Count);
            frame.Add((byte)(crc >> 8));
            frame.Add((byte)crc);

            var output = new List<byte> { END };
            output.AddRange(SmpDecoder.AddByteStuffing(frame));
            output.Add(END);
            string error = "";
            if (!Chanel.Write(output.ToArray(), 0, output.Count, ref error))
            {
                Chanel.RecognizeResult(RESIVE_RESULTS.ERROR, error);
                return;
            }

            var answer = ReadFrame();
            if (answer == null)
                return;
            if (answer.Count < 4 || SmpDecoder.CalcCRC16_SMP(answer.ToArray(), answer.Count) != 0)
            {
                Chanel.RecognizeResult(RESIVE_RESULTS.INVALID_BCC, "");
                return;
            }
            answer = answer.GetRange(1, answer.Count - 3);
            var code = SmpValue.CreateValue(SmpGetValuesType.SMP_VT_UINT, ref answer);
            if (code.UInt != 0)
                Chanel.RecognizeResult(RESIVE_RESULTS.METER_ERROR, "ERR" + code.UInt.ToString("D2"));
        }

        /// <summary>
        /// Байты между двумя END без стаффинга; null - ошибка уже передана в RecognizeResult.
        /// </summary>
        private List<byte> ReadFrame()
        {
            var frame = new List<byte>();
            bool started = false;
            var st = Stopwatch.StartNew();
            while (true)
            {
                byte b = 0;
                string error = "";
                var result = Chanel.ReadByte(ref b, ref error);
                if (result == RESIVE_RESULTS.ERROR)
                {
                    Chanel.RecognizeResult(result, error);
                    return null;
                }
                if (result == RESIVE_RESULTS.TIME_OUT)
                {
                    if (st.ElapsedMilliseconds >= TIME_OUT)
                    {
                        Chanel.RecognizeResult(RESIVE_RESULTS.TIME_OUT, "");
                        return null;
                    }
                    Thread.Sleep(30);
                    continue;
                }
                st.Restart();
                if (b != END)
                {
                    if (started)
                        frame.Add(b);
                }
                else if (frame.Count > 0)
                    return SmpDecoder.RemoveByteStuffing(frame);
                else
                    started = true;
            }
        }
    }
}
