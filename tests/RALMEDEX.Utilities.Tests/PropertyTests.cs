/*
 * Tests for the generic value-property wrappers: reading an unset value, range-restricted int and
 * double properties, and power-of-two int properties. A failed read or assignment surfaces as an
 * Exceptional.Exception whose InnerException carries the specific reason, and a rejected
 * assignment leaves the previous value in place. Invalid constructor arguments raise
 * Property<int>.ConstructionException instead.
 */
using System;
using System.Linq;
using RALMEDEX.Utilities.DotNetProgrammingConstructs;
using Xunit;

namespace RALMEDEX.Utilities.Tests
{
    public class PropertyTests
    {
        /// <summary>
        /// Flattens the exception and its inner exceptions into one log text, so asserts can find
        /// details that sit only in an inner message.
        /// </summary>
        private static string TreeText(Exception ex)
        {
            return Exceptional.GenerateLogMessageFromExceptionTree(ex);
        }

        [Fact]
        public void UninitializedPropertyNamesItselfWhenRead()
        {
            var property = new Property<double>("X", 0, false);
            // The outer message names the property in quotes, and the reason is carried by the
            // inner NotInitializedException.
            var ex = Assert.Throws<Exceptional.Exception>(() => property.Value);
            Assert.Contains("\"X\"", ex.Message);
            Assert.IsType<Property<double>.NotInitializedException>(ex.InnerException);
            Assert.Equal("Property value not initialized.", ex.InnerException.Message);

            property.Value = 2.5;
            Assert.Equal(2.5, property.Value);
            // UnInitialize returns the property to the unset state, so reading it fails again
            // exactly as before the first assignment.
            property.UnInitialize();
            Assert.Throws<Exceptional.Exception>(() => property.Value);
        }

        [Fact]
        public void RangeRestrictedIntPropertyRejectsValuesOutsideItsInclusiveRange()
        {
            var property = new RangeRestrictedIntProperty(1, 10);
            property.Value = 10;
            // The range is inclusive: 10 is accepted, while 11 is rejected and the stored 10
            // survives.
            var ex = Assert.Throws<Exceptional.Exception>(() => property.Value = 11);
            Assert.IsType<Property<int>.InvalidValueException>(ex.InnerException);
            Assert.Contains("greater than max value", TreeText(ex));
            Assert.Contains("'11'", TreeText(ex));
            Assert.Contains("'10'", TreeText(ex));
            Assert.Equal(10, property.Value);
            Assert.Contains("less than min value '1'", Assert.Throws<Exceptional.Exception>(() => property.Value = 0).InnerException.Message);

            // Constructing with min 5 above max 1 fails, and the ConstructionException wraps the
            // specific InvalidRangeException.
            var inverted = Assert.Throws<Property<int>.ConstructionException>(() => new RangeRestrictedIntProperty(5, 1));
            Assert.IsType<RangeRestrictedIntProperty.InvalidRangeException>(inverted.InnerException);
            Assert.Throws<Property<int>.ConstructionException>(() => new RangeRestrictedIntProperty(1, 10, 20, false));
        }

        [Fact]
        public void RangeRestrictedDoublePropertyDescribesRejectedDoubles()
        {
            var property = new RangeRestrictedDoubleProperty(0.0, 10.0);
            var ex = Assert.Throws<Exceptional.Exception>(() => property.Value = 12.5);
            Assert.Contains("greater than maximum", ex.InnerException.Message);
            Assert.Contains("\"12.5\"", ex.InnerException.Message);
            Assert.Contains("\"10\"", ex.InnerException.Message);
            Assert.Contains("less than minimum", Assert.Throws<Exceptional.Exception>(() => property.Value = -0.5).InnerException.Message);
            // NaN is rejected too, and since no assignment ever succeeded the property is still
            // uninitialized.
            Assert.Throws<Exceptional.Exception>(() => property.Value = double.NaN);
            Assert.False(property.IsInitialized);
        }

        [Fact]
        public void PowerOfTwoIntPropertyAcceptsOnlyPowersOfTwo()
        {
            var property = new PowerOfTwoIntProperty();
            // Negatives, 0 and 1 are all refused, and so are 3 and 12, leaving 2, 4 and 1024.
            Assert.Equal(new[] { 2, 4, 1024 }, new[] { -4, 0, 1, 2, 3, 4, 12, 1024 }.Where(property.IsValidValue));
            property.Value = 8;
            var ex = Assert.Throws<Exceptional.Exception>(() => property.Value = 12);
            Assert.Equal("'12' is not a valid power of 2 number.", ex.InnerException.Message);
            Assert.Equal(8, property.Value);
            // A constructor argument that is not a power of two, such as 6, fails construction.
            Assert.Throws<Property<int>.ConstructionException>(() => new PowerOfTwoIntProperty(6));
        }
    }
}
