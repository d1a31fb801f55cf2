/*
 * A plain Windows Forms Form with a nested ApplicationException type, so code in a derived form
 * can throw and catch ExceptionalForm.Exception.
 */
using System;
using System.Runtime.Serialization;

namespace RALMEDEX.Utilities
{
    [Serializable()]
    public class ExceptionalForm : System.Windows.Forms.Form
    {
        #region Construction
        public ExceptionalForm() { }
        #endregion

        #region Exceptions
        /// <summary>
        /// Inside this class, the name Exception means this nested type, not System.Exception.
        /// </summary>
        public class Exception : System.ApplicationException
        {
            #region Construction
            public Exception() { }
            public Exception(String msg) : base(msg) { }
            public Exception(String msg, System.Exception innerEx) : base(msg, innerEx) { }
            protected Exception(SerializationInfo info, StreamingContext context) : base(info, context) { }
            #endregion
        }
        #endregion
    }
}
