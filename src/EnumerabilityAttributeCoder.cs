namespace RALMEDEX.Utilities
{
    /// <summary>
    /// Provides utility functionality for mapping channel filter enumeration types (CFCs)
    /// to their associated enumerability and vice versa
    /// </summary>
    public class EnumerabilityAttributeCoder : AttributeCoder<ChannelFilter, EnumerabilityAttribute, bool>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public EnumerabilityAttributeCoder()
            : base(delegate(EnumerabilityAttribute attribute) { return attribute.IsEnumerable; })
        {
            // Every ChannelFilter member must carry this attribute, or all dehash and encode
            // lookups through this coder fail.
            return;
        }
    }
}
