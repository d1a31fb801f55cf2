/*
 * Bit masks for the Win32 file-mapping calls: MapProtection holds a page protection plus section
 * attributes, and MapAccess holds the desired access of a mapped view.
 */
using System;

namespace RALMEDEX.Utilities.IO.MemoryMap
{
    /// <summary>
    /// File mapping protection mask.
    /// </summary>
    [Flags]
    public enum MapProtection
    {
        PageNone          = 0x00000000,
        PageReadOnly      = 0x00000002,
        PageReadWrite     = 0x00000004,
        PageWriteCopy     = 0x00000008,
        /// <summary>
        /// Section attributes are OR-ed with one Page value, which [Flags] allows.
        /// </summary>
        SecImage          = 0x01000000,
        SecReserve        = 0x04000000,
        SecCommit         = 0x08000000,
        SecNoCache        = 0x10000000,
    }

    /// <summary>
    /// File view map access mask.
    /// </summary>
    public enum MapAccess
    {
        FileMapCopy  = 0x00000001,
        FileMapWrite = 0x00000002,
        FileMapRead  = 0x00000004,
        /// <summary>
        /// 31 sets all five low bits.
        /// </summary>
        FileMapAllAccess = 31
    }
}
