/*
 * Checks the attribute coders that map ChannelFilter members to and from the values of attributes
 * on them, and the extractor that reads a single attribute off a type or a property. Each coder
 * decodes a member into its attribute's value and encodes a value back into the one member that
 * carries it. Failures surface as Exceptional.Exception, with the reason on the inner exception or
 * in the logged tree.
 */
using System;
using System.ComponentModel;
using Xunit;

namespace RALMEDEX.Utilities.Tests
{
    public class AttributeTests
    {
        [Fact]
        public void CodersMapChannelFiltersToTheirAttributesAndBack()
        {
            Assert.Equal("CFC 60", new DescriptionAttributeCoder<ChannelFilter>().DecodeAttributeValue(ChannelFilter.Class60));
            // Encoding matches "cfc 180" to the member whose description is "CFC 180", so the
            // match here ignores case.
            Assert.Equal(ChannelFilter.Class180, new DescriptionAttributeCoder<ChannelFilter>().EncodeAttributeValue("cfc 180"));
            Assert.Equal(600d, new CfcValueAttributeCoder().DecodeAttributeValue(ChannelFilter.Class600));
            Assert.Equal(ChannelFilter.Class1000, new CfcValueAttributeCoder().EncodeAttributeValue(1000d));
            Assert.Equal("Q", new IsoDescriptionAttributeCoder().DecodeAttributeValue(ChannelFilter.Class10));
            Assert.Equal(ChannelFilter.AdHoc, new IsoDescriptionAttributeCoder().EncodeAttributeValue("?"));
            Assert.False(new EnumerabilityAttributeCoder().DecodeAttributeValue(ChannelFilter.AdHoc));
            Assert.Equal(ChannelFilter.AdHoc, new EnumerabilityAttributeCoder().EncodeAttributeValue(false));
            // Six members carry a true enumerability value, so DehashAttributeValue returns all
            // six, while AdHoc, the member carrying false, encodes back from false.
            Assert.Equal(6, new EnumerabilityAttributeCoder().DehashAttributeValue(true).Count);
        }

        [Fact]
        public void CodersRejectUnknownAndSharedValues()
        {
            var unknown = Assert.Throws<Exceptional.Exception>(() => new IsoDescriptionAttributeCoder().EncodeAttributeValue("d"));
            Assert.Contains("Unable to match", Exceptional.GenerateLogMessageFromExceptionTree(unknown));
            // Encoding true fails because more than one member shares that value, so no single
            // target can be chosen; the reason sits on the inner exception.
            var shared = Assert.Throws<Exceptional.Exception>(() => new EnumerabilityAttributeCoder().EncodeAttributeValue(true));
            Assert.Equal("Unable to find target type mapping attribute on target", shared.InnerException.Message);
            Assert.Throws<Exceptional.Exception>(() => new CfcValueAttributeCoder().DecodeAttributeValue((ChannelFilter)5));
            // A null extractor fails in the constructor itself, before any coding is attempted.
            var noExtractor = Assert.Throws<Exceptional.Exception>(() => new AttributeCoder<ChannelFilter, DescriptionAttribute, string>(null));
            Assert.Equal("AttributeValueExtractionMethodReference is null.", noExtractor.InnerException.Message);
        }

        /// <summary>
        /// AllowMultiple lets Twice carry two Tag attributes, the case the single-attribute lookup
        /// must reject.
        /// </summary>
        [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
        private class TagAttribute : Attribute
        {
        }

        [Description("type")]
        private class Described
        {
            [Description("property")]
            public int Tagged { get; set; }

            public int Plain { get; set; }

            [Tag, Tag]
            public int Twice { get; set; }
        }

        [Fact]
        public void ExtractorFindsTheOneAttributeOnATypeOrProperty()
        {
            var extractor = new AttributeExtractor<DescriptionAttribute>();
            Assert.Equal("type", extractor.ExtractAttachedAttributeFromObject(new Described()).Description);
            Assert.Equal("property", extractor.ExtractAttachedAttributeFromProperty(new Described(), "Tagged").Description);
            // The plural lookup gives an empty result for a property without the attribute, where
            // the single lookup below throws.
            Assert.Empty(extractor.ExtractAttachedAttributesFromProperty(new Described(), "Plain"));
            Assert.Throws<Exceptional.Exception>(() => extractor.ExtractAttachedAttributeFromObject(new object()));
            Assert.Throws<Exceptional.Exception>(() => extractor.ExtractAttachedAttributeFromObject(null));
            Assert.Throws<Exceptional.Exception>(() => extractor.ExtractAttachedAttributeFromProperty(null, "Tagged"));
            Assert.Throws<Exceptional.Exception>(() => extractor.ExtractAttachedAttributeFromProperty(new Described(), "Plain"));
            Assert.Throws<Exceptional.Exception>(() => extractor.ExtractAttachedAttributeFromProperty(new Described(), "Missing"));
            Assert.Throws<Exceptional.Exception>(() => new AttributeExtractor<TagAttribute>().ExtractAttachedAttributeFromProperty(new Described(), "Twice"));
        }
    }
}
