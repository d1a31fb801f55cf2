using System;
using System.ComponentModel;

namespace RALMEDEX.Utilities
{
    /// <summary>
    /// Coding strategy implementation that facilitates the association between possible run-time values of an enumeration
    /// and the <see cref="System.ComponentModel.DescriptionAttribute"/> assigned to each value in the enumeration definition.
    /// </summary>
    /// <typeparam name="TargetType">the attribute target type</typeparam>
    public class DescriptionAttributeCoder<TargetType> : AttributeCoder<TargetType, DescriptionAttribute, string>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public DescriptionAttributeCoder()
            : base(delegate(DescriptionAttribute attribute) { return attribute.Description; },
            delegate(string s1, string s2) { return s1.Equals(s2, StringComparison.OrdinalIgnoreCase); })
        {
            // Descriptions are compared with OrdinalIgnoreCase, so "Low" and "LOW" resolve to the
            // same member. Two members whose descriptions differ only in case make encoding throw.
            return;
        }
    }
}
