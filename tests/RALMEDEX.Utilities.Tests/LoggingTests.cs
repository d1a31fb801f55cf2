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
        private readonly string folder = Path.Combine(Path.GetTempPath(), "LoggingTests" + Guid.NewGuid().ToString("N"));

        public LoggingTests()
        {
            Directory.CreateDirectory(this.folder);
        }

        public void Dispose()
        {
            APILogger.Writer = null;
            Directory.Delete(this.folder, true);
        }

        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(condition());
        }

        private class StartedTextLogger : TextLogger
        {
            public StartedTextLogger(string logPathname, Int32 maxLogFileSize)
                : base(logPathname, null, maxLogFileSize)
            {
                WaitFor(() => this.CurrentLoggingCycle != null);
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
                firstStackLine = ex.StackTrace.Split(new[] { Environment.NewLine }, StringSplitOptions.None)[0];
                APILogger.LogException(new Exception("save failed", ex));
            }

            var line = Assert.Single(lines);
            Assert.EndsWith(Environment.NewLine, line);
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
            APILogger.LogString("two" + Environment.NewLine + "lines");
            APILogger.Log("saved", 3, DialogResult.OK, new Exception("late"));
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
                logger.LogStartMessage = "start\n";
                logger.LogMessage("one\n");
                logger.LogMessage("two\n");
                WaitFor(() => File.Exists(first) && File.ReadAllText(first) == "start\none\ntwo\n");

                logger.MoveLogTo(second);
                WaitFor(() => !File.Exists(first) && File.Exists(second) && logger.LogPathname == second);
                Assert.Equal("start\none\ntwo\n", File.ReadAllText(second));
            }
        }

        [Fact]
        public void TextLoggerCompressesAFullLogThatDecompressesBack()
        {
            string log = Path.Combine(this.folder, "full.log");
            string text = string.Concat(Enumerable.Repeat("0123456789", 20));
            using (var logger = new StartedTextLogger(log, 100))
            {
                logger.LogMessage(text);
                WaitFor(() => Directory.GetFiles(this.folder, "full *.bz2").Length == 1 && !File.Exists(log));
            }

            string compressed = Directory.GetFiles(this.folder, "full *.bz2")[0];
            TextLogger.DecompressLogFile(compressed);
            Assert.Equal(text, File.ReadAllText(compressed.Substring(0, compressed.Length - 4)));
        }
    }
}
