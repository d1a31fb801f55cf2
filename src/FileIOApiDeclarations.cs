using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace RALMEDEX.Utilities
{
    /// <summary>
    /// Win32 kernel32 declarations for device and file I/O. Handles, events and overlapped pointers
    /// are all passed as Int32 values.
    /// </summary>
    public class FileIOApiDeclarations
    {
        // ========== start API functions declarations
        // used to cancel IO
        [DllImport("kernel32.dll")]
        public static extern System.Int32 CancelIo(System.Int32 hFile);

        // used to close handles
        [DllImport("kernel32.dll")]
        public static extern System.Int32 CloseHandle(System.Int32 hObject);

        /// <summary>
        /// Field order follows the native OVERLAPPED layout. Offset and OffsetHigh are the low and
        /// high halves of a 64-bit file position.
        /// </summary>
        public struct OVERLAPPED
        {
            public Int32 Internal;
            public int InternalHigh;
            public int Offset;
            public int OffsetHigh;
            /// <summary>
            /// Event handle that the system signals when the overlapped operation completes.
            /// </summary>
            public int hEvent;
        };

        /// <summary>
        /// Returns 0 on failure. A nonzero bManualReset makes the event stay signalled until it is
        /// reset.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        // Allows the use of events to indicate when reading and writing are complete
        public static extern System.Int32 CreateEvent(ref SECURITY_ATTRIBUTES SecurityAttributes,
                                                     System.Int32 bManualReset,
                                                     System.Int32 bInitialState,
                                                     string lpName);

        [StructLayout(LayoutKind.Sequential)]
        public struct SECURITY_ATTRIBUTES
        {
            /// <summary>
            /// Must hold the structure's size in bytes, from Marshal.SizeOf, before the structure
            /// is passed to Win32.
            /// </summary>
            public Int32 nLength;
            public Int32 lpSecurityDescriptor;
            public Int32 bInheritHandle;
        }

        /// <summary>
        /// Failure is reported as INVALID_HANDLE_VALUE (-1), not 0, so check against that constant.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        // Opens a communications port (for example, a serial port) and returns a file handle.
        public static extern System.Int32 CreateFile(System.String lpFileName,
                                                    System.UInt32 dwDesiredAccess,
                                                    System.UInt32 dwShareMode,
                                                    ref SECURITY_ATTRIBUTES lpSecurityAttributes,
                                                    System.Int32 dwCreationDisposition,
                                                    System.UInt32 dwFlagsAndAttributes,
                                                    System.Int32 hTemplateFile);

        // constant with INVALID_HANDLE_VALUE value used for error acknowledgment return code
        // from CreateFile and SetHandlesState functions
        public const Int32 INVALID_HANDLE_VALUE = -1;

        // constants of OpenExisting parameter of CreateFile function
        public const Int16 OPEN_EXISTING = 3;

        // constants of flags and attributes parameter of CreateFile function
        public const UInt32 FILE_FLAG_OVERLAPPED = 0x40000000;

        // constants of specifying type of access to the file (parameter of CreateFile function)
        public const UInt32 GENERIC_READ = 0x80000000;
        /// <summary>
        /// Access flags combine with bitwise OR; GENERIC_READ | GENERIC_WRITE opens for both.
        /// </summary>
        public const UInt32 GENERIC_WRITE = 0x40000000;

        // constants of specifying type of access to the file (parameter of CreateFile function)
        public const UInt32 FILE_SHARE_READ = 0x00000001;
        /// <summary>
        /// These flags let other opens read or write the same file or device at the same time.
        /// </summary>
        public const UInt32 FILE_SHARE_WRITE = 0x00000002;

        // error code for receiving in GetLastError
        // The wait operation timed out.
        public const int WAIT_TIMEOUT = 258;

        // used to get information on error
        [DllImport("kernel32.dll")]
        // Returns the calling thread's last-error code.
        public static extern System.Int32 GetLastError();

        // used for reading
        [DllImport("kernel32.dll", EntryPoint = "ReadFile")]
        // Reads data from a file, starting at the position that the file pointer indicates
        // When an application uses ReadFile to read file content it does so synchronously,
        // so it will block until the read operation has completed or has failed. 
        // ReadFile stores data that are read from the file in BufferT and returns 
        // when the file pointer reaches the end of the file, but
        // before the given number of bytes have been read or an error occurs. 
        public static extern System.Int32 ReadFile(System.Int32 hFile,
                                                  ref System.Byte lpBuffer,
                                                  System.Int32 nNumberOfBytesToRead,
                                                  ref System.Int32 lpNumberOfBytesRead,
                                                  System.Int32 lpOverlapped);

        // used for WaitFUNCTIONS
        [DllImport("kernel32.dll")]
        // Waits until the handle is signaled or the time-out interval elapses.
        public static extern System.UInt32 WaitForSingleObject(System.Int32 hHandle,
                                                              System.Int32 dwMilliseconds);

        // return value of WaitForSingleObject
        // WaitForSingleObject returns WAIT_FAILED if it fails. In most cases,
        // GetLastError should return ERROR_INVALID_HANDLE and SetEvent/ResetEvent/CloseHandle should succeed.
        public const uint WAIT_OBJECT_0 = (0x00000000);
        /// <summary>
        /// WaitForSingleObject returns UInt32, so compare its result with these uint constants.
        /// WAIT_TIMEOUT (258) is also one of its results.
        /// </summary>
        public const uint WAIT_FAILED = 0xFFFFFFFF;
        /// <summary>
        /// Returned only for mutex handles whose owning thread ended without releasing them.
        /// </summary>
        public const uint WAIT_ABANDONED = (0x00000080);

        // used for writing
        [DllImport("kernel32.dll")]
        // That requests are serviced in the order in which they are received and (because data will be sent more quickly than it can be transmitted)
        // queued internally by the driver. If an error occurs while data is being written, WriteFile may
        // return before the write operation has been completed and continue writing any queued data.
        public static extern System.Int32 WriteFile(System.Int32 hFile,
                                                   ref System.Byte lpBuffer,
                                                   System.Int32 nNumberOfBytesToWrite,
                                                   ref System.Int32 lpNumberOfBytesWritten,
                                                   System.Int32 lpOverlapped);

        // Ensuring File Compression NTFS filesystem only
        // Used to call the DeviceIoControl
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int DeviceIoControl(System.IntPtr hDevice,
                int dwIoControlCode, ref short lpInBuffer, int nInBufferSize,
                System.IntPtr lpOutBuffer, int nOutBufferSize, ref int lpBytesReturned,
                System.IntPtr lpOverlapped);

        /// <summary>
        /// DeviceIoControl takes the compression format as a short in lpInBuffer, so nInBufferSize
        /// is 2. It sets SetLastError, so read failures with Marshal.GetLastWin32Error.
        /// </summary>
        public const int FSCTL_SET_COMPRESSION = 0x9C040;
    }
}
