using System;

namespace RALMEDEX.Utilities
{
	/// <summary>
	/// Describes the attribute assigned to <see cref="ChannelFilter"/> values that provides an associative mechanism for
	/// connecting the <see cref="ChannelFilter"/> with its corresponding enumerability as a filter
	/// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumerabilityAttribute : Attribute
    {
        private bool isEnumerable;

        /// <summary>
        /// Indicates whether the owner <see cref="ChannelFilter"/> is enumerable as a filter
        /// </summary>
        public bool IsEnumerable
        {
            get { return this.isEnumerable; }
            private set { this.isEnumerable = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="isEnumerable">the enumerability state of the owner <see cref="ChannelFilter"/> as a filter</param>
        public EnumerabilityAttribute(bool isEnumerable)
        {
            // The flag has only two values, so an encode lookup by it succeeds only when exactly
            // one ChannelFilter member carries that value. Otherwise the coder throws.
            this.IsEnumerable = isEnumerable;
            return;
        }
    }
}
