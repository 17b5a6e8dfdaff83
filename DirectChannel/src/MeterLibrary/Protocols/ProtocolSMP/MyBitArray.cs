using System;
using System.Text;

namespace MeterLibrary.Protocols.ProtocolSMP
{
    /// <summary>
    /// Holds one bit per array element, as 0 or 1. Element i is bit i%8 of byte i/8, so index 0 is
    /// the least significant bit. The numeric getters and the Or/And methods assume every element
    /// is 0 or 1.
    /// </summary>
    public class MyBitArray
    {
        //записанные биты        
        private byte[] arr;

        //длинна массива
        private int len;
        
        // .NET (Core) knows code page 1251 only through CodePagesEncodingProvider.
        public static readonly Encoding WIN1251_ENCODING = CodePagesEncodingProvider.Instance.GetEncoding(1251);

        /// <summary>
        /// получить первый байт из массива (первые 8 бит)
        /// </summary>
        /// <returns>первый байт из массива</returns>
        public byte GetByte()
        {
            byte res = 0;
            for (int i = 0; i < Math.Min(8, len); i++)
            {
                res |= (byte)(arr[i] << i);
            }
            return res;
        }

        /// <summary>
        /// перевод данных из битов в байты в кодировке по номеру 1251
        /// </summary>
        /// <returns>данные из массива битов в кодировке по номеру 1251</returns>
        public override string ToString()
        {
            // When the length is not a multiple of 8, the high bits of the last byte stay zero.
            var arrStr = new byte[(int)Math.Ceiling((double)len / 8)];
            for (var i = 0; i < len; i++)
            {
                arrStr[i / 8] |= (byte)(arr[i] << (i % 8));
            }
            return WIN1251_ENCODING.GetString(arrStr);
        }

        /// <summary>
        /// получить short число из массива персых 16ти бит
        /// </summary>
        /// <returns>short число</returns>
        public short GetInt16()
        {
            // Bit 15 lands in the sign bit, so a set bit 15 gives a negative result.
            short res = 0;
            for (int i = 0; i < Math.Min(16, len); i++)
            {
                res |= (short)(arr[i] << i);
            }
            return res;
        }

        /// <summary>
        /// получить ushort число из массива персых 16ти бит
        /// </summary>
        /// <returns>ushort число</returns>
        public ushort GetUInt16()
        {
            ushort res = 0;
            for (int i = 0; i < Math.Min(16, len); i++)
            {
                res |= (ushort)(arr[i] << i);
            }
            return res;
        }

        /// <summary>
        /// получить uint число из массива персых 32ти бит
        /// </summary>
        /// <returns>uint число</returns>
        public uint GetUInt32()
        {
            uint res = 0;
            for (int i = 0; i < Math.Min(32, len); i++)
            {
                res |= (uint)(arr[i] << i);
            }
            return res;


        }

        /// <summary>
        /// получить int число из массива персых 32ти бит
        /// </summary>
        /// <returns>int число</returns>
        public int GetInt32()
        {
            int res = 0;
            for (int i = 0; i < Math.Min(32, len); i++)
            {
                res |= (int)(arr[i] << i);
            }
            return res;
        }

        /// <summary>
        /// получить long число из массива персых 64х(всех) бит
        /// </summary>
        /// <returns>long число</returns>
        public Int64 GetInt64()
        {
            Int64 res = 0;
            for (int i = 0; i < Math.Min(64, len); i++)
            {
                // The cast must come before the shift. An int shift by 32 or more would wrap the
                // count and fold high bits onto low ones.
                res |= (Int64)arr[i] << i;
            }
            return res;
        }
        #region And

        /// <summary>
        /// перезаписать первые 16 бит значениями из value
        /// </summary>
        /// <param name="value"></param>
        public void And(ushort value)
        {
            for (int i = 0; i < Math.Min(16, len); i++)
            {
                // A set bit of value stores 1 whether or not the old bit was set, so afterwards
                // the first bits equal value.
                arr[i] = (byte)((value & (1 << i)) == 0 ? 0 : Math.Max(1, (int)arr[i]));
            }
        }

        /// <summary>
        /// перезаписать первые 32 бита значениями из value
        /// </summary>
        /// <param name="value"></param>
        public void And(uint value)
        {
            for (int i = 0; i < Math.Min(32, len); i++)
            {
                arr[i] = (byte)((value & (1 << i)) == 0 ? 0 : Math.Max(1, (int)arr[i]));
            }
        }

        /// <summary>
        /// перезаписать первые 8 бит значениями из value
        /// </summary>
        /// <param name="value"></param>
        public void And(byte value)
        {
            for (int i = 0; i < Math.Min(8, len); i++)
            {
                arr[i] = (byte)((value & (1 << i)) == 0 ? 0 : Math.Max(1, (int)arr[i]));
            }
        }
        #endregion
        #region Or

        /// <summary>
        /// перезаписать первые 16 бит значениями из value, заменив 0 на 1, если единица была записаны
        /// </summary>
        /// <param name="value"></param>
        public void Or(ushort value)
        {
            for (int i = 0; i < Math.Min(16, len); i++)
            {
                // Bits where value is 0 keep their old content, unlike And.
                arr[i] = (byte)((value & (1 << i)) != 0 ? 1 : Math.Max(0, (int)arr[i]));
            }
        }

        /// <summary>
        /// перезаписать первые 32 бита значениями из value, заменив 0 на 1, если единица была записаны
        /// </summary>
        /// <param name="value"></param>
        public void Or(uint value)
        {
            for (int i = 0; i < Math.Min(32, len); i++)
            {
                arr[i] = (byte)((value & (1 << i)) != 0 ? 1 : Math.Max(0, (int)arr[i]));
            }
        }

        /// <summary>
        /// перезаписать первые 32 бита значениями из value, заменив 0 на 1, если единица была записаны
        /// </summary>
        /// <param name="value"></param>
        public void Or(int value)
        {
            for (int i = 0; i < Math.Min(32, len); i++)
            {
                arr[i] = (byte)((value & (1 << i)) != 0 ? 1 : Math.Max(0, (int)arr[i]));
            }
        }

        /// <summary>
        /// перезаписать первые 64 бита значениями из value, заменив 0 на 1, если единица была записаны
        /// </summary>
        /// <param name="value"></param>
        public void Or(Int64 value)
        {
            for (int i = 0; i < Math.Min(64, len); i++)
            {
                // 1L keeps the mask 64 bits wide. With 1 << i the count would wrap past bit 31.
                arr[i] = (byte)((value & (1L << i)) != 0 ? 1 : (byte)Math.Max(0, (int)arr[i]));
            }
        }

        /// <summary>
        /// перезаписать первые 8 бит значениями из value, заменив 0 на 1, если единица была записаны
        /// </summary>
        /// <param name="value"></param>
        public void Or(byte value)
        {
            for (int i = 0; i < Math.Min(8, len); i++)
            {
                arr[i] = (byte)((value & (1 << i)) != 0 ? 1 : Math.Max(0, (int)arr[i]));
            }
        }
        #endregion

        /// <summary>
        /// сдвиг данных влево с остановкой на позиции, заменив данные на 0 до позиции бита
        /// </summary>
        /// <param name="bitIdx">позиция бита остановки сдвига</param>
        public void DeleteWithShLeft(int bitIdx)
        {
            // Removes the bit at bitIdx: lower bits move up by one, bit 0 becomes 0 and higher
            // bits stay. Example: a b c d e with bitIdx 2 gives 0 a b d e. From the second-to-last
            // index upward, the whole array shifts instead and the top bit is lost.
            if (bitIdx < arr.Length - 1)
            {
                for (int i = bitIdx; i > 0; i--)
                {
                    arr[i] = arr[i - 1];
                    arr[i - 1] = 0;
                }
            }
            else
            {
                ShLeft(1);
            }
        }

        /// <summary>
        /// сдвиг данных вправо с остановкой на позиции, заменив данные на 0 до позиции бита
        /// </summary>
        /// <param name="bitIdx">позиция бита остановки сдвига</param>
        public void DeleteWithShRight(int bitIdx)
        {
            // Removes the bit at bitIdx: higher bits move down by one and the top bit becomes 0.
            // Example: a b c d e with bitIdx 2 gives a b d e 0.
            if (bitIdx > 0)
            {
                for (int i = bitIdx; i < arr.Length - 1; i++)
                {
                    arr[i] = arr[i + 1];
                    arr[i + 1] = 0;
                }
            }
            else
            {
                ShRight(1);
            }
        }

        /// <summary>
        /// вставка бита со сдвигом, начиная с конца массива и заканчивая позицией вставки бита
        /// </summary>
        /// <param name="bitIdx">позиция вставки бита</param>
        public void InsertWithShLeft(int bitIdx)
        {
            // bitIdx must be below len. The top bit is lost. Example: a b c d e with bitIdx 2
            // gives a b 0 c d.
            for (int i = (len - 1); i > bitIdx; i--)
            {
                arr[i] = arr[i - 1];
            }
            arr[bitIdx] = 0;
        }

        /// <summary>
        /// вставка бита со сдвигом, начиная с начала массива и заканчивая позицией вставки бита
        /// </summary>
        /// <param name="bitIdx">позиция вставки бита</param>
        public void InsertWithShRight(int bitIdx)
        {
            // bitIdx must be below len. Bit 0 is lost. Example: a b c d e with bitIdx 2 gives b c
            // 0 d e.
            for (int i = 0; i < bitIdx; i++)
            {
                arr[i] = arr[i + 1];
            }
            arr[bitIdx] = 0;
        }

        /// <summary>
        /// сдвиг на определенный бит влево
        /// </summary>
        /// <param name="shift">на сколько сдвигать</param>
        public void ShLeft(int shift)
        {
            //массив отчищается
            for (int i = len - 1; i >= shift; i--)
            {
                // Moves bits toward higher indices, like multiplying by 2^shift, and the top shift
                // bits are lost. shift must be between 0 and len.
                arr[i] = arr[i - shift];
            }
            for (int i = 0; i < shift; i++)
            {
                arr[i] = 0;
            }
            return;
        }

        /// <summary>
        /// сдвиг на определенный бит вправо
        /// </summary>
        /// <param name="shift">на сколько сдвигать</param>
        public void ShRight(int shift)
        {
            //массив отчищается
            for (int i = 0; i < (len - shift); i++)
            {
                // Moves bits toward lower indices, like dividing by 2^shift. shift must be between
                // 0 and len.
                arr[i] = arr[i + shift];
            }
            for (int i = len - shift; i < len; i++)
            {
                arr[i] = 0;
            }
            return;
        }

        /// <summary>
        /// получить бит на необходимой поизиции
        /// </summary>
        /// <param name="bitOrdNum">необходимая позиция</param>
        /// <returns></returns>
        public byte GetBitValue(int bitOrdNum)
        {
            // Positions at or past len read as 0, and SetBitValue ignores them in the same way.
            return (bitOrdNum >= len) ? (byte)0 : arr[bitOrdNum];
        }

        /// <summary>
        /// инициализация массива с заранее определнной длинной
        /// </summary>
        /// <param name="lengthInBits">данные о длинне</param>
        public MyBitArray(int lengthInBits)
        {
            arr = new byte[lengthInBits];
            this.len = lengthInBits;
        }

        /// <summary>
        /// перевести строку в кодировке 1251 в биты
        /// </summary>
        /// <param name="str">строка для перевода</param>
        public MyBitArray(String str)
        {
            //запись битов с строки
            byte[] bytes = WIN1251_ENCODING.GetBytes(str);
            this.len = bytes.Length * 8;
            this.arr = new byte[this.len];
            for (int i = 0; i < this.len; i++)
            {
                // Example: byte 05 gives elements 1 0 1 0 0 0 0 0.
                this.arr[i] = (byte)((bytes[i / 8] >> (i % 8)) & 1);
            }
        }

        /// <summary>
        /// перевести данные с массива байтов в массив битов
        /// </summary>
        /// <param name="bytes">массив байтов, которые надо перевести в биты</param>
        public MyBitArray(byte[] bytes)
        {
            this.len = bytes.Length * 8;
            this.arr = new byte[this.len];
            for (int i = 0; i < this.len; i++)
            {
                this.arr[i] = (byte)((bytes[i / 8] >> (i % 8)) & 1);
            }
        }

        /// <summary>
        /// отчистить данные
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < this.len; i++)
            {
                this.SetBitValue(i, 0);
            }
        }

        /// <summary>
        /// получить байты данных с массива
        /// </summary>
        /// <returns>байты данных с массива</returns>
        public byte[] GetBytes()
        {
            // Each pass takes the lowest 8 bits of the copy W and then shifts them out, so bytes
            // come out lowest first.
            byte[] bytes = new byte[(int)Math.Ceiling((double)arr.Length / 8)];
            MyBitArray W = new MyBitArray(this.ToString());
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = W.GetByte();
                W.ShRight(8);
            }
            return bytes;
        }

        /// <summary>
        /// получить первые n бит из данных
        /// </summary>
        /// <param name="bitsQty">данные о необходимых n битах</param>
        /// <returns>первые n бит из данных</returns>
        public MyBitArray GetLoBits(int bitsQty)
        {
            MyBitArray res = new MyBitArray(bitsQty);
            // Bits beyond this array's length stay 0, so asking for more bits than are held
            // zero-extends the result.
            for (int i = 0; i < Math.Min(bitsQty, arr.Length); i++)
            {
                res.SetBitValue(i, arr[i]);
            }
            return res;
        }

        /// <summary>
        /// длинна данных
        /// </summary>
        public int Length
        {
            get { return arr.Length; }
        }

        /// <summary>
        /// задать значение бита
        /// </summary>
        /// <param name="bitOrdNum">необходимая позиция</param>
        /// <param name="bitValue">необходиый бит</param>
        public void SetBitValue(int bitOrdNum, byte bitValue)
        {
            if (bitOrdNum < arr.Length)
                arr[bitOrdNum] = bitValue;
        }
    }
}
