/*
 * A Windows Forms UserControl base with a nested serializable ApplicationException type that
 * derived controls can throw as ExceptionalUserControl.Exception.
 */
using System;
using System.Runtime.Serialization;

namespace RALMEDEX.Utilities
{
    public class ExceptionalUserControl : System.Windows.Forms.UserControl
    {
        #region Construction
        public ExceptionalUserControl() { }
        #endregion

        #region Exceptions
        [Serializable()]
        public class Exception : System.ApplicationException
        {
            #region Construction
            public Exception() { }
            public Exception(String msg) : base(msg) { }
            public Exception(String msg, System.Exception innerEx) : base(msg, innerEx) { }
            /// <summary>
            /// This deserialization constructor passes the stored data to ApplicationException,
            /// which restores the message and the inner exception.
            /// </summary>
            protected Exception(SerializationInfo info, StreamingContext context) : base(info, context) { }
            #endregion
        }
        #endregion
    }
}
