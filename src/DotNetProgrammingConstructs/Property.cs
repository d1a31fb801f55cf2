namespace RALMEDEX.Utilities.DotNetProgrammingConstructs
{
    using System;
    using RALMEDEX.Utilities.Properties;
    
    /// <summary>
    /// Represents a property.
    /// </summary>
    public class Property<Type>
        : Exceptional
    {
        /// <summary>
        /// Actual value.
        /// </summary>
        private Type _Value;

        /// <summary>
        /// Indicates whether the property has been given a value.
        /// </summary>
        private bool _isValueInitialized = false;

        /// <summary>
        /// Holds property name for error messages etc.
        /// </summary>
        private string _name;

        /// <summary>
        /// Reads throw until a value has been set through the constructor or the setter. The error
        /// text includes the quoted name only when one was given.
        /// </summary>
        public Type Value
        {
            get
            {
                try
                {
                    if (this._isValueInitialized == false)
                    {
                        // This is caught just below and rethrown wrapped, so callers see
                        // Exceptional.Exception with NotInitializedException as the inner
                        // exception.
                        throw new NotInitializedException(Resources.Property_Value_NotInitializedString);
                    }

                    return this._Value;
                }

                catch (System.Exception e)
                {
                    // Adding property name to error message if it was provided.

                    throw new Exceptional.Exception(
                        string.Format(Resources.Property_Value_CouldNotGetValueString,
                        string.IsNullOrEmpty(this._name) == false ? 
                        "\"" + this._name + "\" " : ""), e);
                }
            }

            set
            {
                try
                {
                    // Validation comes first, so a rejected value leaves both the stored value and
                    // the initialized flag unchanged.
                    if (this.IsValidValue(value) == false)
                    {
                        throw new InvalidValueException(this.GetInvalidValueDescription(value));
                    }

                    this._Value = value;
                    // The flag is set only after the store, so a value that fails validation never
                    // makes the property readable.
                    this._isValueInitialized = true;
                }

                catch (System.Exception e)
                {
                    // Adding property name to error message if it was provided.

                    throw new Exceptional.Exception(
                        string.Format(Resources.Property_Value_CouldNotSetValueString,
                        string.IsNullOrEmpty(this._name) == false ?
                        "\"" + this._name + "\" " : ""), e);
                }
            }
        }

        /// <summary>
        /// Returns a log of whether the property has been initialized with a value.
        /// </summary>
        public bool IsValueInitialized
        {
            get
            {
                return this._isValueInitialized;
            }
        }

        /// <summary>
        /// Used to determine if a specific value is a valid value for the propert.
        /// </summary>
        /// <param name="value">Potential value to test for validity.</param>
        /// <returns>True if the value is valid for the property.</returns>
        public virtual bool IsValidValue(Type value)
        {
            return true;
        }

        /// <summary>
        /// This returns the same flag as IsValueInitialized.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return this._isValueInitialized;
            }
        }

        /// <summary>
        /// Only the flag is cleared. The old value stays stored, Value reads throw again, and
        /// ToString still shows the old value.
        /// </summary>
        public void UnInitialize()
        {
            this._isValueInitialized = false;
        }


        /// <summary>
        /// Called by the client to retreive a description of why a specific value is or is not valid for a property,
        /// and why the class has not been set to that value.
        /// </summary>
        /// <param name="value">Potential value.</param>
        /// <returns>A description as to why the value was accepted or not.</returns>
        public virtual string GetInvalidValueDescription(Type value)
        {
            try
            {
                // A null value is shown with the localized null text rather than in quotes.
                // Without a name, the first placeholder is empty.
                return string.Format(Resources.Property_GetInvalidValueDescription_CouldNotSetToValueString,
                    string.IsNullOrEmpty(this._name) == false ? "\"" + this._name + "\"" : "",
                    value != null ? "\"" + value.ToString() + "\"" : Resources.Generic_NullIndicatorString);
            }

            catch (System.Exception e)
            {
                throw new Exceptional.Exception(Resources.Property_GetInvalidValueDescription_GetDescriptionFailedString, e);                
            }
        }

        /// <summary>
        /// Initializing Constructor.
        /// </summary>
        /// <param name="initialValue">Initial value for the property.</param>
        /// <param name="isInitialized">Indicates whether the property should be initialized.</param>
        public Property(string name, Type initialValue, bool isInitialized)
        {
            // The constructor does not validate initialValue, because IsValidValue is virtual and
            // derived classes check it themselves after their own setup.
            try
            {
                // Name for error messages etc.
                this._name = name;

                this._Value = initialValue;
                this._isValueInitialized = isInitialized;
            }

            catch (System.Exception e)
            {
                throw new ConstructionException(
                    string.Format(Resources.Generic_EncounteredProblemConstructingClassString, this.GetType().FullName), e);
            }
        }


        /// <summary>
        /// Initializing Constructor.
        /// </summary>
        /// <param name="initialValue">Initial value for the property.</param>
        /// <param name="isInitialized">Indicates whether the property should be initialized.</param>
        public Property(Type initialValue, bool isInitialized)
            : this(null, initialValue, isInitialized)
        {
            
        }

        /// <summary>
        /// If _Value is a null reference, ToString throws and the base type's text is returned
        /// instead.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return this._Value.ToString();
            }

            catch (System.Exception)
            {
                return base.ToString();
            }
        }

        #region Exceptions

        /// <summary>
        /// Encapsulates an exception that occured in a constructor.
        /// </summary>
        public class ConstructionException
            : System.Exception
        {
            /// <summary>
            /// Constructor.
            /// </summary>
            public ConstructionException()
            { }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="msg">Error messages.</param>
            public ConstructionException(string msg)
                : base(msg)
            { }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="msg">Error messages.</param>
            /// <param name="innerEx">Inner exception.</param>
            public ConstructionException(string msg, System.Exception innerEx)
                : base(msg, innerEx)
            { }
        };

        public class InvalidValueException
            : System.Exception
        {
            public InvalidValueException()
            { }

            public InvalidValueException(string msg)
                : base(msg)
            { }

            public InvalidValueException(string msg, System.Exception innerEx)
                : base(msg, innerEx)
            { }
        };

        public class NotInitializedException
            : System.Exception
        {
            public NotInitializedException()
            { }

            public NotInitializedException(string msg)
                : base(msg)
            { }

            public NotInitializedException(string msg, System.Exception innerEx)
                : base(msg, innerEx)
            { }
        }


        #endregion
    }
}
