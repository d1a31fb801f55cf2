namespace RALMEDEX.Utilities.DotNetProgrammingConstructs
{
    using RALMEDEX.Utilities.Properties;

    /// <summary>
    /// Enables a specialization of the Property class for Int values than must be Power of 2 values.
    /// (ie 2, 4, 8, 16, 32 etc).
    /// </summary>
    public class PowerOfTwoIntProperty
        : Property<int>
    {
        /// <summary>
        /// Used to determine if a specific value is a valid value for the propert.y
        /// Power of 2 Int properties this method returns true for values that are 
        /// power of 2.
        /// </summary>
        /// <param name="value">Potential value to test for validity.</param>
        /// <returns>True if the value is valid for the property.</returns>
        public override bool IsValidValue(int value)
        {
            // Any failure while testing is rethrown with the tested value in the message, so
            // callers only ever see Exceptional.Exception from this check.
            try
            {
                return this.IsPowerOf2(value);
            }

            catch (System.Exception e)
            {
                throw new Exceptional.Exception(
                    string.Format(Resources.PowerOfTwoProperty_IsValidValue_UnableToDetermineValidityString,
                    value.ToString()), e);
            }
        }

        /// <summary>
        /// Used to determine if a specific value is a power of 2.
        /// </summary>
        private bool IsPowerOf2(int value)
        {
            try
            {
                // test to see if the passed loop streaming buffer count is
                // power of 2
                int temp = value;
                // Zero and negative values never enter the loop and are reported as not a power of
                // two.
                while (temp > 0)
                {
                    // Shifting right halves temp until it reaches 2. For example 8 gives 4 and
                    // then 2, which is true, while 12 gives 6 and then 3, which is odd and false.
                    if (2 == temp)
                    {
                        return true;
                    }

                    // An odd value above 2 has a set low bit, so it cannot be a power of two. This
                    // test also makes 1 return false.
                    if ((temp & 1) != 0)
                    {
                        return false;
                    }

                    temp >>= 1;
                }

                return false;
            }

            catch (System.Exception e)
            {
                throw new Exceptional.Exception(
                    string.Format(Resources.PowerOfTwoProperty_IsPowerOf2_UnableToDeterminePowerOf2nessString,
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
                // The text always says the value is not a power of two, even when it is one, so
                // call this only after IsValidValue has failed.
                return string.Format(Resources.PowerOfTwoProperty_GetInvalidValueDescription_ProposedValueIsNotPowerOf2String, value.ToString());
            }

            catch (System.Exception e)
            {
                throw new Exceptional.Exception(Resources.PowerOfTwoProperty_GetInvalidValueDescription_UnableToGetDescriptionString, e);
            }
        }

        /// <summary>
        /// Initializing Constructor
        /// </summary>
        /// <param name="initialValue">Initial value for the property.</param>
        public PowerOfTwoIntProperty(int initialValue)
            : base(initialValue, true)
        {
            // The base constructor has already stored initialValue as initialized, so this check
            // rejects it after the fact. An invalid value surfaces as a ConstructionException
            // wrapping the InvalidValueException.
            try
            {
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
        public PowerOfTwoIntProperty()
            : base(0, false)
        { }
    }
}
