namespace RALMEDEX.Utilities.DotNetProgrammingConstructs
{
    using RALMEDEX.Utilities.Properties;

    /// <summary>
    /// Enables a specialization of the Property class for Double values having
    /// upper and lower range restrictions.
    /// </summary>
    public class RangeRestrictedDoubleProperty
        : Property<double>
    {
        /// <summary>
        /// Used to determine if a specific value is a valid value for the propert.y
        /// Range restricted properties return true for values within the range.
        /// </summary>
        /// <param name="value">Potential value to test for validity.</param>
        /// <returns>True if the value is valid for the property.</returns>
        public override bool IsValidValue(double value)
        {
            try
            {
                // Both bounds are inclusive, and the Value setter runs this check. A NaN value
                // fails both comparisons and is rejected. Reading either bound before the
                // constructor sets it throws, and that is rethrown here.
                return value >= this.MinimumValue && value <= this.MaximumValue;
            }

            catch (System.Exception e)
            {
                throw new Exceptional.Exception(
                    string.Format(Resources.RangeRestrictedDoubleProperty_IsValidValue_UnableToDetermineValidityString,
                    value.ToString()), e);
            }
        }

        /// <summary>
        /// Called by the client to retreive a description of why a specific value is or is not valid for a property,
        /// and why the class has not been set to that value.
        /// </summary>
        /// <param name="value">Potential value.</param>
        /// <returns>A description as to why the value was accepted or not.</returns>
        public override string GetInvalidValueDescription(double value)
        {
            try
            {
                if (value < this.MinimumValue)
                {
                    return string.Format(Resources.RangeRestrictedDoubleProperty_GetInvalidValueDescription_MinimumDescriptionString,
                        value.ToString(), this.MinimumValue.ToString());
                }

                else if (value > this.MaximumValue)
                {
                    return string.Format(Resources.RangeRestrictedDoubleProperty_GetInvalidValueDescription_MaximumDescriptionString,
                        value.ToString(), this.MaximumValue.ToString());
                }

                else
                {
                    return string.Format(Resources.RangeRestrictedDoubleProperty_GetInvalidValueDescription_ValidValueDescriptionString, value.ToString());
                }
            }

            catch (System.Exception e)
            {
                throw new Exceptional.Exception(
                    string.Format(Resources.RangeRestrictedDoubleProperty_GetInvalidValueDescription_GetDescriptionFailedString, value.ToString()), e);
            }
        }

        /// <summary>
        /// The bound is kept in an inner Property, so reading it before it has been assigned
        /// throws.
        /// </summary>
        public double MinimumValue
        {
            get
            {
                try
                {
                    return this._MinimumValue.Value;
                }

                catch (System.Exception e)
                {
                    throw new Exceptional.Exception(Resources.RangeRestrictedDoubleProperty_MinimumValue_GetValueFailedString, e);
                }
            }

            // The setter does not compare against MaximumValue, so only the constructors enforce
            // that the minimum is not above the maximum.
            set
            {
                try
                {
                    this._MinimumValue.Value = value;
                }

                catch (System.Exception e)
                {
                    throw new Exceptional.Exception(Resources.RangeRestrictedDoubleProperty_MinimumValue_SetValueFailedString, e);
                }
            }
        }
        
        public double MaximumValue
        {
            get
            {
                try
                {
                    return this._MaximumValue.Value;
                }

                catch (System.Exception e)
                {
                    throw new Exceptional.Exception(Resources.RangeRestrictedDoubleProperty_MaximumValue_GetValueFailedString, e);
                }
            }

            // The setter does not compare against MinimumValue, so a later assignment can leave
            // the range inverted.
            set
            {
                try
                {
                    this._MaximumValue.Value = value;
                }

                catch (System.Exception e)
                {
                    throw new Exceptional.Exception(Resources.RangeRestrictedDoubleProperty_MaximumValue_SetValueFailedString, e);
                }
            }
        }

        /// <summary>
        /// Minimum value as given in the constructor.
        /// </summary>
        private Property<double> _MinimumValue = new Property<double>(0.0, false);

        /// <summary>
        /// Maximum value as given in the constructor.
        /// </summary>
        private Property<double> _MaximumValue = new Property<double>(0.0, false);

        /// <summary>
        /// Initializing Constructor
        /// </summary>
        /// <param name="initialValue">Initial value for the property.</param>
        public RangeRestrictedDoubleProperty(double minimumValue, double maximumValue, double initialValue, bool isInitialized)
            : base(initialValue, isInitialized)
        {            
            try
            {
                // Equal bounds pass this test and give a one-value range. Any NaN bound also
                // passes, because comparisons with NaN are false.
                if (minimumValue > maximumValue)
                {
                    throw new InvalidRangeException(string.Format(Resources.RangeRestrictedDoubleProperty_MinMustBeLessThanMaxString,
                        minimumValue.ToString(), maximumValue.ToString()));
                }

                // The bounds must be set before IsValidValue runs, because reading an unset bound
                // throws.
                this.MinimumValue = minimumValue;
                this.MaximumValue = maximumValue;

                // The base constructor has already stored initialValue, even when isInitialized is
                // false. It is still checked against the range here.
                if (this.IsValidValue(initialValue) == false)
                {
                    throw new InvalidValueException(this.GetInvalidValueDescription(initialValue));
                }
            }

            catch (System.Exception e)
            {
                throw new ConstructionException(
                    string.Format(Resources.Generic_EncounteredProblemConstructingClassString, this.GetType().FullName), e) ;
            }
        }

        /// <summary>
        /// Constructor.
        /// Value property is not initialized.
        /// </summary>
        public RangeRestrictedDoubleProperty(double minimumValue, double maximumValue)
            : base(0.0, false)
        {
            // The value stays uninitialized until it is assigned, and that assignment is then
            // range-checked.
            try
            {
                if (minimumValue > maximumValue)
                {
                    throw new InvalidRangeException(string.Format(Resources.RangeRestrictedDoubleProperty_MinMustBeLessThanMaxString,
                        minimumValue.ToString(), maximumValue.ToString()));
                }

                this.MinimumValue = minimumValue;
                this.MaximumValue = maximumValue;
            }

            catch (System.Exception e)
            {
                throw new ConstructionException(
                    string.Format(Resources.Generic_EncounteredProblemConstructingClassString, this.GetType().FullName), e) ;
            }
        }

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
