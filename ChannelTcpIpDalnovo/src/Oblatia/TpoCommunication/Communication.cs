/*
 * Wraps a native communication-channel library loaded through the base class and calls its
 * exported entry points by name through Cdecl delegates. The file-name constructor loads the DLL,
 * checks that it reports itself as a communication library, and runs its native Constructor.
 * Activate opens the port only when GetState reports it closed: it calls the native Activate, then
 * ConnectToDevice with the open action. DeActivate reverses this with the off action followed by
 * the native DeActivate. Between the two, SendString and GetString move raw byte blocks, and every
 * nonzero native return code becomes an Exception carrying GetErrorDescription text.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Oblatia.TpoCommunication
{
    /// <summary>
    /// Entry points the main flow needs are fetched with GetFunction. Optional ones (Constructor,
    /// Destructor, the list-search flags, ClearInputBuffer) go through TryGetFunction and are
    /// skipped when the result is not of the expected delegate type.
    /// </summary>
    public class Communication: Tpo.TpoLibrary
    {
        /// <summary>
        /// Action receives COMM_OPEN_PORT or COMM_OFF_PORT from ActivateByPreSetAddress and
        /// DeActivate.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int ConnectToDeviceFunction(byte Action, Tpo.SESSION Session, IntPtr ParentHWND);

        /// <summary>
        /// GetString passes a 1000-byte buffer with Length 1000 and takes ReceiveCount as the
        /// number of valid bytes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int GetStringFunction([In][Out] byte[] lpBuf, uint Length, ref uint ReceiveCount);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int DeActivateFunction();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SendStringFunction([In][Out] byte[] lpBuf, uint Length, ref uint SendCount);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SetCommunicationsFunction(byte[] pFileName);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int ActivateFunction(IntPtr ParentHWND);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void FlagFunction();

        /// <summary>
        /// IsPortOpen starts State at false and reads back whatever value the native call leaves in
        /// it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int GetStateFunction(ref bool State);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int ClearInputBufferFunction();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int GetModulesCountFunction(ref uint pCount);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int GetModulesDescriptionFunction(ref Tpo.CE831_MODULE_DESC pModuleDesc, uint Count);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int ConstructorFunction();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int DestructorFunction();

        /// <summary>
        /// Action codes for ConnectToDevice: 1 opens the connection and 0 switches it off.
        /// </summary>
        private const int COMM_OPEN_PORT = 1;
        private const int COMM_OFF_PORT = 0;

        /// <summary>
        /// Supplies the display name the base library class asks its subclasses for.
        /// </summary>
        protected override string GetVisibleName()
        {
            return "Канал связи";
        }

        // конструктор
        private void Constructor()
        {
            // The type test is false for null, so a missing export silently skips the native
            // constructor.
            Delegate fn = TryGetFunction("Constructor", typeof(ConstructorFunction));
            if(fn is ConstructorFunction)
            {
                (fn as ConstructorFunction).Invoke();
            }
        }

        // деструктор
        private void Destructor()
        {
            Delegate fn = TryGetFunction("Destructor", typeof(DestructorFunction));
            if (fn is DestructorFunction)
            {
                (fn as DestructorFunction).Invoke();
            }
        }

        // функция открытия порта, назначения функции обратного вызова (CallBack), 
        // сбрасывание переменных класса
        // ParentHWND - дескриптор родительского окна
        private int ActivateComm()
        {
            // The current process's main window handle is passed as parent; for a process with no
            // main window this handle is IntPtr.Zero.
            return (GetFunction("Activate", typeof(ActivateFunction)) as ActivateFunction).Invoke(
                System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
        }

        // функция закрытия порта и сбрасывание переменных класса
        private void DeActivateComm()
        {
            (GetFunction("DeActivate", typeof(DeActivateFunction)) as DeActivateFunction).Invoke();
        }

        // функция установки флага для работы режима автоматического поиска прибора (по серийному номеру)
        private void SetFlagListSearch()
        {
            Delegate fn = TryGetFunction("SetFlagListSearch", typeof(FlagFunction));
            if (fn is FlagFunction)
            {
                (fn as FlagFunction).Invoke();
            }
        }

        // функция сброса флага для работы режима автоматического поиска прибора (по серийному номеру)
        private void DropFlagListSearch()
        {
            Delegate fn = TryGetFunction("DropFlagListSearch", typeof(FlagFunction));
            if (fn is FlagFunction)
            {
                (fn as FlagFunction).Invoke();
            }
        }
        
        // функция очистки буфера приема
        private int ClearInputBuffer()
        {
            // Returns the native result when the export exists.
            Delegate fn = TryGetFunction("ClearInputBuffer", typeof(ClearInputBufferFunction));
            if (fn is ClearInputBufferFunction)
            {
                return (fn as ClearInputBufferFunction).Invoke();
            }
            else
            {
                // Without the export it returns 0, the value the rest of this class treats as no
                // error.
                return 0;
            }
        }

        // функция установки сетевого адреса устройства (прибора), испльзуется в DCON,
        // WorkShop версия библиотеки
        public void Activate( string address )
        {
            // The text is stored before parsing, so if uint.Parse throws (FormatException for
            // "12a", OverflowException for "4294967296") the text field is already updated while
            // dAddress keeps its old value.
            this.address = address;
            this.dAddress = uint.Parse( address );
            ActivateByPreSetAddress();
        }

        private void ActivateByPreSetAddress()
        {
            // When the port is already open the whole step is skipped, so a second Activate call
            // does not reconnect.
            if (!IsPortOpen())
            {
                Tpo.SESSION session = CreateSession();
                // The native Activate must succeed before ConnectToDevice is tried; a nonzero code
                // from either throws, and the console message is written only when both return 0.
                int err = ActivateComm();
                if (err != 0)
                {
                    throw new Exception(GetErrorDescription(err));
                }
                err = ConnectToDevice(COMM_OPEN_PORT, session);
                if (err != 0)
                {
                    throw new Exception(GetErrorDescription(err));
                }
                System.Console.WriteLine();
                System.Console.WriteLine("COMM открыт");
                System.Console.WriteLine();
            }
        }

        private Tpo.SESSION CreateSession()
        {
            // Each call builds a fresh session from constants only; the three byte arrays are
            // empty and TimeOut is 100.
            return new Tpo.SESSION()
            {
                sAddress = 0xFD,
                sNetAddr = 0x00,
                dAddress = 16,
                dNetAddress = 0x00,
                UserType = 0x00, // ADMIN:01, USER:02
                pUserName = new byte[0],
                TimeOut = 100, // 100 ms
                pIdentifier = new byte[0],
                pUserPass = new byte[0]
            };
        }

        // функция установки сетевого адреса устройства (прибора),испльзуется в DLT/686,
        // Release версия библиотеки
        public void Activate( uint address )
        {
            // Stores the same address in both forms, for example 5 becomes "5" and 5.
            this.address = address.ToString();
            dAddress = address;
            ActivateByPreSetAddress();
        }

        // функция установки сетевого адреса устройства (прибора), испльзуется в DLMS,
        // Release версия библиотеки
        public void Activate()
        {
            // Delegates with address 0, so it follows the same open path as the other overloads.
            Activate(0);
        }

        /// <summary>
        /// Text form of the device address, set by both Activate overloads.
        /// </summary>
        private string address = "";

        // функция передачи активного окна
        private int ConnectToDevice( byte action, Tpo.SESSION session)
        {
            return (GetFunction("ConnectToDevice", typeof(ConnectToDeviceFunction)) as ConnectToDeviceFunction).Invoke(
                action, session, System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
        }

        // функция изменения интерфейса + установка параметров, предворительно 
        // необходимо заполнить в память библиотеки (с помощью диалога SetCommunications)
        public int SetCommunications( string fileName)
        {
            // Encoding.Unicode gives UTF-16LE, two bytes per character, so "a.ini" becomes 12
            // bytes with the two-byte terminating zero appended.
            return (GetFunction("SetCommunications", typeof(SetCommunicationsFunction)) as SetCommunicationsFunction).Invoke(
                System.Text.Encoding.Unicode.GetBytes(fileName + "\0"));
        }

        // функция передачи данных из хоста на интерфейс
        public void SendString( byte[] lpBuf )
        {
            uint sendCount = 0;
            // A null lpBuf throws at lpBuf.Length before the native call; only the returned error
            // code decides success, and sendCount is not examined.
            int err = (GetFunction("SendString", typeof(SendStringFunction)) as SendStringFunction).Invoke(
                lpBuf, (uint)lpBuf.Length, ref sendCount );
            if (err != 0)
            {
                throw new Exception(GetErrorDescription(err));
            }
        }

        // функция приема данных с интерфейса
        public byte[] GetString()
        {
            uint receiverCount = 0;
            // Fixed receive capacity: one call can return at most what the native side places in
            // these 1000 bytes.
            uint Length = 1000;
            byte[] lpBuf = new byte[Length];
            int err = (GetFunction("GetString", typeof(GetStringFunction)) as GetStringFunction).Invoke(
                lpBuf, Length, ref receiverCount);
            if (err != 0)
            {
                throw new Exception(GetErrorDescription(err));
            }

            // An empty read gives null, not a zero-length array, so callers must check for null.
            if (receiverCount == 0) return null;
            byte[] buffer = new byte[receiverCount];
            // Copies only the reported count, for example 7 received bytes give a 7-byte array; a
            // count above 1000 would make Array.Copy throw ArgumentException.
            Array.Copy(lpBuf, buffer, receiverCount);
            return buffer;
        }

        /// <summary>
        /// Loads no library and skips the native Constructor call that the file-name constructor
        /// makes.
        /// </summary>
        public Communication()
        {
        }

        public Communication( string fileName )
        {
            base.LoadDll( fileName );
            // The library type is checked right after loading, so a DLL of another kind throws
            // before its native Constructor runs.
            if (this.GetDllType() != Tpo.TpoDllType.COMM_LIBRARY)
            {
                throw new Exception("Dll не является библиотекой канала связи");
            }
            Constructor();
        }

        public bool IsPortOpen()
        {
            bool state = false;
            // Throws on a nonzero code instead of reporting the port as closed, so Activate and
            // DeActivate also throw when GetState fails.
            int err = (GetFunction("GetState", typeof(GetStateFunction)) as GetStateFunction).Invoke(ref state);
            if (err != 0)
            {
                throw new Exception(GetErrorDescription(err));
            }
            return state;
        }

        public void DeActivate()
        {
            // A closed port makes DeActivate a no-op.
            if (IsPortOpen())
            {
                Tpo.SESSION session = CreateSession();
                // The off action is sent first; if it fails, the exception prevents the native
                // DeActivate from running.
                int err = ConnectToDevice(COMM_OFF_PORT, session);
                if (err != 0)
                {
                    throw new Exception(GetErrorDescription(err));
                }
                DeActivateComm();
                System.Console.WriteLine();
                System.Console.WriteLine("COMM закрыт");
                System.Console.WriteLine();
            }
        }

        /// <summary>
        /// Numeric device address written by both Activate overloads alongside the text form.
        /// </summary>
        uint dAddress;
    }
}
