using System;
using System.Collections.Generic;

namespace RALMEDEX.Utilities
{
    /// <summary>
    /// Coding strategy implementation that facilitates the association between possible run-time values of an enumeration
    /// and the attribute assigned to each value in the enumeration definition.
    /// </summary>
    /// <typeparam name="TargetType">the attribute target type</typeparam>
    /// <typeparam name="AttributeType">the attribute type</typeparam>
    /// <typeparam name="AttributeValueType">the key field of the attribute that should be extracted for lookup and such</typeparam>
    public class AttributeCoder<TargetType, AttributeType, AttributeValueType> : Exceptional
    {
        #region public delegate

        /// <summary>
        /// Responsible for providing the interface for method that implements the attribute value equality algorithm.
        /// </summary>
        /// <param name="value1">the first value for comparison</param>
        /// <param name="value2">the second value for comparison</param>
        /// <returns>true if the values are equal, false otherwise</returns>
        public delegate bool AttributeValueEqualityComparisonMethod(AttributeValueType value1, AttributeValueType value2);
        #endregion //public delegate

        #region public delegate
        /// <summary>
        /// Responsible for providing the interface for methods that implement the extraction
        /// of the key field from the attribute
        /// </summary>
        /// <param name="attribute">the  attribute</param>
        /// <returns>the attribute value of interest</returns>
        public delegate AttributeValueType AttributeValueExtractionMethod(AttributeType attribute);
        #endregion //public delegate

        #region private field
        /// <summary>
        /// Maintains a reference to the function used by the coder to extract a specific value
        /// from the attribute of interest
        /// </summary>
        private readonly AttributeValueExtractionMethod extractAttributeValue;

        /// <summary>
        /// Maintains a reference to the function used by the class to determine whether one 
        /// attribute value is equal to the other
        /// </summary>
        private readonly AttributeValueEqualityComparisonMethod areAttributeValuesEqual;
        #endregion //private field

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="attributeValueExtractionMethod">the method to use to extract the attribute value of interest
        /// from the attribute</param>
        /// <param name="attributeValueEqualityComparisonMethod">the method to use to compare one
        /// attribute value against the other; used in '<see cref="AttributeCoder&lt;TargetType,AttributeType,AttributeValueType&gt;"/>.DehashAttributeValue'
        /// calls to determine whether the target type of the hash should be added to the returned list</param>
        public AttributeCoder(AttributeValueExtractionMethod attributeValueExtractionMethod, AttributeValueEqualityComparisonMethod attributeValueEqualityComparisonMethod = null)
            : base()
        {
            try
            {
                // A missing extraction method is rejected, but the outer catch rewraps it. Callers
                // see the construction-failure exception with this one as its inner exception.
                if (null == attributeValueExtractionMethod)
                {
                    throw new Exceptional.Exception(Properties.Resources.AttributeCoder_AttributeCoder_NullAttributeValueExtractionMethodReferenceString);
                }
                else
                {
                    this.extractAttributeValue = attributeValueExtractionMethod;
                }

                // Left null when no comparer is given, and DehashAttributeValue then falls back to
                // Equals on the extracted values.
                if (attributeValueEqualityComparisonMethod != null)
                {
                    this.areAttributeValuesEqual = attributeValueEqualityComparisonMethod;
                }
            }
            catch (Exception e)
            {
                throw new Exceptional.Exception(String.Format(Properties.Resources.Generic_EncounteredProblemConstructingClassString, this.GetType().FullName), e);
            }
            return;
        }
        #endregion //Constructor

        #region decoding methods
        /// <summary>
        /// Defines a method that can be used to decode the target, returning the
        /// single, top-most attribute value as defined by the 'AttributeType.'
        /// </summary>
        /// <param name="target">the target for the decode operation</param>
        /// <returns>the single, top-most value of the given attribute type</returns>
        public AttributeValueType DecodeAttributeValue(TargetType target)
        {
            try
            {
                // The value returned is the first element of the array reflection gives for the
                // member.
                List<AttributeValueType> attributeValues = this.DecodeAttributeValues(target);
                if (0 < attributeValues.Count)
                {
                    return attributeValues[0];
                }
                else
                {
                    // A member carrying none of the attribute type is an error here, not a
                    // default. The throw is rewrapped by the catch below.
                    throw new Exceptional.Exception(Properties.Resources.AttributeCoder_NoTypeAttributesFoundOnTargetString);
                }
            }
            catch (Exception e)
            {
                throw new Exceptional.Exception(Properties.Resources.AttributeCoder_DecodeAttributeExceptionString, e);
            }
        }

        /// <summary>
        /// Defines a method that returns all the attribute values assigned to the target
        /// </summary>
        /// <param name="target">the target to decode attribute values from</param>
        /// <returns>the possibly empty list of attribute values found on the target</returns>
        public List<AttributeValueType> DecodeAttributeValues(TargetType target)
        {
            try
            {
                // The member is looked up by the name ToString produces, so the target must be a
                // single named enumeration member. An undefined numeric value or a combined flags
                // value has no field of that name, so GetField returns null and the call fails
                // with NullReferenceException, rewrapped below. Attributes are read with inherit
                // set to false.
                AttributeType[] attributes = target.GetType().GetField(target.ToString()).GetCustomAttributes(typeof(AttributeType), false) as AttributeType[];
                var returnValue = new List<AttributeValueType>();
                for (int i = 0; i < attributes.Length; i++)
                {
                    returnValue.Add(this.extractAttributeValue.Invoke(attributes[i]));
                }
                return returnValue;
            }
            catch (System.Exception e)
            {
                throw new Exceptional.Exception(Properties.Resources.AttributeCoder_DecodeAttributesExceptionString, e);
            }
        }
        #endregion //decoding methods

        #region encoding methods
        /// <summary>
        /// Defines a method that can be used to find the target that was assigned the given attribute value.
        /// </summary>
        /// <param name="attributeValue">the single value of the given attribute</param>
        /// <returns>the type of the target this value was assigned to, if found</returns>
        public TargetType EncodeAttributeValue(AttributeValueType attributeValue)
        {
            try
            {
                // Zero matches already throw inside DehashAttributeValue. This check adds the case
                // of two or more members sharing the value.
                List<TargetType> result = this.DehashAttributeValue(attributeValue);
                // protect thee from multiple targets with the same attribute
                if (1 != result.Count)
                {
                    throw new Exceptional.Exception(Properties.Resources.AttributeCoder_UnableToFindTargetTypeMappingString);
                }
                return result[0];
            }
            catch (Exception e)
            {
                throw new Exceptional.Exception(Properties.Resources.AttributeCoder_EncodeAttributeExceptionString, e);
            }
        }

        /// <summary>
        /// Defines a method that returns all the targets that are assigned the given attribute value in an 
        /// attribute as a list.
        /// </summary>
        /// <param name="attributeValue">the attribute value to look up</param>
        /// <returns>a list of targets that are assigned the given attribute value</returns>
        public List<TargetType> DehashAttributeValue(AttributeValueType attributeValue)
        {
            try
            {
                var matchingTargets = new List<TargetType>();
                // Enum.GetValues requires TargetType to be an enumeration. Every member is
                // decoded, and DecodeAttributeValue throws for a member without the attribute, so
                // one untagged member makes every lookup fail.
                foreach (TargetType enumerationRunTimeValue in Enum.GetValues(typeof(TargetType)))
                {
                    // Only the first attribute value of each member takes part in the match. A
                    // custom comparer is called with the member's value first and the looked-up
                    // value second.
                    var specifiedAttributeValue = this.DecodeAttributeValue(enumerationRunTimeValue);
                    // if an equality comparison mechanism was specified by the coder creator, apply it ...
                    if (this.areAttributeValuesEqual != null
                        ? this.areAttributeValuesEqual.Invoke(specifiedAttributeValue, attributeValue)
                        : specifiedAttributeValue.Equals(attributeValue))
                    {
                        matchingTargets.Add(enumerationRunTimeValue);
                    }
                }
                // An empty result is thrown as an error, so callers never receive an empty list.
                if (0 < matchingTargets.Count)
                {
                    return matchingTargets;
                }
                else
                {
                    throw new Exceptional.Exception(Properties.Resources.AttributeCoder_DehashAttributeValue_UnableToMatchAttributeValueWithTargetString);
                }
            }
            catch (Exception e)
            {
                throw new Exceptional.Exception(Properties.Resources.AttributeCoder_DehashAttributeValue_DehashAttributeValueExceptionString, e);
            }
        }
        #endregion //encoding methods
    }
}
