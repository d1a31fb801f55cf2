using System;

namespace RALMEDEX.Utilities
{
    public class FirmwareVersionToLong
    {
        /// <summary>
        /// Packs the first four characters into 16-bit fields, the first in the top bits, so
        /// numbers compare in the same order as the strings. Example: "1.2" gives
        /// 0x0031002E00320000. Characters past the fourth are ignored, and a null version throws.
        /// </summary>
        public static long Query(String version)
        {
            long intVersion = 0;

            // WARNING .. if version is longer than 4 characters it will overflow
            // so we will only look at the first four character
            int len = version.Length > 4 ? 4 : version.Length;

            // this is a way of multiplying with a power without loosing the
            // Accuracy factor of the power <<.
            int index = 48;
            for (int i = 0; i < len; i++)
            {
                intVersion += (long)version[i] << index;
                index = index - 16;
            }


            return intVersion;

        }


    }
}
