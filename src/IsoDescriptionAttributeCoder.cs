namespace RALMEDEX.Utilities
{
    /// <summary>
    /// Provides utility functionality for mapping channel filter enumeration types (CFCs)
    /// to their associated ISO description and vice versa
    /// </summary>
    public class IsoDescriptionAttributeCoder : AttributeCoder<ChannelFilter, IsoDescriptionAttribute, string>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public IsoDescriptionAttributeCoder()
            : base(delegate(IsoDescriptionAttribute attribute) { return attribute.IsoDescription; })
        {
            // No comparer is passed, so lookups use ordinary string Equals, which is ordinal and
            // case-sensitive.
            return;
        }
    }
}
