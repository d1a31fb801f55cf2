/*
 * Checks APILogger's static Writer hook and TextLogger's background logging: the text and layout
 * of logged lines, the start message, moving the log, recovery when the file cannot be opened, and
 * compressing a full log. TextLogger writes on its own cycle, so tests poll through WaitFor and
 * read files with sharing that does not block the writer. Each test gets its own temporary folder,
 * which Dispose removes after clearing the Writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RALMEDEX.Utilities.Logging;
using Xunit;

namespace RALMEDEX.Utilities.Tests
{
    // APILogger.Writer is static and TextLogger.MoveLogTo logs through it, so these share a class
    // and never run at the same time.
    public class LoggingTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so the GUID gives every test a folder of its
        /// own.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "LoggingTests" + Guid.NewGuid().ToString("N"));

        public LoggingTests()
        {
            Directory.CreateDirectory(this.folder);
        }

        public void Dispose()
        {
            APILogger.Writer = null;
            // a disposed logger's last pass may still be writing in the folder
            WaitFor(() =>
            {
                try { Directory.Delete(this.folder, true); }
                catch (IOException) { }
                return !Directory.Exists(this.folder);
            });
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Polls up to 200 times at 50 ms, about ten seconds, then checks once more so a
            // condition that never holds fails the test.
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(condition());
        }

        // Reads as the logger's writer lets it, so a poll never makes one of its opens fail.
        private static string ReadShared(string path)
        {
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Waits in its constructor until the logger has started a logging cycle, and exposes that
        /// cycle so a test can tell when MoveLogTo has started a new one.
        /// </summary>
        private class StartedTextLogger : TextLogger
        {
            public StartedTextLogger(string logPathname, Int32 maxLogFileSize, WriteCycleExceptionHandler onWriteException = null)
                : base(logPathname, onWriteException, maxLogFileSize)
            {
                WaitFor(() => this.CurrentLoggingCycle != null);
            }

            public object Cycle
            {
                get { return this.CurrentLoggingCycle; }
            }
        }

        [Fact]
        public void LogExceptionWritesOneLineWithTypeMessageAndStack()
        {
            var lines = new List<string>();
            APILogger.Writer = lines.Add;
            string firstStackLine = null;
            try
            {
                throw new InvalidOperationException("disk on fire");
            }
            catch (Exception ex)
            {
                // The first stack line is taken before wrapping, to find it again in the logged
                // inner exception's trace.
                firstStackLine = ex.StackTrace.Split(new[] { Environment.NewLine }, StringSplitOptions.None)[0];
                APILogger.LogException(new Exception("save failed", ex));
            }

            var line = Assert.Single(lines);
            Assert.EndsWith(Environment.NewLine, line);
            // Everything before the final line break must be one line, even with two exceptions
            // and a stack trace inside.
            Assert.DoesNotContain("\n", line.Substring(0, line.Length - Environment.NewLine.Length));
            Assert.Contains("'System.Exception'", line);
            Assert.Contains("Because: 'save failed'", line);
            Assert.Contains("Inner <<<<<  An exception of type 'System.InvalidOperationException'", line);
            Assert.Contains("Because: 'disk on fire'", line);
            Assert.Contains("Method : 'LogExceptionWritesOneLineWithTypeMessageAndStack'", line);
            Assert.Contains("StackTrace == >>>>>>>>>>>>>>>>>>>>>>>>>> " + firstStackLine, line);
        }

        [Fact]
        public void LogStringAndLogWriteTimestampedLines()
        {
            var lines = new List<string>();
            APILogger.Writer = lines.Add;
            // The embedded line break becomes a space, as the "two lines" match below requires.
            APILogger.LogString("two" + Environment.NewLine + "lines");
            APILogger.Log("saved", 3, DialogResult.OK, new Exception("late"));
            // With no Writer, both calls drop their text without throwing.
            APILogger.Writer = null;
            APILogger.LogString("dropped");
            APILogger.Log("dropped");

            Assert.Equal(2, lines.Count);
            Assert.Matches(@"^\w{3}, \d{2} \w{3} \d{4} \d{2}:\d{2}:\d{2} [+-]\d{2}:\d{2} two lines" + Environment.NewLine + "$", lines[0]);
            Assert.Matches(@"^\w{3}, .* saved 3  User selected OK !!  Final Message >>>>>  An exception of type 'System.Exception' occurred Because: 'late' " + Environment.NewLine + "$", lines[1]);
        }

        [Fact]
        public void TextLoggerWritesTheStartMessageThenTheMessagesAndMovesTheLog()
        {
            string first = Path.Combine(this.folder, "first.log"), second = Path.Combine(this.folder, "second.log");
            using (var logger = new StartedTextLogger(first, 1000000))
            {
                // The start message is set after the cycle began, yet still lands before the first
                // message.
                logger.LogStartMessage = "start\n";
                logger.LogMessage("one\n");
                logger.LogMessage("two\n");
                WaitFor(() => File.Exists(first) && ReadShared(first) == "start\none\ntwo\n");

                var cycle = logger.Cycle;
                logger.MoveLogTo(second);
                // Moving removes the old file, carries its text to the new path, updates
                // LogPathname and starts a new cycle.
                WaitFor(() => !File.Exists(first) && File.Exists(second) && logger.LogPathname == second && logger.Cycle != cycle);
                Assert.Equal("start\none\ntwo\n", ReadShared(second));

                cycle = logger.Cycle;
                // Moving to the current path still starts a new cycle, and later messages append
                // to the text already there.
                logger.MoveLogTo(second);
                WaitFor(() => logger.Cycle != cycle);
                logger.LogMessage("three\n");
                WaitFor(() => ReadShared(second) == "start\none\ntwo\nthree\n");
            }
        }

        [Fact]
        public void TextLoggerTakesAMessageOrDisposalRightAfterConstruction()
        {
            // Disposal straight after construction, before any cycle is awaited, is one case; a
            // message logged that early is the other.
            new TextLogger(Path.Combine(this.folder, "unused.log"), null).Dispose();

            string log = Path.Combine(this.folder, "early.log");
            using (var logger = new TextLogger(log, null))
            {
                logger.LogMessage("early\n");
                WaitFor(() => File.Exists(log) && ReadShared(log) == "early\n");
            }
        }

        [Fact]
        public void TextLoggerReportsAFileItCannotOpenAndWritesOnceItCan()
        {
            string missing = Path.Combine(this.folder, "missing"), log = Path.Combine(missing, "late.log");
            var stackDepths = new List<int>();
            // The write-exception handler records the stack depth of each failure, one per message
            // while the folder is missing.
            using (var logger = new StartedTextLogger(log, 1000000, ex => stackDepths.Add(new System.Diagnostics.StackTrace().FrameCount)))
            {
                for (int i = 1; i <= 3; i++)
                {
                    logger.LogMessage(i + "\n");
                    WaitFor(() => stackDepths.Count == i);
                }
                // a restart after a failure starts afresh instead of one frame deeper
                Assert.Equal(stackDepths[1], stackDepths[2]);

                Directory.CreateDirectory(missing);
                logger.LogMessage("4\n");
                // Messages that failed while the folder was missing are kept and written with the
                // next one once it exists.
                WaitFor(() => File.Exists(log) && ReadShared(log) == "1\n2\n3\n4\n");
            }
        }

        [Fact]
        public void TextLoggerCompressesAFullLogThatDecompressesBack()
        {
            string log = Path.Combine(this.folder, "full.log");
            string text = string.Concat(Enumerable.Repeat("0123456789", 20));
            // A 100-byte limit with a 200-character message fills the log at once, so it is
            // compressed to a .bz2 file named from the log's name and a space, and the plain log
            // is removed.
            using (var logger = new StartedTextLogger(log, 100))
            {
                logger.LogMessage(text);
                WaitFor(() => Directory.GetFiles(this.folder, "full *.bz2").Length == 1 && !File.Exists(log));
            }

            string compressed = Directory.GetFiles(this.folder, "full *.bz2")[0];
            TextLogger.DecompressLogFile(compressed);
            // Decompressing writes the text beside the archive under its name without the ".bz2"
            // suffix.
            Assert.Equal(text, File.ReadAllText(compressed.Substring(0, compressed.Length - 4)));
        }
    }
}
