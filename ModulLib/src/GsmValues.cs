using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ModulLib
{
    /// <summary>
    /// Значение параметра. GetSmsText - как оно уходит в тексте: байты заглавными hex-цифрами.
    /// </summary>
    public interface IGsmValue
    {
        /// <summary>
        /// Метка, по которой редакторы и окна находят значение в параметре.
        /// </summary>
        int MarkForUserMode { get; set; }

        int ShowIndex { get; set; }

        int MinValue { get; set; }

        int MaxValue { get; set; }

        object Value { get; set; }

        Dictionary<string, string> ValueName { get; set; }

        string GetSmsText();

        /// <summary>
        /// Берёт своё значение из начала данных ответа и снимает прочитанные байты.
        /// </summary>
        void ReadValue(List<byte> data);
    }

    public abstract class GsmValueBase : IGsmValue
    {
        public const byte EndParameter = 0x17;
        public const byte EndString = 0x00;
        public const byte BoolTrue = 0x01;

        public int MarkForUserMode { get; set; }

        public int ShowIndex { get; set; }

        public int MinValue { get; set; } = int.MinValue;

        public int MaxValue { get; set; } = int.MaxValue;

        public object Value { get; set; }

        public Dictionary<string, string> ValueName { get; set; } = new Dictionary<string, string>();

        public abstract string GetSmsText();

        public abstract void ReadValue(List<byte> data);

        protected static string ToHex(IEnumerable<byte> bytes)
        {
            return string.Concat(bytes.Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// Число в Size байтах, старшим байтом вперёд (отрицательное - в дополнительном коде).
        /// </summary>
        protected static string NumberToHex(object value, int size)
        {
            long number = Convert.ToInt64(value);
            var bytes = new byte[size];
            for (int i = size - 1; i >= 0; i--, number >>= 8)
            {
                bytes[i] = (byte)number;
            }
            return ToHex(bytes);
        }

        protected static long TakeNumber(List<byte> data, int size, bool signed)
        {
            long number = 0;
            for (int i = 0; i < size; i++)
            {
                number = (number << 8) | data[i];
            }
            data.RemoveRange(0, size);
            if (signed && size < 8 && (number & (1L << (size * 8 - 1))) != 0)
            {
                number -= 1L << (size * 8);
            }
            return number;
        }

        protected static string TakeString(List<byte> data)
        {
            int end = data.IndexOf(EndString);
            if (end < 0)
            {
                end = data.Count;
            }
            string text = Encoding.ASCII.GetString(data.Take(end).ToArray());
            data.RemoveRange(0, Math.Min(end + 1, data.Count));
            return text;
        }
    }

    /// <summary>
    /// Целое в Size байтах (со знаком, если Signed).
    /// </summary>
    public class GsmValueInt : GsmValueBase
    {
        public int Size { get; set; } = 1;

        public bool Signed { get; set; }

        public override string GetSmsText() => NumberToHex(Value, Size);

        public override void ReadValue(List<byte> data) => Value = TakeNumber(data, Size, Signed);
    }

    /// <summary>
    /// Строка ASCII, в тексте завершается 00.
    /// </summary>
    public class GsmValueString : GsmValueBase
    {
        public override string GetSmsText() => ToHex(Encoding.ASCII.GetBytes(Value?.ToString() ?? "")) + "00";

        public override void ReadValue(List<byte> data) => Value = TakeString(data);
    }

    /// <summary>
    /// Флаг: 1 - включено (01), иначе выключено (FF); хранится числом 1 / 255.
    /// </summary>
    public class GsmValueBool : GsmValueBase
    {
        public override string GetSmsText() => Convert.ToByte(Value) == BoolTrue ? "01" : "FF";

        public override void ReadValue(List<byte> data) => Value = (long)TakeNumber(data, 1, false);
    }

    /// <summary>
    /// Пароль: 8 байт; короче 8 символов - с 00 и добивкой FF, 8 символов - как есть.
    /// </summary>
    public class GsmValuePassword : GsmValueBase
    {
        public const int Length = 8;

        public override string GetSmsText()
        {
            string password = Value?.ToString() ?? "";
            var text = new StringBuilder(ToHex(Encoding.ASCII.GetBytes(password)));
            if (password.Length < Length)
            {
                text.Append("00");
                while (text.Length < Length * 2)
                {
                    text.Append("FF");
                }
            }
            return text.ToString();
        }

        public override void ReadValue(List<byte> data)
        {
            var bytes = data.Take(Length).ToList();
            data.RemoveRange(0, bytes.Count);
            int end = bytes.IndexOf(EndString);
            Value = Encoding.ASCII.GetString(bytes.Take(end < 0 ? bytes.Count : end).ToArray());
        }
    }

    /// <summary>
    /// Один из фиксированных вариантов (FixedValues), уходит числом в Size байтах.
    /// </summary>
    public class GsmValueFixed : GsmValueInt
    {
        public List<FixedValue> FixedValues { get; set; } = new List<FixedValue>();
    }

    public class FixedValue
    {
        public Dictionary<string, string> Name { get; set; } = new Dictionary<string, string>();

        public long Value { get; set; }
    }

    /// <summary>
    /// Битовое поле: каждый BitValue - флажок бита ValuableIndex (с единицы).
    /// </summary>
    public class GsmValueBitField : GsmValueInt
    {
        public List<BitValue> BitValues { get; set; } = new List<BitValue>();
    }

    public class BitValue
    {
        public Dictionary<string, string> Name { get; set; } = new Dictionary<string, string>();

        public int ShowIndex { get; set; }

        public int ValuableIndex { get; set; }
    }

    /// <summary>
    /// Шаблоны запроса баланса: TemplateValues[0] - "плюс", [1] - "минус"; каждый уходит строкой с 00.
    /// </summary>
    public class GsmValueBalanceTemplate : GsmValueBase
    {
        public List<string> TemplateValues { get; set; } = new List<string>();

        public List<Dictionary<string, string>> TemplateNames { get; set; } = new List<Dictionary<string, string>>();

        public override string GetSmsText()
        {
            return string.Concat(TemplateValues.Select(t => ToHex(Encoding.ASCII.GetBytes(t ?? "")) + "00"));
        }

        public override void ReadValue(List<byte> data)
        {
            for (int i = 0; i < TemplateValues.Count; i++)
            {
                TemplateValues[i] = TakeString(data);
            }
        }
    }
}
