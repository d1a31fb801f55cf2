using System;
using System.Runtime.InteropServices;

namespace RALMEDEX.Utilities
{
    /// <summary>
    /// Provides access to convenient, common external utility functions 
    /// </summary>
    public class DiskUtility : Utilities.Exceptional
    {
        /// <summary>
        /// This method retrieves information about the amount of space available 
        /// on a disk volume: the total amount of space, the total amount of free 
        /// space, and the total amount of free space available to the user associated 
        /// with the calling thread.
        /// </summary>
        /// <param name="directoryName">string that specifies the 
        /// directory on the disk of interest.
        /// </param>
        /// <param name="freeBytesAvailable"></param>
        /// <param name="totalNumberOfBytes"></param>
        /// <param name="totalNumberOfFreeBytes"></param>
        /// <returns>Returns nonzero if the function succeeds, otherwise zero</returns>
        [DllImport("kernel32", EntryPoint = "GetDiskFreeSpaceEx", CharSet = CharSet.Auto)]
        public static extern int GetDiskFreeSpaceEx(string directoryName, out UInt64 freeBytesAvailable, out UInt64 totalNumberOfBytes, out UInt64 totalNumberOfFreeBytes);

        /// <summary>
        /// Converts raw bytes of an unsigned 64 bit integer into an human readable form in KB/MB/GB
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static String GetHumanReadableBytes(UInt64 bytes)
        {
            // Each threshold is strictly greater, so exactly 1024 bytes prints as "1024 bytes".
            // The "##.##" format drops trailing zeros: 1572864 gives "1.5 MB" and 3221225472 gives
            // "3 GB".
            string retVal = String.Format("{0} bytes", bytes);
            if (bytes > 1073741824) // 1073741824 == 2^30 == 1024 * 1024 * 1024
            {
                retVal = String.Format("{0:##.##} GB", bytes / 1073741824.0);
            }
            else if (bytes > 1048576) // 1048576 == 2^20 == 1024 * 1024
            {
                retVal = String.Format("{0:##.##} MB", bytes / 1048576.0);
            }
            else if (bytes > 1024) // 1024 == 2^10
            {
                retVal = String.Format("{0:##.##} KB", bytes / 1024.0);
            }
 
            return retVal;
        }

    }
}
