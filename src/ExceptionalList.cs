/*
 * A List<T> whose constructors pass their arguments to List<T>, plus a nested ApplicationException
 * type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RALMEDEX.Utilities
{
    [Serializable()]
    public class ExceptionalList<T> : List<T>
    {
        #region Construction
        public ExceptionalList() { }
        public ExceptionalList(int capacity) : base(capacity) { }
        public ExceptionalList(IEnumerable<T> collection) : base(collection) { }
        #endregion

        #region Exceptions
        /// <summary>
        /// Because the outer class is generic, ExceptionalList&lt;int&gt;.Exception and
        /// ExceptionalList&lt;string&gt;.Exception are different types, and a catch clause for one
        /// does not catch the other.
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
