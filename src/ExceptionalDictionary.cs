/*
 * A Dictionary<TKey, TValue> with an application exception type nested inside it; every
 * constructor only passes its arguments to the matching Dictionary constructor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RALMEDEX.Utilities
{
    /// <summary>
    /// A ExceptionalDictionary that supports inner exceptions
    /// </summary>
    [Serializable()]
    public class ExceptionalDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        #region Constructors
        public ExceptionalDictionary() { }
        public ExceptionalDictionary(int capacity) : base(capacity) { }
        public ExceptionalDictionary(IEqualityComparer<TKey> comparer) : base(comparer) { }
        public ExceptionalDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary) { }
        public ExceptionalDictionary(int capacity, IEqualityComparer<TKey> comparer) : base(capacity, comparer) { }
        /// <summary>
        /// Binary deserialization uses this constructor to rebuild the entries.
        /// </summary>
        public ExceptionalDictionary(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public ExceptionalDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer) : base(dictionary, comparer) { }
        #endregion

        #region Exceptions
        /// <summary>
        /// Because it is nested in a generic class, this is a separate type for each TKey and
        /// TValue pair. A catch clause must therefore name the same closed type that was thrown,
        /// for example ExceptionalDictionary&lt;string, int&gt;.Exception.
        /// </summary>
        public class Exception : System.ApplicationException
        {
            #region Construction
            public Exception() {}
            public Exception(String msg) : base(msg) {}
            public Exception(String msg, System.Exception innerEx) : base(msg, innerEx) {}
            protected Exception(SerializationInfo info, StreamingContext context) : base(info, context) {}
            #endregion
        }
        #endregion
    }
}
