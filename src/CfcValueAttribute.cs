using System;

namespace RALMEDEX.Utilities
{
	/// <summary>
	/// Describes the attribute assigned to <see cref="ChannelFilter"/> values that provides an associative mechanism for
	/// connecting the <see cref="ChannelFilter"/> with its floating-point CFC value as defined by Section 6.6 of ISO 13499
	/// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class CfcValueAttribute : Attribute
    {
        private readonly double cfcValue;
        /// <summary>
        /// Provides access to the attribute's controlled meta-data
        /// </summary>
        public double CfcValue
        {
            get { return this.cfcValue; }
        }

        /// <summary>
		/// Constructor.
        /// </summary>
        /// <param name="cfcValue">the CFC value associated with a channel filter</param>
        public CfcValueAttribute(double cfcValue)
        {
            // Stored as double and matched with exact double equality, so a lookup of 60 finds
            // only a value of exactly 60.0.
            this.cfcValue = cfcValue;
            return;
        }
    }
}
