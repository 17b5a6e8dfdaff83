/*
 * Wraps a native settings library loaded at runtime. A subclass calls LoadDll with a path, and
 * exported functions are then looked up by name and turned into Cdecl delegates through
 * GetFunction or TryGetFunction. The public methods call exports for error text, a settings
 * dialog, reading and writing an opaque settings blob, and the library type. Each call looks up
 * its export again, so LoadDll must have succeeded first or the lookup throws. The one module
 * handle is shared by every lookup and is released once, by Dispose or by the finalizer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Text;

namespace Oblatia.Tpo
{
    public abstract class TpoLibrary : IDisposable
    {
        /// <summary>
        /// Zero means no library is loaded; both address lookups throw while it is zero.
        /// </summary>
        IntPtr _handle = IntPtr.Zero;
        string _fileName = "";
        /// <summary>
        /// Holds the last settings blob read by GetSettings or passed to SetSettings, and starts
        /// out empty.
        /// </summary>
        protected byte[] _settings = new byte[] { };
        /// <summary>
        /// Native calls return these codes, and any result other than R_OK is turned into an
        /// exception carrying GetErrorDescription text.
        /// </summary>
        public const int R_OK = 0; // Операция прошла успешно
        public const int R_STOP = 1; // Пользователь прервал операцию с окна процесса
        public const int R_PROCESS_ERROR = 3; // Ошибка связана с процессом и вызовом протокола
        public const int R_CE_ERROR = 200000; // Ошибка со стороны устройства, добавляемая к коду ошибки протокола
        public const int R_ERR = 300000; // Для прибора отправлена ошибка во время выполнения обработчика команды
        public const int R_CU_ERROR = 4; // Ошибка со стороны ЦУ, добавляемая к коду ошибки протокола
        public const int R_15_ERROR = 5; // Ошибка со стороны Dalnovo15, добавляемая к коду ошибки протокола
        protected abstract string GetVisibleName();

        protected void LoadDll(string fileName)
        {
            if (!File.Exists(fileName))
            {
                throw new Exception($@"Не найдена dll: {fileName}");
            }

            if ((_handle != IntPtr.Zero) && (_fileName != fileName))
            {
                FreeDll();
            }

            // A zero handle means loading failed, and the last Win32 error code is put into the
            // exception text.
            _handle = NativeMethods.LoadLibrary(fileName);
            if (_handle == IntPtr.Zero)
            {
                int errCode = Marshal.GetLastWin32Error();
                throw new Exception($"Failed to load library (ErrorCode: {errCode})");
            }
        }

        private void FreeDll()
        {
            if (_handle != IntPtr.Zero)
            {
                NativeMethods.FreeLibrary(_handle);
                _handle = IntPtr.Zero;
            }
        }

        public string GetErrorDescription(int errCode)
        {
            // Gives 510 bytes for 255 UTF-16 characters, which matches the 0xFF length passed in;
            // unused zero bytes decode as '\0' characters and are trimmed.
            byte[] buf = new byte[510];
            GetErrorDescription(errCode, buf, 0xFF);
            return Encoding.Unicode.GetString(buf).TrimEnd('\0');
        }

        public void ShowSetting()
        {
            // Passes a zero application pointer and the current process's main window handle as
            // the owner of the dialog.
            var res = ShowSetting(new IntPtr(0), Process.GetCurrentProcess().MainWindowHandle);
            if (res != R_OK)
            {
                throw new Exception(GetErrorDescription(res));
            }
        }

        public byte[] GetSettings()
        {
            var buff = new byte[100000];// по идее можно весь буфер sarr.Length, но драйвера в CS так не умеют
            // The export reads this as the buffer capacity and writes back the size it actually
            // filled.
            var sz = (uint)buff.Length;
            var res = ExecuteSetting(0, ref buff, ref sz);
            if (res != R_OK)
            {
                throw new Exception(GetErrorDescription(res));
            }

            // Keeps only the filled part, so if the export reports sz = 1200, _settings becomes a
            // 1200-byte copy of the buffer's start.
            _settings = new byte[sz];
            Array.Copy(buff, _settings, sz);
            return _settings;
        }

        public void SetSettings(byte[] settings)
        {
            // A null array throws here, before _settings is changed.
            var sz = (uint)(settings.Length);
            _settings = settings;

            // An empty array is stored, but the export is not called, so the library keeps its
            // current settings.
            if (sz > 0)
            {
                var res = ExecuteSetting(1, ref settings, ref sz);
                if (res != R_OK)
                {
                    throw new Exception(GetErrorDescription(res));
                }
            }
        }

        public TpoDllType GetDllType()
        {
            byte conception = 0;
            var res = (GetFunction("GetDllType", typeof(GetDllTypeFunction)) as GetDllTypeFunction)
                .Invoke(ref conception);
            // The byte the export filled in is cast directly to TpoDllType.
            return (TpoDllType)conception;
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int GetDllTypeFunction(ref byte Conception);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int GetErrorDescriptionFunction(int ErrorCode, [In, Out] byte[] pDescription, byte Length);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int SetExchangeMonitorCallBackFunction(ExchangeMonitorCallBack pExchangeMonitorCallBack);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int ShowSettingFunction(IntPtr pApp, IntPtr MainHWND);

        /// <summary>
        /// Action 0 asks the export to fill the buffer and 1 asks it to apply the buffer, as
        /// GetSettings and SetSettings use it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int ExecuteSettingFunction(byte Action, [In, Out] byte[] lpSetting, ref uint pSizeOfSetting);

        int GetErrorDescription(int ErrorCode, byte[] pDescription, byte Length)
        {
            var func = (GetFunction("GetErrorDescription", typeof(GetErrorDescriptionFunction)) as
                GetErrorDescriptionFunction);
            return func.Invoke(ErrorCode, pDescription, Length);
        }

        int ShowSetting(IntPtr pApp, IntPtr MainHWND)
        {
            var func = (GetFunction("ShowSetting", typeof(ShowSettingFunction)) as
                ShowSettingFunction);
            return func.Invoke(pApp, MainHWND);
        }

        int ExecuteSetting(byte Action, ref byte[] lpSetting, ref uint pSizeOfSetting)
        {
            var func = (GetFunction("ExecuteSetting", typeof(ExecuteSettingFunction)) as
                ExecuteSettingFunction);
            return func.Invoke(Action, lpSetting, ref pSizeOfSetting);
        }

        protected Delegate GetFunction(string funcName, Type type)
        {
            // GetProcAddress throws if no library is loaded or the export is missing, so this
            // method never returns null.
            var del = Marshal.GetDelegateForFunctionPointer(GetProcAddress(funcName), type);
            if (del is not Delegate result)
            {
                throw new Exception($@"Не загружена функция {funcName}");
            }

            return result;
        }

        /// <summary>
        /// Returns null when the export is missing, but still throws when no library is loaded.
        /// </summary>
        protected Delegate TryGetFunction(string funcName, Type type)
        {
            IntPtr funcaddr = IntPtr.Zero;
            if (!TryGetProcAddress(funcName, out funcaddr))
            {
                return null;
            }
            else
            {
                var del = Marshal.GetDelegateForFunctionPointer(funcaddr, type);
                return del;
            }
        }

        /// <summary>
        /// Lets a subclass check for optional exports before calling them.
        /// </summary>
        protected bool IsFunction(string funcName, Type type)
        {
            var del = TryGetFunction(funcName, type);
            return del != null;
        }

        private IntPtr GetProcAddress(string lpProcName)
        {
            if (_handle == IntPtr.Zero)
            {
                throw new Exception("Не загружена dll");
            }

            IntPtr funcaddr = NativeMethods.GetProcAddress(_handle, lpProcName);

            if (funcaddr == IntPtr.Zero)
            {
                throw new Exception($@"Не загружена функция {lpProcName}");
            }

            return funcaddr;
        }

        private bool TryGetProcAddress(string lpProcName, out IntPtr funcaddr)
        {
            if (_handle == IntPtr.Zero)
            {
                throw new Exception("Не загружена dll");
            }

            funcaddr = NativeMethods.GetProcAddress(_handle, lpProcName);

            return funcaddr != IntPtr.Zero;
        }

        #region IDisposable Support

        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Frees the module on both paths, since the handle is unmanaged and the finalizer
                // must release it as well.
                if (_handle != IntPtr.Zero)
                {
                    FreeDll();
                }

                if (disposing)
                {
                    // Only an explicit Dispose skips the finalizer; disposedValue then keeps a
                    // later call from freeing the handle twice.
                    GC.SuppressFinalize(this);
                }

                disposedValue = true;
            }
        }


        public void Dispose()
        {
            Dispose(true);
        }

        ~TpoLibrary()
        {
            Dispose(false);
        }

        #endregion
    }
}
