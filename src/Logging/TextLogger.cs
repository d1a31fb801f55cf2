/*
 * Writes text lines to a log file from a background thread-pool loop, called a write cycle, that
 * is fed through a shared queue. Setting LogPathname queues StartNewWriteCycle, which builds a
 * WriteCycleHandle around the queue and then blocks inside QueueWriteCycle. LogMessage enqueues a
 * line and signals the handle's event, and each wake drains the whole queue into the file under a
 * named mutex. After each pass, the file is archived into a timestamped .bz2 once it grows past
 * MaximumLogFileSizeBytes. A path change, MoveLogTo or Dispose ends a cycle through its
 * TerminateWriteCycle flag, and a path change then starts a replacement cycle that inherits the
 * same queue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.BZip2;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using RALMEDEX.Utilities.Properties;

namespace RALMEDEX.Utilities.Logging
{
    /// <summary>
    /// Class to logs valuable information.
    /// </summary>
    public class TextLogger : IDisposable
    {
        // class LogPathnameNotInitializedException : thrown when the log pathname is read before being set
        private class LogPathnameNotInitializedException : ApplicationException
        {
            /// <summary>
            /// Thrown by the LogPathname getter while the backing field is null. Because the class
            /// is private, outside callers can catch it only as ApplicationException or a base
            /// type.
            /// </summary>
            public LogPathnameNotInitializedException()
                : base()
            {
            }
            public LogPathnameNotInitializedException(string msg)
                : base(msg)
            {
            }
            public LogPathnameNotInitializedException(string msg, Exception innerEx)
                : base(msg, innerEx)
            {
            }
        }

        // class WriteCycleHandle : caches cycle specific logging characteristics
        protected class WriteCycleHandle
        {
            #region Properties

            #region FullLogFileName property
            /// <summary>
            /// The file this cycle appends to. It is fixed for each handle, so a new path means a
            /// new handle built by StartNewWriteCycle.
            /// </summary>
            public string FullLogFileName { get; set; }
            #endregion FullLogFileName property

            #region CycleTrigger property
            /// <summary>
            /// The AutoResetEvent the loop waits on, set by LogMessage, EndCurrentWriteCycle and
            /// the TerminateWriteCycle setter. Each Set releases one wait and then resets, so
            /// several lines logged before the loop wakes collapse into one pass that drains them
            /// all.
            /// </summary>
            public AutoResetEvent CycleTrigger { get; set; }
            #endregion CycleTrigger property

            #region CycleCompletionTrigger property
            /// <summary>
            /// Signalled once, after the loop leaves its while and before the termination callback
            /// runs. The exception path in QueueWriteCycle does not set it.
            /// </summary>
            public AutoResetEvent CycleCompletionTrigger { get; set; }
            #endregion CycleCompletionTrigger property

            #region OnWriteCycleException property
            /// <summary>
            /// Receives the wrapped exceptions from QueueWriteCycle. Handles built by
            /// StartNewWriteCycle pass in the logger's OnWriteException here.
            /// </summary>
            public WriteCycleExceptionHandler OnWriteCycleException { get; set; }
            #endregion OnWriteCycleException property

            #region TerminateCycleOnException property
            /// <summary>
            /// When false, a failed pass requeues the same handle on the thread pool instead of
            /// ending the cycle.
            /// </summary>
            public bool TerminateCycleOnException { get; set; }
            #endregion TerminateCycleOnException property

            #region TerminateWriteCycle property
            private bool _TerminateWriteCycle;
            /// <summary>
            /// Separates "never assigned" from false: the getter throws until the first assignment,
            /// and the constructor makes that assignment before anything else.
            /// </summary>
            private bool _IsTerminateWriteCycleInitialized = false;
            public bool TerminateWriteCycle
            {
                get
                {
                    try
                    {
                        // Locks on the handle itself, the same lock the OnWriteCycleTermination
                        // accessors take, so the flag and the termination callback are checked and
                        // changed together.
                        lock (this)
                        {
                            if (!_IsTerminateWriteCycleInitialized)
                            {
                                // This throw is caught just below and rethrown wrapped, so callers
                                // see an ApplicationException that carries this message as its
                                // inner exception; the other accessors in this class follow the
                                // same pattern.
                                throw new ApplicationException("TerminateWriteCycle value has not been initialized");
                            }
                            return _TerminateWriteCycle;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("encountered problem getting value for property " + this.GetType().FullName + ".TerminateWriteCycle", ex);
                    }
                }
                set
                {
                    try
                    {
                        lock (this)
                        {
                            // Once set to true, the flag is never reset on this handle, so a new
                            // cycle always needs a new WriteCycleHandle.
                            _IsTerminateWriteCycleInitialized = true; _TerminateWriteCycle = value;
                            // wake the write cycle so that termination is processed
                            // even when nothing is queued
                            if ( _TerminateWriteCycle )
                                CycleTrigger.Set();
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("encountered problem setting value for property " + this.GetType().FullName + ".TerminateWriteCycle", ex);
                    }
                }
            }
            #endregion TerminateWriteCycle property

            #region WriteQueue property
            /// <summary>
            /// Queue&lt;string&gt; is not thread-safe, so every Enqueue and Dequeue in this class
            /// happens under a lock on this queue object rather than on the handle.
            /// </summary>
            private Queue<string> /* string:written text line */ _WriteQueue;
            private bool _IsWriteQueueInitialized = false;
            /// <summary>
            /// The getter takes no lock. The reference is set once in the constructor, and each
            /// successor handle shares the same queue unchanged.
            /// </summary>
            public Queue<string> /* string:written text line */ WriteQueue
            {
                get
                {
                    try
                    {
                        if (!_IsWriteQueueInitialized)
                        {
                            throw new ApplicationException("WriteQueue has not been initialized");
                        }
                        return _WriteQueue;
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("encountered problem getting value for property " + this.GetType().FullName + ".WriteQueue", ex);
                    }
                }
                set
                {
                    try
                    {
                        _IsWriteQueueInitialized = true;
                        _WriteQueue = value;
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("encountered problem setting value for property " + this.GetType().FullName + ".WriteQueue", ex);
                    }
                }
            }
            #endregion WriteQueue property

            #region OnWriteCycleTermination property
            /// <summary>
            /// A one-shot callback that runs with the queue after the loop ends. MoveLogTo uses it
            /// to move the file once the file is closed.
            /// </summary>
            private WriteCycleCallback _OnWriteCycleTermination;
            public WriteCycleCallback OnWriteCycleTermination
            {
                get
                {
                    try
                    {
                        lock (this)
                        {
                            return _OnWriteCycleTermination;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("encountered problem getting value for property " + this.GetType().FullName + ".OnWriteCycleTermination", ex);
                    }
                }
                set
                {
                    try
                    {
                        lock (this)
                        {
                            _OnWriteCycleTermination = value;
                            // If the cycle has already terminated with an empty queue, the loop
                            // may be past its own callback check. In that case the setter runs the
                            // callback at once and clears it so it cannot run a second time.
                            if ((_IsTerminateWriteCycleInitialized && _TerminateWriteCycle) && _IsWriteQueueInitialized && _WriteQueue.Count <= 0)
                            {
                                _OnWriteCycleTermination(_WriteQueue); _OnWriteCycleTermination = null;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("encountered problem setting value for property " + this.GetType().FullName + ".OnWriteCycleTermination", ex);
                    }
                }
            }
            #endregion OnWriteCycleTermination property

            #endregion Properties

            #region WriteCycleHandle(...) : custom constructor
            public WriteCycleHandle(string fullLogFileName, Queue<string> /* string:written test line */ writeQueue, WriteCycleCallback onWriteCycleTermination, WriteCycleExceptionHandler onWriteCycleException, bool terminateCycleOnException)
            {
                // Assignment order matters here. TerminateWriteCycle is set to false before
                // CycleTrigger exists, so its setter skips Set. OnWriteCycleTermination is
                // assigned while the flag is false, so its setter never invokes the callback
                // during construction.
                this.TerminateWriteCycle = false;
                this.FullLogFileName = fullLogFileName;
                this.WriteQueue = writeQueue;
                // a queue taken over from an ended cycle may hold messages, which wake this one
                this.CycleTrigger = new AutoResetEvent(writeQueue.Count > 0);
                this.CycleCompletionTrigger = new AutoResetEvent(false);
                this.OnWriteCycleTermination = onWriteCycleTermination;
                this.OnWriteCycleException = onWriteCycleException;
                this.TerminateCycleOnException = terminateCycleOnException;
            }
            #endregion WriteCycleHandle(...) : custom constructor
        }

        #region CurrentLoggingCycle property
        /// <summary>
        /// Null until the first queued StartNewWriteCycle runs, which is why LogMessage and Dispose
        /// spin on it. It is replaced for each new cycle and never set back to null.
        /// </summary>
        protected WriteCycleHandle CurrentLoggingCycle { get; set; }
        #endregion CurrentLoggingCycle property

        #region EndCurrentWriteCycle() method
        protected void EndCurrentWriteCycle()
        {
            try
            {
                if (CurrentLoggingCycle != null)
                {
                    // Setting the flag already signals the trigger, and the explicit Set signals
                    // the same event again. The loop then makes one last drain and exits.
                    CurrentLoggingCycle.TerminateWriteCycle = true; CurrentLoggingCycle.CycleTrigger.Set();
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("encountered problem ending current writing cycle", ex);
            }
        }
        #endregion EndCurrentWriteCycle() method

        #region StartNewWriteCycle(...) : method
        /// <summary>
        /// Runs on a thread pool thread and blocks inside QueueWriteCycle for the life of the
        /// cycle. The old cycle is ended under its queue lock, and the new cycle takes over its
        /// queue, so a message enqueued after the old cycle's last pass is written by the new one.
        /// </summary>
        protected void StartNewWriteCycle(string logPathname)
        {
            try
            {
                if (string.IsNullOrEmpty(logPathname))
                {
                    // An empty or null path is rejected before any cycle is ended, and the catch
                    // below rewraps the error as an ApplicationException.
                    throw new NullReferenceException("log pathname cannot be empty/null");
                }
                if (CurrentLoggingCycle != null)
                {
                    // Holding the old queue's lock while ending the cycle keeps LogMessage from
                    // enqueuing between the flag change and the handoff, and the old loop's final
                    // drain waits on this same lock.
                    lock (CurrentLoggingCycle.WriteQueue)
                    {
                        EndCurrentWriteCycle();
                    }
                    // CurrentLoggingCycle is assigned before QueueWriteCycle is entered, so
                    // spinning callers see the new handle while this thread blocks in the loop
                    // until the cycle ends. For example, on a change from path A to path B, A's
                    // loop drains and exits on its own thread while B's loop starts here with A's
                    // queue.
                    QueueWriteCycle(CurrentLoggingCycle = new WriteCycleHandle(logPathname, CurrentLoggingCycle.WriteQueue, null, this.OnWriteException, false));
                }
                else
                {
                    // The first cycle gets a fresh empty queue, so its trigger starts unsignalled
                    // and the loop waits for the first LogMessage.
                    QueueWriteCycle(CurrentLoggingCycle = new WriteCycleHandle(logPathname, new Queue<string>() /* string:written text line */, null, this.OnWriteException, false));
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("encounterd problem starting new logging cycle", ex);
            }
        }
        #endregion StartNewWriteCycle(...) : method

        #region MoveLogTo(...) : method

        /// <summary>
        /// Moves the log file to a new path.  This will also attempt to update the current logger
        /// to reference the new log file for all new log entries.
        /// </summary>
        /// <param name="newPathName">New log file path</param>
        public void MoveLogTo(string newPathName)
        {
            try
            {
                // This goes through the static APILogger, not this logger's own queue.
                APILogger.Log("Moving file");
                // Serialises MoveLogTo calls on this logger; it is a separate lock from the
                // handle's own lock.
                lock (this)
                {
                    // The move happens only after the writer loop has drained and exited, so the
                    // file is not open for writing. The finally block always records the new path,
                    // clearing the old one first, which starts a fresh cycle even if the move fails
                    // or the path is the current one.
                    this.CurrentLoggingCycle.OnWriteCycleTermination = (Queue<string> /* written text line */writeQueue) =>
                    {
                        try
                        {
                            // Since the user does not want to change the name of the log file, just the location, checking to see if it is a real move operation
                            // Using a full path in the move function will not throw an exception, an exception is 
                            // only thrown if there is a performed copy, not when a file is moved to the same location
                            // and file name.
                            if (!(Path.GetFullPath(this.LogPathname).Equals(Path.GetFullPath(newPathName))))
                            {
                                // A log that was never created, or that the size check has just
                                // archived, is not moved, and the new path then starts fresh.
                                if (File.Exists(this.LogPathname))
                                {
                                    // User selects overwrite during file move when using the OpenFileDialog,
                                    // so we need to match behavior.
                                    if (File.Exists(newPathName))
                                        File.Delete(newPathName);

                                    File.Move(this.LogPathname, newPathName);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Failures are reported through OnWriteException rather than thrown,
                            // because this code runs on the old writer thread after its loop has
                            // ended.
                            if (this.OnWriteException != null)
                            {
                                this.OnWriteException(new ApplicationException("encountered problem moving log file to path " + (newPathName != null ? ("\"" + newPathName + "\"") : "<NULL>"), ex));
                            }
                        }
                        finally
                        {
                            this._LogPathname = null; this.LogPathname = newPathName;
                        }
                    };

                    // Setting the flag also signals the trigger, so the old loop wakes, drains the
                    // queue, closes the file and then invokes the callback above. MoveLogTo
                    // returns before the move itself happens.
                    this.CurrentLoggingCycle.TerminateWriteCycle = true;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("encountered problem moving log to new path " + (newPathName != null ? ("\"" + newPathName + "\"") : "<NULL>"), ex);
            }
        }
        #endregion MoveLogTo(...) : method

        #region LogPathname property
        private string _LogPathname;
        public string LogPathname
        {
            get
            {
                if (this._LogPathname != null)
                {
                    return _LogPathname;
                }
                throw new LogPathnameNotInitializedException("the pathname has not been initialized");
            }
            set
            {
                try
                {
                    // Only a changed value, or a first value, starts a cycle; assigning the
                    // current path does nothing.
                    if (this._LogPathname == null || value != _LogPathname)
                    {
                        this._LogPathname = value;
                        // The lambda reads LogPathname when it runs rather than capturing the
                        // value now. If the path changes twice in quick succession, both queued
                        // items start cycles for the latest path, and the second ends the first.
                        if (!ThreadPool.QueueUserWorkItem((object state) =>
                        {
                            StartNewWriteCycle(this.LogPathname);
                        }))
                        {
                            // A false return means the work item was not queued; the new path is
                            // already stored, but no cycle starts for it.
                            throw new ApplicationException(Resources.TextLogger_TextLogger_EnqueueWriterFailureString);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("encountered problem setting log pathname", ex);
                }
            }
        }
        #endregion LogPathname property

        #region LogFilename property
        public string LogFilename
        {
            get
            {
                try
                {
                    // Returns only the name part, so logs\app.log gives app.log; when no path is
                    // set, the error comes back wrapped.
                    return Path.GetFileName(this.LogPathname);
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("encountered problem getting log file name", ex);
                }
            }
        }
        #endregion LogFilename property

        #region OnWriteException property
        /// <summary>
        /// Receives the shared queue, which may still hold lines that arrived after the last drain.
        /// </summary>
        public delegate void WriteCycleCallback(Queue<string> /* string:written test line */ writeQueue);
        public delegate void WriteCycleExceptionHandler(Exception ex);
        /// <summary>
        /// Called with wrapped exceptions from the writer loop and from a failed move in MoveLogTo.
        /// It may be null, and both callers check for that.
        /// </summary>
        public WriteCycleExceptionHandler OnWriteException { get; set; }
        #endregion OnWriteException property

        #region LogStartMessage property

        /// <summary>
        /// Written once at the top of a file the loop had to create, including a fresh file after
        /// the size check archived the old one. It is written exactly as given, with no newline
        /// added.
        /// </summary>
        public string LogStartMessage
        {
            get
            { return this._logStartMessage; }
            set
            {
                this._logStartMessage = value;
            }
        }

        #endregion LogStartMessage property

        #region QueueWriteCycle(...) : method
        /// <summary>
        /// A named mutex, initially unowned. On Windows a named mutex is shared across processes,
        /// so every logger using this name in any process serialises its writes and size checks
        /// with this one. It is taken for each dequeued line, not for each pass.
        /// </summary>
        Mutex _loggingMutex = new Mutex(false, "SLICEWare_Log");
        private void QueueWriteCycle(TextLogger.WriteCycleHandle writeCycle)
        {
            try
            {
                // The flag is checked only after a full pass, so a termination signal still gets
                // one last wake and drain before the loop exits.
                while (!writeCycle.TerminateWriteCycle)
                {
                    // Blocks until LogMessage or a termination signal sets the trigger.
                    writeCycle.CycleTrigger.WaitOne();
                    string fullLogFileName = writeCycle.FullLogFileName;
                    // Checked before the file is created below, and decides whether
                    // LogStartMessage is written.
                    bool isExist = File.Exists(fullLogFileName);
                    if (!isExist)
                    {
                        using (FileStream fs = new FileStream(fullLogFileName, FileMode.Create))
                        {
                            fs.Close();
                        }
                    }
                    // The file is opened and closed on every pass, so it is not held open between
                    // passes and can be moved or archived then.
                    using (FileStream fs = new FileStream(fullLogFileName, FileMode.Append))
                    {
                        using (StreamWriter stream = new StreamWriter(fs))
                        {
                            // Holds the queue lock for the whole drain, so LogMessage callers
                            // block until the pass has finished writing.
                            lock (writeCycle.WriteQueue)
                            {
                                if (!isExist && LogStartMessage != null)
                                {
                                    stream.Write(LogStartMessage);
                                }
                                while (writeCycle.WriteQueue.Count > 0)
                                {
                                    try
                                    {
                                        // Any exception from waiting, dequeuing or writing is
                                        // swallowed, and the loop continues with the next line.
                                        this._loggingMutex.WaitOne();
                                        stream.Write(writeCycle.WriteQueue.Dequeue());
                                    }
                                    catch
                                    {
                                    }
                                    finally
                                    {
                                        this._loggingMutex.ReleaseMutex();
                                    }
                                }
                            }
                        }
                    }
                    try
                    {
                        this._loggingMutex.WaitOne();
                        // Runs after the StreamWriter and FileStream have been disposed, so the
                        // file can be read, archived and deleted; any exception here is swallowed.
                        this.CheckForLargeLogFileAndRename(fullLogFileName);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        this._loggingMutex.ReleaseMutex();
                    }
                }
                // Reached only when the flag has ended the loop without an exception.
                writeCycle.CycleCompletionTrigger.Set();
                if (writeCycle.OnWriteCycleTermination != null)
                {
                    // Runs on this writer thread with the shared queue, and this is where
                    // MoveLogTo's callback moves the file.
                    writeCycle.OnWriteCycleTermination(writeCycle.WriteQueue);
                }
            }
            catch (Exception ex)
            {
                if (writeCycle.OnWriteCycleException != null)
                {
                    writeCycle.OnWriteCycleException(new ApplicationException("encountered problem processing text logger queue", ex));
                }
                // The cycle restarts on a fresh thread pool item after an exception unless
                // TerminateCycleOnException is set; handles made here set it to false.
                if (!writeCycle.TerminateCycleOnException)
                {
                    // Requeues the same handle. Its trigger may already be reset, so the retried
                    // loop waits for the next signal before it writes again.
                    ThreadPool.QueueUserWorkItem((object state) => QueueWriteCycle(writeCycle));
                }
            }
        }
        #endregion QueueWriteCycle(...) : method

        #region MaximumLogFileSizeBytes
        /// <summary>
        /// Size threshold in bytes. The check archives only when the file is strictly larger, for
        /// example 1000001 bytes against this default.
        /// </summary>
        private Int32 _maximumLogFileSizeBytes = 1000000; // Default to 1MB

        public Int32 MaximumLogFileSizeBytes
        {
            get
            {
                return this._maximumLogFileSizeBytes;
            }
            set
            {
                this._maximumLogFileSizeBytes = value;
            }
        }
        #endregion

        #region TextLogger(...) : constructor
        public TextLogger(string logPathname, WriteCycleExceptionHandler onWriteException)
        {
            try
            {
                // OnWriteException is set before LogPathname because the path setter queues the
                // cycle start, and StartNewWriteCycle reads OnWriteException when it builds the
                // handle.
                this.OnWriteException = onWriteException; this.LogPathname = logPathname;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("encountered problem constructing " + typeof(TextLogger).FullName + " object", ex);
            }
        }

        public TextLogger(string logPathname, WriteCycleExceptionHandler onWriteException, Int32 maxLogFileSize)
        {
            try
            {
                this.OnWriteException = onWriteException; 
                this.LogPathname = logPathname;
                // Set after LogPathname has queued the cycle. The limit is read at each size
                // check, so later passes use this value.
                this.MaximumLogFileSizeBytes = maxLogFileSize;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("encountered problem constructing " + typeof(TextLogger).FullName + " object", ex);
            }
        }
        #endregion TextLogger(...) : constructor

        #region LogMessage(...) : method
        public void LogMessage(string message)
        {
            try
            {
                // Messages sent before the background cycle has started wait for it.
                SpinWait.SpinUntil(() => this.CurrentLoggingCycle != null);
                // Locks the queue object, which is the same lock the writer holds while draining,
                // so Enqueue never runs during a Dequeue.
                lock (CurrentLoggingCycle.WriteQueue)
                {
                    this.CurrentLoggingCycle.WriteQueue.Enqueue(message);
                    this.CurrentLoggingCycle.CycleTrigger.Set();
                }
            }
            catch (Exception ex)
            {
                // The message is quoted in the error, or shown as <NULL> when it is null.
                throw new ApplicationException("encountered problem logging message " + (message != null ? ("\"" + message + "\"") : "<NULL>"), ex);
            }
        }
        #endregion LogMessage(...) : method

        #region Dispose() method
        /// <summary>
        /// Only ends the cycle. A later LogMessage still enqueues into the shared queue, but
        /// nothing drains it unless a new path starts a cycle.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Waits for the background cycle when it has not started yet.
                SpinWait.SpinUntil(() => this.CurrentLoggingCycle != null);
                lock (CurrentLoggingCycle.WriteQueue)
                {
                    // Does not wait for the loop. Lines still queued are written by the loop's
                    // last pass on its own thread, possibly after Dispose has returned.
                    this.EndCurrentWriteCycle();
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("encountered problem disposing instance of " + typeof(TextLogger).FullName, ex);
            }
        }
        #endregion Dispose() method

        protected void CheckForLargeLogFileAndRename(string FileName)
        {
            // A file that an earlier check already archived, or that was never written, is
            // skipped.
            if (!File.Exists(FileName)) return;
            FileInfo logInfo = new FileInfo(FileName);

            if (this.MaximumLogFileSizeBytes < logInfo.Length)
            {
                // Worked example: logs\app.log over the limit, last written at time T, becomes
                // "logs\app T.bz2", and the original is deleted so the next pass creates a fresh
                // file that starts with LogStartMessage.
                string pathNoExtension = Path.Combine(
                    Path.GetDirectoryName(FileName),
                    Path.GetFileNameWithoutExtension(FileName));

                // Uses the file's last write time, with dots in place of colons because colons are
                // not allowed in Windows file names.
                string timeStamp = (logInfo.LastWriteTime).ToString("yyyy-MM-dd HH.mm.ss");

                string compressedLog = pathNoExtension + ' ' + timeStamp + ".bz2";

                try
                {
                    using (FileStream writeStream = new FileStream(compressedLog, FileMode.Create))
                    using (FileStream readStream = new FileStream(FileName, FileMode.Open))
                    {
                        // The true argument makes BZip2 own and close both streams, and 9 is the
                        // block size level.
                        BZip2.Compress(readStream, writeStream, true, 9);
                    }
                    // The delete comes only after the using block has closed the read stream.
                    File.Delete(FileName);
                }
                catch (Exception ex)
                {
                    // If compression fails, the log is renamed with the same stamp and its own
                    // extension, such as "logs\app T.log", so it still leaves the active name. A
                    // failed rename is ignored.
                    compressedLog = pathNoExtension + ' ' + timeStamp + Path.GetExtension(FileName);

                    try
                    {
                        File.Move(FileName, compressedLog);
                    }
                    catch (Exception) {}
                    
                    Trace.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Reverses an archive. The output path is the name up to the first ".bz2", so "logs\app
        /// T.bz2" gives "logs\app T" without the original extension. A name with no ".bz2" makes
        /// Remove(-1) throw, and that error is wrapped.
        /// </summary>
        public static void DecompressLogFile(string FileName)
        {
            try
            { 
                using (FileStream readStream = new FileStream(FileName, FileMode.Open))
                using (FileStream writeStream = new FileStream(FileName.Remove(FileName.IndexOf(".bz2")), FileMode.Create))
                {
                    BZip2.Decompress(readStream, writeStream, true);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                throw new ApplicationException("encountered problem decompressing log file " + (FileName != null ? ("\"" + FileName + "\"") : "<NULL>"), ex);
            }
        }

        /// <summary>
        /// Backing field for LogStartMessage; null means no start text is written.
        /// </summary>
        private string _logStartMessage;
    }
}
