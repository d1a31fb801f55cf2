/*
 * Stores 16-bit values in the byte view of a LargeArray<short>, two bytes per element with the low
 * byte first. Any failure during a read, write or clone is rethrown as an Exceptional.Exception
 * that names the index or the type.
 */
using System;

namespace RALMEDEX.Utilities.IO.MemoryMap
{
    public class ShortLargeArray : LargeArray<short>
    {
        public ShortLargeArray(UInt64 size)
            : this(size, null, null)
        {
        }

        public ShortLargeArray(UInt64 size, string scratchFileDirectory, string scratchFilePrefix)
            : base(size, scratchFileDirectory, scratchFilePrefix)
        {
        }

        /// <summary>
        /// Bytes per element: element i lives at ViewArray offsets 2i and 2i+1.
        /// </summary>
        public override UInt32 DatumSize
        {
            get
            { return 2; }
        }

        protected override short DatumClearValue
        {
            get
            { return 0; }
        }

        protected override short GetDatumAtIndex(UInt64 index)
        {
            try
            {
                // Indexes above Int64.MaxValue are rejected because the cast to Int64 would turn
                // them negative.
                if (index > Int64.MaxValue)
                {
                     throw new System.ApplicationException("overflowed an Int64 variable with a UInt64 value");
                }
                // Rebuilds the value as the low byte plus the high byte shifted left by 8, then
                // casts to short. For example, bytes 0xFE and 0xFF give 0xFFFE = 65534, which the
                // unchecked cast turns into -2.
                return
                    (short)((ViewArray[2 * (Int64)index + 0] & 0xffff) +
                    ((ViewArray[2 * (Int64)index + 1] & 0xffff) << 8));
            }
            catch (Exception ex)
            {
                throw new Exceptional.Exception("encountered problem getting datum at index " + index.ToString(), ex);
            }
        }

        protected override void SetDatumAtIndex(short datum, UInt64 index)
        {
            try
            {
                if (index > Int64.MaxValue)
                {
                     throw new System.ApplicationException("overflowed an Int64 variable with a UInt64 value");
                }
                // Splits the value into low and high bytes. For -2, the low byte is 0xFE, and the
                // sign-extended (datum >> 8) truncates to 0xFF, which matches the read above.
                ViewArray[2 * (Int64)index + 0] = (byte)(datum & 0xffff);
                ViewArray[2 * (Int64)index + 1] = (byte)((datum >> 8) & 0xffff);
            }
            catch (Exception ex)
            {
                throw new Exceptional.Exception("encountered problem setting datum (" + datum.ToString() + ") at index " + index.ToString(), ex);
            }
        }

        public override object Clone()
        {
            try
            {
                // The clone is built with the one-argument constructor, which passes null for both
                // scratch arguments instead of this array's values. Elements are then copied one
                // by one through the indexer.
                ShortLargeArray clone = new ShortLargeArray(this.Size);
                for (UInt64 i = 0; i < clone.LargeCount; ++i)
                {
                    clone[i] = this[i];
                }
                return clone;
            }
            catch (Exception ex)
            {
                throw new Exceptional.Exception("encountered problem cloning " + this.GetType().FullName, ex);
            }
        }

        /// <summary>
        /// Hides the base indexer with the same behaviour and forwards both get and set to it.
        /// </summary>
        public new short this[UInt64 index]
        {
            get
            { return base[index]; }

            set
            { base[index] = value; }
        }
    }
}
