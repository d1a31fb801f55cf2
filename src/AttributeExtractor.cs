using System;
using System.Collections.Generic;
using System.Reflection;

namespace RALMEDEX.Utilities
{
    /// <summary>
    /// provides stock attribute extraction functionality
    /// </summary>
    /// <typeparam name="AttributeType">the kind of attribute of interest</typeparam>
    public class AttributeExtractor<AttributeType> : Exceptional
    {
        /// <summary>
        /// Searches the assigned attribute on the specified target for the specified attribute
        /// and throws an exception if the attribute is not found.
        /// </summary>
        /// <param name="target">the object that should have the attribute assigned to it</param>
        /// <returns>the attribute of interest found</returns>
        public AttributeType ExtractAttachedAttributeFromObject(object target)
        {
            try
            {
                // Attributes are read from the target's runtime type itself, not from its fields
                // or members. Inherit is false, so attributes on base classes are not seen. A null
                // target fails here with NullReferenceException and shows as <<NULL>> in the
                // wrapping message.
                var attributes = target.GetType().GetCustomAttributes(typeof(AttributeType), false) as AttributeType[];
                // Exactly one attribute is required; none and several are both errors.
                if (1 > attributes.Length)
                {
                    throw new Exceptional.Exception("attempted to extract non-existent \"" + typeof(AttributeType).ToString() + "\" attribute");
                }
                else if (1 < attributes.Length)
                {
                    throw new Exceptional.Exception("attempted to extract \"" + typeof(AttributeType).ToString() + "\" attribute from object decorated with multiple attributes; there should be only one");
                }
                return attributes[0];
            }
            catch (System.Exception e)
            {
                throw new Exceptional.Exception("encountered problem extracting attached \"" + typeof(AttributeType).ToString() + "\"attribute value from object " + (target != null ? "\"" + target.ToString() + "\"" : "<<NULL>>"), e);
            }
        }

        /// <summary>
        /// Searches the assigned attribute on the specified property and returns the list of attributes
        /// of the attribute type found on it
        /// </summary>
        /// <param name="propertyContainer">reference to the object that should contain (meaning, have properties referencing)
        /// the given label</param>
        /// <param name="propertyName">the name of the property to search for attached tag attribute values</param>
        /// <returns>the possibly empty list of attributes found on the property</returns>
        public List<AttributeType> ExtractAttachedAttributesFromProperty(object propertyContainer, string propertyName)
        {
            try
            {
                if (null == propertyContainer)
                {
                    throw new ArgumentNullException("cannot extract property from null property container reference");
                }
                else if (string.IsNullOrEmpty(propertyName))
                {
                    throw new ArgumentException("cannot extract property with null/empty string name");
                }

                try
                {
                    // GetProperty returns null for a name the runtime type lacks, and the
                    // resulting NullReferenceException is reported as "attribute does not exist".
                    // A property without the attribute gives an empty list, not an error.
                    AttributeType[] attributes = (propertyContainer.GetType().GetProperty(propertyName).GetCustomAttributes(typeof(AttributeType), false) as AttributeType[]);
                    return new List<AttributeType>(attributes);
                }
                catch (NullReferenceException)
                {
                    throw new Exceptional.Exception("attribute does not exist");
                }
            }
            catch (System.Exception e)
            {
                throw new Exceptional.Exception("encountered problem extracting attached XML tag attribute values from property " + (propertyName != null ? "\"" + propertyName + "\"" : "<<NULL>>") + " on object " + (propertyContainer != null ? "\"" + propertyContainer.ToString() + "\"" : "<<NULL>>"), e);
            }
        }

        /// <summary>
        /// Searches the specified property for the specified attribute
        /// and throws an exception if the attribute is not found.
        /// </summary>
        /// <param name="propertyContainer">reference to the object that should contain the property
        /// with a tag label of the specified string</param>
        /// <param name="propertyName">the name of the property with attached attribute</param>
        /// <returns>the attribute of interest found</returns>
        public AttributeType ExtractAttachedAttributeFromProperty(object propertyContainer, string propertyName)
        {
            try
            {
                if (null == propertyContainer)
                {
                    throw new ArgumentNullException("cannot extract property from null property container reference");
                }
                else if (string.IsNullOrEmpty(propertyName))
                {
                    throw new ArgumentException("cannot extract property with null/empty string name");
                }

                // Failures from this call arrive already wrapped, so the exception chain holds
                // both methods' messages. Because of the argument checks above, null or empty
                // input fails with this method's message before the inner call.
                List<AttributeType> attributes = ExtractAttachedAttributesFromProperty(propertyContainer, propertyName);
                if (1 > attributes.Count)
                {
                    throw new Exceptional.Exception("attempted to extract non-existent \"" + typeof(AttributeType).ToString() + "\" attribute");
                }
                else if (1 < attributes.Count)
                {
                    throw new Exceptional.Exception("attempted to extract \"" + typeof(AttributeType).ToString() + "\" attribute from object decorated with multiple attributes; there should be only one");
                }
                return attributes[0];
            }
            catch (System.Exception e)
            {
                throw new Exceptional.Exception("encountered problem extracting attached XML tag attribute value from property " + (propertyName != null ? "\"" + propertyName + "\"" : "<<NULL>>") + " on object " + (propertyContainer != null ? "\"" + propertyContainer.ToString() + "\"" : "<<NULL>>"), e);
            }
        }
    }
}
