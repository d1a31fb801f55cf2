using System;

namespace RALMEDEX.Utilities
{
	/// <summary>
	/// Describes the attribute assigned to <see cref="ChannelFilter"/> values that provides an associative mechanism for
	/// connecting the <see cref="ChannelFilter"/> with its ISO name
	/// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class IsoDescriptionAttribute : Attribute
    {
        private readonly string isoDescription;
        /// <summary>
        /// Provides access to the attribute's controlled meta-data
        /// </summary>
        public string IsoDescription
        {
            get { return this.isoDescription; }
        }

        /// <summary>
		/// Constructor.
        /// </summary>
        /// <param name="isoDescription">the ISO name associated with a channel filter</param>
        public IsoDescriptionAttribute(string isoDescription)
        {
            // The description is fixed at construction. IsoDescriptionAttributeCoder matches it
            // with plain string equality, so lookups are case-sensitive.
            this.isoDescription = isoDescription;
        }
    }
}
