using System;
using System.IO;
using System.Runtime.InteropServices;

namespace RALMEDEX.Utilities.IO.MemoryMap
{
    /// <summary>
    /// An array of fixed-size data kept in a scratch file mapped into memory, so it can hold more
    /// elements than fit in memory. Derived classes turn each element into DatumSize bytes of the
    /// view and back.
    /// </summary>
    /// <typeparam name="T">the element type</typeparam>
    public abstract class LargeArray<T> : ICloneable, IDisposable
    {
        /// <summary>
        /// Win32 CreateFile disposition that creates the file, or empties an existing one.
        /// </summary>
        private const int CREATE_ALWAYS = 2;

        private IntPtr fileHandle = new IntPtr(FileIOApiDeclarations.INVALID_HANDLE_VALUE);
        private IntPtr mappingHandle = IntPtr.Zero;
        private IntPtr viewAddress = IntPtr.Zero;
        private readonly string scratchFilePath;

        /// <summary>
        /// Creates the scratch file, maps it and sets every element to DatumClearValue.
        /// </summary>
        /// <param name="size">the number of elements</param>
        /// <param name="scratchFileDirectory">the folder of the scratch file; the temp folder when null</param>
        /// <param name="scratchFilePrefix">the start of the scratch file's name</param>
        protected LargeArray(UInt64 size, string scratchFileDirectory, string scratchFilePrefix)
        {
            try
            {
                this.Size = size;
                this.scratchFilePath = Path.Combine(scratchFileDirectory ?? Path.GetTempPath(), scratchFilePrefix + Guid.NewGuid().ToString("N") + ".tmp");
                UInt64 byteCount = size * this.DatumSize;

                this.fileHandle = Win32MapApis.CreateFile(this.scratchFilePath, unchecked((int)(FileIOApiDeclarations.GENERIC_READ | FileIOApiDeclarations.GENERIC_WRITE)), 0, IntPtr.Zero, CREATE_ALWAYS, 0, IntPtr.Zero);
                if (FileIOApiDeclarations.INVALID_HANDLE_VALUE == this.fileHandle.ToInt64())
                {
                    throw new IOException("could not create scratch file \"" + this.scratchFilePath + "\", error " + Marshal.GetLastWin32Error().ToString());
                }

                // Win32 takes the size's high half before its low half, whatever the declaration's
                // parameter names say.
                this.mappingHandle = Win32MapApis.CreateFileMapping(this.fileHandle, IntPtr.Zero, (int)MapProtection.PageReadWrite, (int)(byteCount >> 32), unchecked((int)byteCount), null);
                if (IntPtr.Zero == this.mappingHandle)
                {
                    throw new IOException("could not map scratch file \"" + this.scratchFilePath + "\", error " + Marshal.GetLastWin32Error().ToString());
                }

                // A byte count of zero maps the whole file.
                this.viewAddress = Win32MapApis.MapViewOfFile(this.mappingHandle, (int)MapAccess.FileMapAllAccess, 0, 0, 0);
                if (IntPtr.Zero == this.viewAddress)
                {
                    throw new IOException("could not view scratch file \"" + this.scratchFilePath + "\", error " + Marshal.GetLastWin32Error().ToString());
                }
                this.ViewArray = new MappedBytes(this.viewAddress);

                for (UInt64 i = 0; i < size; ++i)
                {
                    this.SetDatumAtIndex(this.DatumClearValue, i);
                }
            }
            catch (Exception ex)
            {
                this.Dispose();
                throw new Exceptional.Exception("encountered problem constructing " + this.GetType().FullName, ex);
            }
        }

        /// <summary>
        /// The number of bytes one element takes in the view.
        /// </summary>
        public abstract UInt32 DatumSize { get; }

        /// <summary>
        /// The value every element starts out with.
        /// </summary>
        protected abstract T DatumClearValue { get; }

        protected abstract T GetDatumAtIndex(UInt64 index);

        protected abstract void SetDatumAtIndex(T datum, UInt64 index);

        public abstract object Clone();

        /// <summary>
        /// The number of elements.
        /// </summary>
        public UInt64 Size { get; private set; }

        /// <summary>
        /// The number of elements, as the bound of the indexer.
        /// </summary>
        public UInt64 LargeCount
        {
            get { return this.Size; }
        }

        /// <summary>
        /// The mapped memory as bytes, indexed by byte offset.
        /// </summary>
        protected MappedBytes ViewArray { get; private set; }

        public T this[UInt64 index]
        {
            get
            {
                this.CheckIndex(index);
                return this.GetDatumAtIndex(index);
            }
            set
            {
                this.CheckIndex(index);
                this.SetDatumAtIndex(value, index);
            }
        }

        private void CheckIndex(UInt64 index)
        {
            if (index >= this.LargeCount)
            {
                throw new IndexOutOfRangeException("index " + index.ToString() + " is not below the element count " + this.LargeCount.ToString());
            }
        }

        /// <summary>
        /// Releases the view, the mapping and the file handle, and deletes the scratch file.
        /// </summary>
        public void Dispose()
        {
            if (IntPtr.Zero != this.viewAddress)
            {
                Win32MapApis.UnmapViewOfFile(this.viewAddress);
                this.viewAddress = IntPtr.Zero;
            }
            if (IntPtr.Zero != this.mappingHandle)
            {
                Win32MapApis.CloseHandle(this.mappingHandle);
                this.mappingHandle = IntPtr.Zero;
            }
            if (FileIOApiDeclarations.INVALID_HANDLE_VALUE != this.fileHandle.ToInt64())
            {
                Win32MapApis.CloseHandle(this.fileHandle);
                this.fileHandle = new IntPtr(FileIOApiDeclarations.INVALID_HANDLE_VALUE);
            }
            if (this.scratchFilePath != null)
            {
                File.Delete(this.scratchFilePath);
            }
        }

        /// <summary>
        /// Reads and writes single bytes of the mapped memory by their offset from its start.
        /// </summary>
        protected class MappedBytes
        {
            private readonly IntPtr address;

            public MappedBytes(IntPtr address)
            {
                this.address = address;
            }

            public byte this[Int64 offset]
            {
                get { return Marshal.ReadByte(new IntPtr(this.address.ToInt64() + offset)); }
                set { Marshal.WriteByte(new IntPtr(this.address.ToInt64() + offset), value); }
            }
        }
    }
}
