using System;
using System.Runtime.InteropServices;

namespace Oblatia.Tpo
{
    /// <summary>
    /// Загрузка библиотеки драйвера и поиск её функций по имени. NativeLibrary делает то же, что
    /// LoadLibrary / GetProcAddress / FreeLibrary в Windows, и загружает библиотеку и на других ОС.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Не загрузилась - IntPtr.Zero.
        /// </summary>
        public static IntPtr LoadLibrary(string fileName)
        {
            NativeLibrary.TryLoad(fileName, out IntPtr handle);
            return handle;
        }

        /// <summary>
        /// Нет такой функции - IntPtr.Zero.
        /// </summary>
        public static IntPtr GetProcAddress(IntPtr handle, string procName)
        {
            NativeLibrary.TryGetExport(handle, procName, out IntPtr address);
            return address;
        }

        public static void FreeLibrary(IntPtr handle)
        {
            NativeLibrary.Free(handle);
        }
    }
}
