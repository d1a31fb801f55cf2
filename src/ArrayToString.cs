using System.Text;
using System.Collections;

namespace RALMEDEX.Utilities
{
    /// <summary>
    /// Provide utilities for serializing an array into a comma-separated formatted string
    /// </summary>
    /// <remarks>
    /// This can be used in Quick Watch (since it is all static) and is less restrictive about the container than
    /// List to String that must have typed knowledge of the container
    /// </remarks>
    public static class ArrayToString
    {
        private static string _separater = ", ";
        private static string _leftgroup = "(";
        private static string _rightgroup = ")";

        /// <summary>
        /// Serialization Separator
        /// </summary>
        public static string Separater
        {
            get { return _separater; }
            set { _separater = value; }
        }

        /// <summary>
        /// Container Left Symbol
        /// </summary>
        public static string LeftGroup
        {
            get { return _leftgroup; }
            set { _leftgroup = value; }
        }

        /// <summary>
        /// Container Right Symbol
        /// </summary>
        public static string RightGroup
        {
            get { return _rightgroup; }
            set { _rightgroup = value; }
        }

        /// <summary>
        /// Method to serialize container into a formatted string
        /// </summary>
        /// <param name="arr">Enumerated Container</param>
        /// <param name="LeftStr">Left Symbol</param>
        /// <param name="SepStr">Serialization Separator</param>
        /// <param name="RightStr">Right Symbol</param>
        /// <returns></returns>
        public static string ArrayObjectToString(object arr, string LeftStr, string SepStr, string RightStr)
        {
            // Null renders as the literal "<null>", and non-enumerable objects fall back to their
            // own ToString.
            if (arr == null)
            {
                return "<null>";
            }
            var en = arr as IEnumerable;
            if (en == null)
            {
                return arr.ToString();
            }
            // strings are enumerated as chars ...
            if (arr is string)
            {
                return arr as string;
            }

            var builder = new StringBuilder(LeftStr);
            // Set after the first element, so the separator goes only between elements. With the
            // defaults, {1, 2, 3} gives "(1, 2, 3)" and an empty sequence gives "()".
            var first = false;

            foreach (object obj in en)
            {
                if (first)
                {
                    builder.Append(SepStr);
                }

                // A null element renders as "<null>", like a null container. Nested collections
                // print through their own ToString, not recursively.
                builder.Append(obj == null ? "<null>" : obj.ToString());
                first = true;
            }

            builder.Append(RightStr);
            return builder.ToString();
        }

        /// <summary>
        /// Simple serialization method where the Left Symbol, Serialization Separator, and Right Symbol are set as the default ToString options
        /// </summary>
        /// <param name="arr">Enumerated Container</param>
        /// <returns></returns>
        public static string ArrayObjectToString(object arr)
        {
            // The defaults are static and settable, so a change affects every later call of this
            // overload.
            return ArrayObjectToString(arr, LeftGroup, Separater, RightGroup);
        }
    }
}
