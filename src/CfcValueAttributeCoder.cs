namespace RALMEDEX.Utilities
{
    /// <summary>
    /// Provides utility functionality for mapping channel filter enumeration types (CFCs)
    /// to their associated CFC values and vice versa
    /// </summary>
    public class CfcValueAttributeCoder : AttributeCoder<ChannelFilter, CfcValueAttribute, double>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public CfcValueAttributeCoder()
            : base(delegate(CfcValueAttribute attribute) { return attribute.CfcValue; })
        {
            // No comparer is given, so lookups rely on exact double Equals rather than a
            // tolerance.
            return;
        }
    }
}
