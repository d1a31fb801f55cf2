/*
 * Declares the kernel32 functions that open a file, create or open a mapping over it, map, flush
 * and unmap views, and close the handles.
 */
using System;
using System.Runtime.InteropServices;

namespace RALMEDEX.Utilities.IO.MemoryMap
{
     internal class Win32MapApis
     {
          /// <summary>
          /// SetLastError = true lets callers read the failure code with Marshal.GetLastWin32Error,
          /// and CharSet.Auto selects the Unicode entry points on NT-based Windows. On failure this
          /// returns INVALID_HANDLE_VALUE (-1), not zero.
          /// </summary>
          [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Auto)]
          public static extern IntPtr CreateFile(
               string   lpFileName,
               int      dwDesiredAccess,
               int      dwShareMode,
               IntPtr   lpSecurityAttributes,
               int      dwCreationDisposition,
               int      dwFlagsAndAttributes,
               IntPtr   hTemplateFile);

          /// <summary>
          /// Returns IntPtr.Zero on failure, and flProtect takes a MapProtection value.
          /// </summary>
          [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Auto)]
          public static extern IntPtr CreateFileMapping(
               IntPtr      hFile,
               IntPtr      lpAttributes,
               [In] int    flProtect,
               int         dwMaximumSizeLow,
               int         dwMaximumSizeHigh,
               string      lpName);

          /// <summary>
          /// Writes a mapped range back to disk; a count of 0 flushes from the base address to the
          /// end of the view.
          /// </summary>
          [DllImport("kernel32", SetLastError = true)]
          public static extern bool FlushViewOfFile(
               IntPtr   lpBaseAddress,
               int      dwNumBytesToFlush);
        
          /// <summary>
          /// Returns the view's base address, or IntPtr.Zero on failure. The file offset is split
          /// into high and low 32-bit halves, and a byte count of 0 maps the whole mapping.
          /// </summary>
          [DllImport("kernel32", SetLastError = true)]
          public static extern IntPtr MapViewOfFile(
               IntPtr   hFileMappingObject,
               int      dwDesiredAccess,
               int      dwFileOffsetHigh,
               int      dwFileOffsetLow,
               int      dwNumBytesToMap);

          [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Auto)]
          public static extern IntPtr OpenFileMapping(
               int      dwDesiredAccess,
               bool     bInheritHandle,
               string   lpName);

          /// <summary>
          /// Takes the base address that MapViewOfFile returned.
          /// </summary>
          [DllImport("kernel32", SetLastError = true)]
          public static extern bool UnmapViewOfFile(
               IntPtr   lpBaseAddress);

          /// <summary>
          /// Closes file handles and mapping handles alike.
          /// </summary>
          [DllImport("kernel32", SetLastError = true)]
          public static extern bool CloseHandle(
               IntPtr handle);

          [DllImport("kernel32")]
          public static extern int GetLastError();
     }
}
