using System;
using System.Runtime.InteropServices;

namespace Oblatia.Tpo
{
    /// <summary>
    /// Тип библиотеки, который сообщает её GetDllType.
    /// </summary>
    public enum TpoDllType : byte
    {
        COMM_LIBRARY = 1, // библиотека канала связи
    }

    /// <summary>
    /// Сеанс, передаваемый по значению в ConnectToDevice. Массивы идут в драйвер буферами
    /// постоянной длины: заданные байты, остальное нули (длиннее буфера - обрезаются).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SESSION
    {
        public const int BufferSize = 32;

        public byte sAddress; // адрес источника (хоста)
        public byte sNetAddr;
        public uint dAddress; // адрес устройства
        public byte dNetAddress;
        public byte UserType; // ADMIN:01, USER:02
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = BufferSize)]
        private byte[] userName;
        public uint TimeOut; // мс
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = BufferSize)]
        private byte[] identifier;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = BufferSize)]
        private byte[] userPass;

        public byte[] pUserName { get => userName; set => userName = ToBuffer(value); }
        public byte[] pIdentifier { get => identifier; set => identifier = ToBuffer(value); }
        public byte[] pUserPass { get => userPass; set => userPass = ToBuffer(value); }

        private static byte[] ToBuffer(byte[] bytes)
        {
            var buffer = new byte[BufferSize];
            Array.Copy(bytes, buffer, Math.Min(bytes.Length, BufferSize));
            return buffer;
        }
    }

    /// <summary>
    /// Описание модуля устройства CE831 (только в сигнатуре GetModulesDescription).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CE831_MODULE_DESC
    {
    }

    /// <summary>
    /// Обратный вызов монитора обмена (только в сигнатуре SetExchangeMonitorCallBack).
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ExchangeMonitorCallBack();
}
