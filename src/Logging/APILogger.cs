using System;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using RALMEDEX.Utilities.Properties;

namespace RALMEDEX.Utilities.Logging
{
    public static class APILogger
    {
        public delegate void Sink(string msg);

        /// <summary>
        /// set this to a delegate of your own to write strings good for 
        /// your environment. Initially null.
        /// set this to null to disable APILogger.
        /// </summary>
        public static Sink Writer = null;

        /// <summary>
        /// NoInlining keeps this method as its own stack frame, so frame 1 is always the caller
        /// whose name is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCurrentMethod()
        {
            StackTrace st = new StackTrace();
            StackFrame sf = st.GetFrame(1);

            return sf.GetMethod().Name;
        }

        public const string EXCEPTIONSTART_STRING = "!!  ";

        /// <summary>
        /// Format an exception and, if requested, add a time marker and/or line feed per
        /// user request.
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="bPrepend"></param>
        /// <returns></returns>
        private static string LogException(Exception ex, bool bPrepend, bool bNewLine)
        {
            if (Writer == null)
            {
                // this function does a lot of work and should not
                //  be run if writing is disabled.
                return "";
            }
            try
            {
                if (ex == null)
                {
                    Writer("LogException: called with null exception");
                    return "";
                }
                StringBuilder sb = new StringBuilder();

                if (bPrepend)
                {
                    sb.Append(DateTime.Now.ToString(Resources.APILogging_DateTime_Format) + " ");
                }

                ExceptionFormater(ref sb, ex, 0);

                // Flattens the multi-line format into one log entry before the optional line break
                // is added.
                sb = sb.Replace(Environment.NewLine, " ");

                if (bNewLine)
                {
                    sb.AppendLine();
                }

                return sb.ToString();
            }
            catch (Exception e)
            {
                string sType;
                // handles the (occasional) situation where the exception cannot be
                // formatted, e.g. any attempt to retrieve one of its properties throws.
                // This reports the original problem instead of letting further
                // exceptions be thrown downstream.
                if (ex == null)
                {
                    sType = "null exception";
                }
                else if (string.IsNullOrEmpty(ex.Message))
                {
                    sType = "blank exception message";
                }
                else
                    sType = ex.Message;

                // A Writer that throws here falls back to a message box, so the original problem
                // is still shown.
                try
                {
                    Writer("APILogger: LogException threw an expection: " + e.Message + " when handling: " + sType);
                }
                catch (Exception ex2)
                {
                    MessageBox.Show("APILogger: LogException exception handler(!) threw an expection: " + ex2.Message + " when handling: " + sType);
                }

            }
            return "";
        }

        /// <summary>
        /// Log an exception to the exception logger using prepend and new line
        /// settings.
        /// </summary>
        /// <param name="ex">The exception to log.</param>
        public static void LogException(Exception ex)
        {
            if (Writer == null)
            {
                return;
            }

            Writer(LogException(ex, true, true));
        }

        /// <summary>
        /// Main exception formatter used to enumerate exception structure
        /// and stack trace.
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="ex"></param>
        /// <param name="level">Current level of exception in recursion.
        /// Used mostly for indentation to distinguish inner exceptions.</param>
        private static void ExceptionFormater(ref StringBuilder sb, Exception ex, int level)
        {
            while (true)
            {
                if (ex == null)
                    return;

                string sPrepend = new string(' ', level);

                sb.Append(EXCEPTIONSTART_STRING);
                sb.AppendFormat(Resources.APILogging_ExceptionFormatter_ExceptionOfTypeOccurredString,
                    sPrepend,
                    level > 0 ? Resources.APILogging_ExceptionFormatter_InnerIndicationString :
                                    Resources.APILogging_ExceptionFormatter_NonInnerIndicationString,
                    ex.GetType());

                if (null != ex.TargetSite)
                {
                    sb.AppendFormat(Resources.APILogging_ModuleNameDisplayString,
                    sPrepend,
                    NullGuard(ex.TargetSite.Module.Name),
                    NullGuard(ex.TargetSite.Name));
                }

                sb.AppendFormat(Resources.APILogging_ExceptionMessageDisplayString,
                    sPrepend,
                    NullGuard(ex.Message));

                if (!string.IsNullOrEmpty(ex.StackTrace))
                {
                    string[] sstDelimiters = { Environment.NewLine };
                    // A split count of 2 yields the first stack line plus the whole rest, joined
                    // as one piece, so the full trace is kept but flattened later.
                    string[] sstLines = ex.StackTrace.Split(sstDelimiters,
                        2,
                        StringSplitOptions.None);

                    if (sstLines.Length > 0)
                    {
                        sb.AppendFormat(Resources.APILogging_StackTraceDisplayString,
                            sPrepend,
                            NullGuard(sstLines[0]));

                        if (sstLines.Length > 1)
                        {
                            sb.AppendFormat(Resources.APILogging_StackTraceDisplayString,
                                sPrepend,
                                NullGuard(sstLines[1])); 
                        }
                    }
                }
                ex = ex.InnerException;
                ++level;
            }

        }

        private static string NullGuard(string s)
        {
            return s ?? Resources.Generic_NullIndicatorString;
        }

        /// <summary>
        /// Format a string to be output to APILogger
        /// </summary>
        /// <param name="str">Given string</param>
        /// <param name="bPrepend">Should it start with a time stamp</param>
        /// <param name="bNewLine">Should it end with a new line</param>
        /// <returns></returns>
        private static string LogString(string str, bool bPrepend, bool bNewLine, bool bReplaceNewLines = true)
        {
            if (Writer == null)
                throw new Exception( Properties.Resources.APILogging_NullWriterDelegateString );

            StringBuilder sb = new StringBuilder();

            if (bPrepend)
            {
                sb.Append(DateTime.Now.ToString(Resources.APILogging_DateTime_Format) + " ");
            }

            if(bReplaceNewLines)
                sb.Append(str.Replace(Environment.NewLine, " "));
            else
                sb.Append(str);

            if (bNewLine)
            {
                sb.AppendLine();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Write a string to APILogger with timestamp and new line.
        /// </summary>
        /// <param name="str"></param>
        public static void LogString(string str)
        {
            if ( Writer != null )
                Writer(LogString(str, true, true));
        }

        /// <summary>
        /// A general purpose logging API. Converts any string or exception
        /// parameters to single line log entries. Ignores any other object types.
        /// First parameter is assigned a time stamp, last parameter is terminated with a new line.
        /// </summary>
        /// <param name="paramlist"></param>
        /// <returns></returns>
        public static void Log(params object[] paramlist)
        {
            try
            {
                var builder = new StringBuilder();

                for (int i = 0; i < paramlist.Length; i++)
                {
                    if (i > 0) builder.Append(" ");

                    var p = paramlist[i] as string;
                    if (paramlist[i] is DialogResult)
                        p = string.Format(" User selected {0}", (DialogResult)paramlist[i]);

                    var x = paramlist[i] as Exception;

                    if (p == null && x == null && paramlist[i] != null)
                        p = paramlist[i].ToString();

                    bool begin = i == 0;
                    bool end = (paramlist.Length == i + 1);

                    if (x != null)
                    {
                        builder.Append(LogException(x, begin, end));
                    }
                    else if (p != null)
                    {
                        builder.Append(LogString(p, begin, end, true));
                    }
                    // else, ignore the parameter.
                }

                // With Writer null this throws NullReferenceException, which is caught and sent to
                // Trace, so nothing is written.
                Writer(builder.ToString());
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }
    }
}
