using System;
using System.Linq;

namespace RALMEDEX.Utilities
{
    /// <summary>
    /// Provides a means to obtain the averages of data within a given time window from a
    /// supplied array of data
    /// </summary>
    public class DataWindowAverager : Exceptional
    {
        #region public exception class

        /// <summary>
        /// Signals that no such window exist within supplied arrays
        /// </summary>
        public class WindowDoesNotExistException : ApplicationException
        {
            /// <summary>
            /// Class constructor.
            /// </summary>
            public WindowDoesNotExistException()
                : base()
            {
                return;
            }

            /// <summary>
            /// Class constructor.
            /// </summary>
            /// <param name="msg">exception message as text</param>
            public WindowDoesNotExistException(string msg)
                : base(msg)
            {
                return;
            }

            /// <summary>
            /// Class constructor.
            /// </summary>
            /// <param name="msg">exception message as text</param>
            /// <param name="innerEx">inner exception of interest</param>
            public WindowDoesNotExistException(string msg, Exception innerEx)
                : base(msg, innerEx)
            {
                return;
            }
        }
        #endregion //public exception class

        #region publically accessible methods
        /// <summary>
        /// Constructs an averaging mechanism suitable for extracting averages from supplied arrays
        /// </summary>
        /// <param name="beginTimeSec">the beginning of the time region for averaging in seconds</param>
        /// <param name="endTimeSec">the end of the time region for averaging in seconds</param>
        /// <param name="preTriggerTimeSec">the pre-trigger time for calculation of the averaging positions; if a recording has a -10 second pre-trigger time set, values averaged
        /// from 0 to 2.2 seconds would entail this value being -10 to ensure the correct region was averaged in the window</param>
        /// <param name="sampleRateHz">the data sample rate in Hz</param>
        /// <param name="defaultValue">the value assumed if GetAverage is called before DetermineWindowAverage</param>
        public DataWindowAverager(double beginTimeSec, double endTimeSec, double preTriggerTimeSec, double sampleRateHz, short defaultValue)
        {
            try
            {
                // Values are not checked here, so an unusable window only shows up when an average
                // is requested.
                this.BeginTimeSec = beginTimeSec;
                this.EndTimeSec = endTimeSec;
                this.PreTriggerTimeSec = preTriggerTimeSec;
                this.SampleRateHz = sampleRateHz;
                this.DefaultValue = defaultValue;
            }
            catch (Exception e)
            {
                throw new Exceptional.Exception("encountered problem constructing " + this.GetType().FullName, e);
            }
            return;
        }

        /// <summary>
        /// Determines the average value in the specified region of the given array
        /// </summary>
        /// <param name="windowValues">the values in which the average is to be determined</param>
        /// <returns>the average of the data within the specified window</returns>
        public short
            DetermineWindowAverage(short[] windowValues)
        {
            try
            {
                // Both window ends are included: 0 s to 2 s at 100 Hz is 201 samples.
                UInt64 arrayElementCount = (UInt64)((this.EndTimeSec - this.BeginTimeSec) * this.SampleRateHz) + 1; // +1 because every sample counts ...
                // Enumerable.Average has no short overload, so the window is copied into doubles
                // first.
                var averagedValues = new double[arrayElementCount];
                // have to compensate for pre-trigger timing ...
                Int64 arrayIndexOffset = (Int64)((this.BeginTimeSec - this.PreTriggerTimeSec) * this.SampleRateHz);
                // since UInt64 is being used to index the arrays, it can never hold a negative number ...
                if (0 > arrayIndexOffset)
                {
                    // Example: pre-trigger -10 s with begin -11 s at 100 Hz gives an offset of
                    // -100, which is rejected here. The window has to start at or after the first
                    // sample.
                    throw new WindowDoesNotExistException("the specified averaging window (" + this.BeginTimeSec.ToString() + "s to " + this.EndTimeSec.ToString() + "s) does not exist in the specified data set");
                }

                try
                {
                    // The index is window position plus offset. Pre-trigger -10 s and begin 0 s at
                    // 100 Hz give offset 1000, so a 0 s to 2 s window reads elements 1000 to 1200.
                    for (UInt64 idxPos = 0; idxPos < arrayElementCount; idxPos++)
                    {
                        // The Int64 round trip lets the signed offset be added to the unsigned
                        // position. The offset is already known to be non-negative here.
                        averagedValues[idxPos] = windowValues[(UInt64)(((Int64)idxPos) + arrayIndexOffset)];
                    }
                    // The cast drops the fraction toward zero, so a mean of -3.7 becomes -3.
                    return (short)(averagedValues.Average());
                }
                catch (IndexOutOfRangeException)
                {
                    // Running past the end of the array is reported as a missing window.
                    throw new WindowDoesNotExistException("the specified averaging window lies outside of the supplied data");
                }
            }
            catch (System.Exception e)
            {
                // Every failure leaves as Exceptional.Exception, including the
                // WindowDoesNotExistException thrown above. Callers that need to tell a missing
                // window apart must inspect InnerException.
                throw new Exceptional.Exception("encountered problem determining window average", e);
            }
        }

        /// <summary>
        /// Determines the average value in the specified region of the given array
        /// </summary>
        /// <param name="windowValues">the values in which the average is to be determined</param>
        /// <returns>the average of the data within the specified window</returns>
        public short DetermineWindowAverage(double[] windowValues)
        {
            // Same window arithmetic as the short overload. The input is double, but the result is
            // still truncated to short.
            try
            {
                UInt64 arrayElementCount = (UInt64)((this.EndTimeSec - this.BeginTimeSec) * this.SampleRateHz) + 1; // +1 because every sample counts ...
                var averagedValues = new double[arrayElementCount];
                // have to compensate for pre-trigger timing ...
                Int64 arrayIndexOffset = (Int64)((this.BeginTimeSec - this.PreTriggerTimeSec) * this.SampleRateHz);
                // since UInt64 is being used to index the arrays, it can never hold a negative number ...
                if (0 > arrayIndexOffset)
                {
                    throw new WindowDoesNotExistException("the specified averaging window (" + this.BeginTimeSec.ToString() + "s to " + this.EndTimeSec.ToString() + "s) does not exist in the given data set");
                }

                try
                {
                    for (UInt64 idxPos = 0; idxPos < arrayElementCount; idxPos++)
                    {
                        averagedValues[idxPos] = windowValues[(UInt64)(((Int64)idxPos) + arrayIndexOffset)];
                    }
                    return (short)(averagedValues.Average());
                }
                catch (IndexOutOfRangeException)
                {
                    throw new WindowDoesNotExistException("the specified averaging window lies outside of the supplied data");
                }
            }
            catch (System.Exception e)
            {
                // As in the short overload, a missing window reaches callers only as the inner
                // exception.
                throw new Exceptional.Exception("encountered problem determining window average", e);
            }
        }

        #endregion //public methods

        #region private data members
        /// <summary>
        /// Each backing value is named with this class's full name plus the property name.
        /// </summary>
        private DotNetProgrammingConstructs.Property<double> _BeginTimeSec = new DotNetProgrammingConstructs.Property<double>(typeof(DataWindowAverager).FullName + ".BeginTimeSec", 0, false);
        private DotNetProgrammingConstructs.Property<double> _EndTimeSec = new DotNetProgrammingConstructs.Property<double>(typeof(DataWindowAverager).FullName + ".EndTimeSec", 0, false);
        private DotNetProgrammingConstructs.Property<double> _PreTriggerTimeSec = new DotNetProgrammingConstructs.Property<double>(typeof(DataWindowAverager).FullName + ".PreTriggerTimeSec", 0, false);
        private DotNetProgrammingConstructs.Property<double> _SampleRateHz = new DotNetProgrammingConstructs.Property<double>(typeof(DataWindowAverager).FullName + ".SampleRateHz", 0, false);
        private DotNetProgrammingConstructs.Property<Int16> _DefaultValue = new DotNetProgrammingConstructs.Property<short>(typeof(DataWindowAverager).FullName + ".DefaultValue", 0, false);
        #endregion //private data members

        #region private properties
        /// <summary>
        /// Read/write access to the beginning time for window averaging in seconds
        /// </summary>
        public double BeginTimeSec
        {
            get
            {
                return this._BeginTimeSec.Value;
            }
            private set // distinction between property and value necessitates using get/set
            {
                this._BeginTimeSec.Value = value;
            }
        }

        /// <summary>
        /// Read/write access to the ending time for the window averaging in seconds
        /// </summary>
        public double EndTimeSec
        {
            get
            {
                return this._EndTimeSec.Value;
            }
            private set // distinction between property and value necessitates using get/set
            {
                this._EndTimeSec.Value = value;
            }
        }

        /// <summary>
        /// Read/write access to the trigger time for averaging in seconds
        /// </summary>
        public double PreTriggerTimeSec
        {
            get
            {
                return this._PreTriggerTimeSec.Value;
            }
            private set // distinction between property and value necessitates using get/set
            {
                this._PreTriggerTimeSec.Value = value;
            }
        }

        /// <summary>
        /// Read/write access to the data sample rate for correlation of the window trigger time to
        /// array indexing for averaging
        /// </summary>
        public double SampleRateHz
        {
            get
            {
                return this._SampleRateHz.Value;
            }
            private set // distinction between property and value necessitates using get/set
            {
                this._SampleRateHz.Value = value;
            }
        }

        /// <summary>
        /// Read/write access to the value to be used for default integration calculation 
        /// (in case no data substitution is to take place a-la reportable failure scenario)
        /// </summary>
        public short DefaultValue
        {
            get
            {
                return this._DefaultValue.Value;
            }
            private set // distinction between property and value necessitates using get/set
            {
                this._DefaultValue.Value = value;
            }
        }
        #endregion //private properties
    }
}
