/*
 * Computes a CRC-32 checksum over any sequence whose elements convert to bytes, using a
 * right-shifting, table-driven method. The 256-entry lookup table is rebuilt on every call. Each
 * element is then folded into a register that starts at all ones and is inverted at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace RALMEDEX.Utilities
{
    public class Crc32
    {
        private const uint s_generator = 0xEDB88320;

        /// <summary>
        ///     Gets the CRC-32 value.
        /// </summary>
        public static uint GetCrc32<T>(IEnumerable<T> byteStream)
        {
            // Each table entry is what remains after one byte value is shifted through eight bit
            // steps, so the main loop does one lookup per byte instead of eight.
            var checksumTable = Enumerable.Range(0, 0x100).Select(i =>
            {
                var checksumRegister = (uint)i;
                for (var bitPosition = 0; bitPosition < 8; bitPosition++)
                {
                    checksumRegister = (((checksumRegister & 1) != 0)
                        ? s_generator ^ (checksumRegister >> 1)
                        : (checksumRegister >> 1));
                }

                return checksumRegister;

            }).ToArray();

            try
            {
                unchecked
                {
                    // For each byte, the register's low byte XOR the input byte picks a table
                    // entry, which is XORed with the register shifted right by eight. An empty
                    // sequence returns zero, because the all-ones start is inverted back.
                    return ~(
                        byteStream.Aggregate(
                            UInt32.MaxValue,
                            (checksumRegister, currentByte) =>
                                (checksumTable[
                                    (Byte)(checksumRegister & 0xFF) ^ Convert.ToByte(currentByte)
                                    ] ^ (checksumRegister >> 8)
                                )
                            )
                        );

                }
            }
            catch (FormatException fe)
            {
                // Convert.ToByte failures are rethrown with the same exception type. An int
                // element of 300, for example, still surfaces as an OverflowException.
                throw new FormatException("Could not read the stream out as bytes.", fe);
            }
            catch (InvalidCastException ice)
            {
                throw new InvalidCastException("Could not read the stream out as bytes.", ice);
            }
            catch (OverflowException oe)
            {
                throw new OverflowException("Could not read the stream out as bytes.", oe);
            }
        }
    }
}
