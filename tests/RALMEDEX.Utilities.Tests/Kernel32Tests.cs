/*
 * Exercises the Win32 wrappers end to end: a ShortLargeArray backed by a mapped scratch file, disk
 * free space compared with the df tool's figures, raw file create, write, read and close through
 * FileIOApiDeclarations, and event waits plus a failing DeviceIoControl. The tests check both
 * success values and the zero or sentinel returns on failure, since these wrappers report errors
 * through return codes and the last Win32 error rather than exceptions.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using RALMEDEX.Utilities.IO.MemoryMap;
using Xunit;

namespace RALMEDEX.Utilities.Tests
{
    public class Kernel32Tests
    {
        [Fact]
        public void ShortLargeArrayStoresValuesInAScratchFileItRemoves()
        {
            string folder = Path.GetTempPath();
            // A fresh GUID in the prefix lets the file count below see only this test's scratch
            // file, whose name starts with the prefix.
            string prefix = "ShortLargeArrayTest" + Guid.NewGuid().ToString("N");
            var array = new ShortLargeArray(1000000, folder, prefix);
            Assert.Single(Directory.GetFiles(folder, prefix + "*"));
            Assert.Equal(1000000UL, array.LargeCount);
            for (ulong i = 0; i < array.LargeCount; i++)
            {
                // Construction clears every element to zero, so each of the million elements is
                // read back before any write.
                Assert.Equal(0, array[i]);
            }

            // Both ends of the index range and of the short range are written, so byte order and
            // sign are checked at the edges.
            var values = new[] { Tuple.Create(0UL, short.MinValue), Tuple.Create(1UL, (short)-1), Tuple.Create(500000UL, (short)0x1234), Tuple.Create(999999UL, short.MaxValue) };
            foreach (var value in values)
            {
                array[value.Item1] = value.Item2;
            }
            using (var clone = (ShortLargeArray)array.Clone())
            {
                foreach (var value in values)
                {
                    Assert.Equal(value.Item2, array[value.Item1]);
                    Assert.Equal(value.Item2, clone[value.Item1]);
                }
                Assert.Equal(0, clone[2]);
            }
            // Index LargeCount is one past the end, and both the getter and the setter reject it.
            Assert.Throws<IndexOutOfRangeException>(() => array[array.LargeCount]);
            Assert.Throws<IndexOutOfRangeException>(() => array[array.LargeCount] = 1);

            array.Dispose();
            // Dispose deletes the scratch file as well as unmapping it.
            Assert.Empty(Directory.GetFiles(folder, prefix + "*"));
        }

        [Fact]
        public void DiskFreeSpaceMatchesDf()
        {
            string folder = Path.GetTempPath();
            ulong available, total, free;
            Assert.NotEqual(0, DiskUtility.GetDiskFreeSpaceEx(folder, out available, out total, out free));

            var df = Process.Start(new ProcessStartInfo("df", "-B1 --output=size,avail \"" + folder + "\"") { RedirectStandardOutput = true, UseShellExecute = false });
            // With -B1 df prints byte counts; the second output line holds the size and available
            // columns under the header.
            var figures = df.StandardOutput.ReadToEnd().Split('\n')[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(ulong.Parse).ToArray();
            df.WaitForExit();
            Assert.Equal(figures[0], total);
            // Available space can change between the two readings as other processes write, so it
            // is only held within 100 MB.
            Assert.InRange((double)available, figures[1] - 1e8, figures[1] + 1e8);
            Assert.InRange(free, available, total);

            Assert.Matches(@"^\d+(\.\d+)? (KB|MB|GB)$", DiskUtility.GetHumanReadableBytes(total));
            // 1024 stays in bytes, while 1572864 is 1.5 times 1048576 and 3221225472 is 3 times
            // 1073741824.
            Assert.Equal("1024 bytes", DiskUtility.GetHumanReadableBytes(1024));
            Assert.Equal("1.5 MB", DiskUtility.GetHumanReadableBytes(1572864));
            Assert.Equal("3 GB", DiskUtility.GetHumanReadableBytes(3221225472));
            Assert.Equal(0, DiskUtility.GetDiskFreeSpaceEx("/no/such/folder", out available, out total, out free));
        }

        [Fact]
        public void FileIoCarriesBytesThroughAFile()
        {
            string path = Path.GetTempFileName();
            var attributes = new FileIOApiDeclarations.SECURITY_ATTRIBUTES();
            var bytes = new byte[] { 1, 2, 250, 0, 7 };
            int written = 0, read = 0;

            int handle = FileIOApiDeclarations.CreateFile(path, FileIOApiDeclarations.GENERIC_WRITE, 0, ref attributes, 2 /* CREATE_ALWAYS */, 0, 0);
            Assert.NotEqual(FileIOApiDeclarations.INVALID_HANDLE_VALUE, handle);
            // Passing bytes[0] by reference hands the call the start of the array as its buffer.
            Assert.NotEqual(0, FileIOApiDeclarations.WriteFile(handle, ref bytes[0], bytes.Length, ref written, 0));
            Assert.NotEqual(0, FileIOApiDeclarations.CloseHandle(handle));
            Assert.Equal(bytes.Length, written);

            handle = FileIOApiDeclarations.CreateFile(path, FileIOApiDeclarations.GENERIC_READ, FileIOApiDeclarations.FILE_SHARE_READ, ref attributes, FileIOApiDeclarations.OPEN_EXISTING, 0, 0);
            var back = new byte[10];
            Assert.NotEqual(0, FileIOApiDeclarations.ReadFile(handle, ref back[0], back.Length, ref read, 0));
            // The buffer is twice the file's size, so the read count, five here, decides how much
            // is compared.
            Assert.Equal(bytes, back.Take(read));
            Assert.NotEqual(0, FileIOApiDeclarations.CancelIo(handle));
            Assert.NotEqual(0, FileIOApiDeclarations.CloseHandle(handle));
            // A handle already closed makes CloseHandle return zero.
            Assert.Equal(0, FileIOApiDeclarations.CloseHandle(handle));
            File.Delete(path);

            Assert.Equal(FileIOApiDeclarations.INVALID_HANDLE_VALUE, FileIOApiDeclarations.CreateFile(path, FileIOApiDeclarations.GENERIC_READ, 0, ref attributes, FileIOApiDeclarations.OPEN_EXISTING, 0, 0));
            Assert.Equal(2 /* ERROR_FILE_NOT_FOUND */, FileIOApiDeclarations.GetLastError());
        }

        [Fact]
        public void EventsWaitsAndDeviceControl()
        {
            var attributes = new FileIOApiDeclarations.SECURITY_ATTRIBUTES();
            // The second argument selects manual reset and the third starts the event signalled.
            int manual = FileIOApiDeclarations.CreateEvent(ref attributes, 1, 1, null);
            int automatic = FileIOApiDeclarations.CreateEvent(ref attributes, 0, 1, null);
            Assert.Equal(FileIOApiDeclarations.WAIT_OBJECT_0, FileIOApiDeclarations.WaitForSingleObject(manual, 0));
            Assert.Equal(FileIOApiDeclarations.WAIT_OBJECT_0, FileIOApiDeclarations.WaitForSingleObject(manual, 0));
            Assert.Equal(FileIOApiDeclarations.WAIT_OBJECT_0, FileIOApiDeclarations.WaitForSingleObject(automatic, 0));
            // The auto-reset event was cleared by the previous wait, so a 20 ms wait times out,
            // while the manual one stayed signalled across two waits.
            Assert.Equal((uint)FileIOApiDeclarations.WAIT_TIMEOUT, FileIOApiDeclarations.WaitForSingleObject(automatic, 20));
            FileIOApiDeclarations.CloseHandle(manual);
            FileIOApiDeclarations.CloseHandle(automatic);
            Assert.Equal(FileIOApiDeclarations.WAIT_FAILED, FileIOApiDeclarations.WaitForSingleObject(manual, 0));

            short format = 1;
            int returned = 0;
            // A zero handle makes the call fail, returning zero and leaving a nonzero last error.
            Assert.Equal(0, FileIOApiDeclarations.DeviceIoControl(IntPtr.Zero, FileIOApiDeclarations.FSCTL_SET_COMPRESSION, ref format, 2, IntPtr.Zero, 0, ref returned, IntPtr.Zero));
            Assert.NotEqual(0, System.Runtime.InteropServices.Marshal.GetLastWin32Error());
        }
    }
}
