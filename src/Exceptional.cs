/*
 * Static helpers walk an exception and its InnerException chain, from outermost to innermost,
 * either to build a message or to find the first exception of a given type. Every Log and UI
 * overload forwards to GenerateMessageFromExceptionTree: log messages join the message of every
 * level, while UI messages keep only the innermost one. The nested Exception and UserException
 * types give callers application exceptions to throw, and ExceptionTreeContainsUserException tests
 * whether any level of a chain is a UserException.
 */
using System;
using System.Runtime.Serialization;
using RALMEDEX.Utilities.Properties;

namespace RALMEDEX.Utilities
{
    [Serializable()]
    public abstract class Exceptional
    {
        #region Construction
        protected Exceptional() {}
        #endregion

        #region Functions
        public static string GenerateLogMessageFromExceptionTree(System.Exception ex)
        {
            return GenerateMessageFromExceptionTree(ex, true, true, true);
        }

        public static string GenerateUIMessageFromExceptionTree(System.Exception ex)
        {
            return GenerateMessageFromExceptionTree(ex, true, true, false);
        }

        public static string GenerateLogMessageFromExceptionTree(System.Exception ex, bool addNewlines)
        {
            return GenerateMessageFromExceptionTree(ex, addNewlines, true, true);
        }

        public static string GenerateUIMessageFromExceptionTree(System.Exception ex, bool addNewLines)
        {
            return GenerateMessageFromExceptionTree(ex, addNewLines, true, false);
        }

        public static string GenerateMessageFromExceptionTree(System.Exception ex)
        {
            return GenerateMessageFromExceptionTree(ex, true, true, true);
        }

        public static string GenerateMessageFromExceptionTree(System.Exception ex, bool addNewlines, bool makeSentence, bool bLogMessage)
        {
            // A null ex skips the loop, so message is still empty when the ending check runs.
            string message = "";
            string stackTrace = "";
            for (System.Exception toProcess = ex; toProcess != null; toProcess = toProcess.InnerException)
            {
                // In log mode each level goes through a resource format string with three parts:
                // its message; then the "because" text if makeSentence is set and a deeper
                // exception follows, otherwise the terminator text; then a newline or " : "
                // separator before the next level, with nothing after the last level.
                if (bLogMessage)
                {
                    message += String.Format(Resources.Exceptional_GenerateMessageFromExceptionTree_MessageFormatString,
                        toProcess.Message, (makeSentence && toProcess.InnerException != null) ? Resources.Exceptional_GenerateMessageFromExceptionTree_BecauseString
                                                                                              : Resources.Exceptional_GenerateMessageFromExceptionTree_ErrorTextTerminatorString,
                            (toProcess.InnerException != null ? addNewlines ? "\n": " : " : ""));
                }
                else
                {
                    // This is overwritten on each pass, so after the loop it holds the innermost
                    // exception's message.
                    message = toProcess.Message;
                }
                stackTrace += toProcess.StackTrace;
            }
            // If the text ends with the resource pattern built from the terminator twice,
            // everything from the last terminator onward is cut off.
            if (message.EndsWith(String.Format(Resources.Exceptional_GenerateMessageFromExceptionTree_EndsWithFormatString, Resources.Exceptional_GenerateMessageFromExceptionTree_ErrorTextTerminatorString, Resources.Exceptional_GenerateMessageFromExceptionTree_ErrorTextTerminatorString)))
            {
                return message.Remove(message.LastIndexOf(Resources.Exceptional_GenerateMessageFromExceptionTree_ErrorTextTerminatorString));
            }
            else
            {
                return message;
            }
        }

        public static ExceptionType ExtractFirstExceptionOfTypeFromExceptionTree<ExceptionType>(System.Exception ex) where ExceptionType : System.Exception
        {
            // The outermost match is returned, and a null ex gives null.
            for (System.Exception toProcess = ex; toProcess != null; toProcess = toProcess.InnerException)
            {
                if (toProcess is ExceptionType)
                {
                    return toProcess as ExceptionType;
                }
            }
            return null;
        }

        public static bool ExceptionTreeContainsUserException(System.Exception ex)
        {
            // Subclasses of UserException also count as a match.
            return (null != ExtractFirstExceptionOfTypeFromExceptionTree<Exceptional.UserException>(ex));
        }
        #endregion
        public class Exception : System.ApplicationException
        {
            #region Construction
            public Exception() {}
            public Exception(String msg) : base(msg) {}
            public Exception(String msg, System.Exception innerEx) : base(msg, innerEx) {}
            protected Exception(SerializationInfo info, StreamingContext context) : base(info, context) {}
            #endregion
        }

        /// <summary>
        /// Unlike its base, it offers only the constructor that takes a message.
        /// </summary>
        public class UserException : Exception
        {
            #region Construction
            public UserException(String msg) : base(msg) {}
            #endregion
        }
    }
}
