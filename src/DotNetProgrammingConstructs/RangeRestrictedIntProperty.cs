namespace RALMEDEX.Utilities.DotNetProgrammingConstructs
{
    using RALMEDEX.Utilities.Properties;

    /// <summary>
    /// Enables a specialization of the Property class for Int values having
    /// upper and lower range restrictions.
    /// </summary>
    public class RangeRestrictedIntProperty
        : Property<int>
    {
        /// <summary>
        /// Used to determine if a specific value is a valid value for the propert.y
        /// Range restricted properties return true for values within the range.
        /// </summary>
        /// <param name="value">Potential value to test for validity.</param>
        /// <returns>True if the value is valid for the property.</returns>
        public override bool IsValidValue(int value)
        {
            try
            {
                // Both bounds are inclusive. For example, with a minimum of 1 and a maximum of 10,
                // both 1 and 10 are accepted and 11 is rejected.
                return value >= MinimumValue && value <= MaximumValue;
            }

            catch (System.Exception e)
            {
                throw new Exceptional.Exception(
                    string.Format(Resources.RangeRestrictedIntProperty_IsValidValue_UnableToDetermineValidityString,
                    value.ToString()), e);
            }

        }

        /// <summary>
        /// Called by the client to retreive a description of why a specific value is or is not valid for a property,
        /// and why the class has not been set to that value.
        /// </summary>
        /// <param name="value">Potential value.</param>
        /// <returns>A description as to why the value was accepted or not.</returns>
        public override string GetInvalidValueDescription(int value)
        {
            try
            {
                // The minimum is tested first, so each value gets exactly one reason. Values
                // inside the range get the "is a valid value" text.
                if (value < this.MinimumValue)
                {
                    return string.Format(Resources.RangeRestrictedIntProperty_GetInvalidValueDescription_MinimumDescriptionString,
                        value.ToString(), this.MinimumValue.ToString());
                }

                else if (value > this.MaximumValue)
                {
                    return string.Format(Resources.RangeRestrictedIntProperty_GetInvalidValueDescription_MaximumDescriptionString,
                        value.ToString(), this.MaximumValue.ToString());
                }

                return string.Format(Resources.RangeRestrictedIntProperty_GetInvalidValueDescription_ValidValueDescriptionString, value.ToString());
            }

            catch(System.Exception e)
            {
                throw new Exceptional.Exception(
                    string.Format(Resources.RangeRestrictedIntProperty_GetInvalidValueDescription_GetDescriptionFailedString, value.ToString()), e);
            }
        }

        /// <summary>
        /// The bound is kept in an inner Property, so reading it before assignment throws and is
        /// rethrown with this getter's message.
        /// </summary>
        public int MinimumValue
        {
            get
            {
                try
                {
                    return this._MinimumValue.Value;
                }

                catch (System.Exception e)
                {
                    throw new Exceptional.Exception(Resources.RangeRestrictedIntProperty_MinimumValue_GetValueFailedString, e);
                }
            }

            // The setter does not check the value against MaximumValue, so only the constructors
            // guarantee that minimum is not above maximum.
            set
            {
                try
                {
                    this._MinimumValue.Value = value;
                }

                catch (System.Exception e)
                {
                    throw new Exceptional.Exception(Resources.RangeRestrictedIntProperty_MinimumValue_SetValueFailedString, e);
                }
            }
        }
        
        public int MaximumValue
        {
            get
            {
                try
                {
                    return this._MaximumValue.Value;
                }

                catch (System.Exception e)
                {
                    throw new Exceptional.Exception(Resources.RangeRestrictedIntProperty_MaximumValue_GetValueFailedString, e);
                }
            }

            // The setter does not check the value against MinimumValue, so a later assignment can
            // invert the range.
            set
            {
                try
                {
                    this._MaximumValue.Value = value;
                }

                catch (System.Exception e)
                {
                    throw new Exceptional.Exception(Resources.RangeRestrictedIntProperty_MaximumValue_SetValueFailedString, e);
                }
            }
        }

        /// <summary>
        /// Minimum value as given in the constructor.
        /// </summary>
        private Property<int> _MinimumValue = new Property<int>(0, false);

        /// <summary>
        /// Maximum value as given in the constructor.
        /// </summary>
        private Property<int> _MaximumValue = new Property<int>(0, false);

        /// <summary>
        /// Initializing Constructor
        /// </summary>
        /// <param name="minimumValue">Minimum value for the property</param>
        /// <param name="maximumValue">Maximum value for the property.</param>
        /// <param name="initialValue">Initial value for the property.</param>
        /// <param name="isInitialized">Indicates whether the property should be initialized.</param>
        public RangeRestrictedIntProperty(int minimumValue, int maximumValue, int initialValue, bool isInitialized)
            : base(initialValue, isInitialized)
        {
            try
            {
                // Equal bounds are accepted. Only a minimum strictly greater than the maximum is
                // rejected, and that is wrapped as a ConstructionException.
                if (minimumValue > maximumValue)
                {
                    throw new InvalidRangeException(string.Format(Resources.RangeRestrictedIntProperty_MinMustBeLessThanMaxString,
                        minimumValue.ToString(), maximumValue.ToString()));
                }

                // The bounds are assigned before validation because IsValidValue reads them, and
                // an unset bound would throw.
                this.MinimumValue = minimumValue;
                this.MaximumValue = maximumValue;

                // The base constructor has already stored initialValue, so the value is validated
                // here even when isInitialized is false.
                if (this.IsValidValue(initialValue) == false)
                {
                    throw new InvalidValueException(this.GetInvalidValueDescription(initialValue));
                }
            }

            catch (System.Exception e)
            {
                throw new ConstructionException(
                    string.Format(Resources.Generic_EncounteredProblemConstructingClassString, this.GetType().FullName), e);
            }
        }

        /// <summary>
        /// Constructor.
        /// Value property is not initialized.
        /// </summary>
        /// <param name="minimumValue">Minimum value for the property</param>
        /// <param name="maximumValue">Maximum value for the property.</param>
        public RangeRestrictedIntProperty(int minimumValue, int maximumValue)
            : base(0, false)
        {
            // This leaves the value uninitialized, so reading Value throws until it is assigned.
            try
            {
                if (minimumValue > maximumValue)
                {
                    throw new InvalidRangeException(string.Format(Resources.RangeRestrictedIntProperty_MinMustBeLessThanMaxString,
                        minimumValue.ToString(), maximumValue.ToString()));
                }

                this.MinimumValue = minimumValue;
                this.MaximumValue = maximumValue;
            }

            catch (System.Exception e)
            {
                throw new ConstructionException(
                    string.Format(Resources.Generic_EncounteredProblemConstructingClassString, this.GetType().FullName), e);
            }
        }

        /// <summary>
        /// Constructor.
        /// Value property is initialized.
        /// </summary>
        /// <param name="initialValue">Initial value for the property.</param>
        public RangeRestrictedIntProperty(int initialValue)
            : this(int.MinValue, int.MaxValue, initialValue, true)
        { }

        /// <summary>
        /// Exception that indicates that something went wrong.
        /// </summary>
        public class InvalidRangeException
            : System.Exception
        {
            public InvalidRangeException()
            { }

            public InvalidRangeException(string msg)
                : base(msg)
            { }

            public InvalidRangeException(string msg, System.Exception innerEx)
                : base(msg, innerEx)
            { }
        };
    }
}
