using System.Collections.Generic;

namespace RALMEDEX.Utilities
{
    /// <summary>
    /// Responsible for providing functionality for appending together continuous and same-type streams of data and determination
    /// of an average value based on the current append data state.
    /// </summary>
    /// <typeparam name="T">averagable type</typeparam>
    public abstract class AverageValueOverTime<T> : Exceptional
    {
        #region public method
        /// <summary>
        /// Responsible for appending a list of new values to a cumulative average value over time
        /// </summary>
        /// <param name="values">the current interval of values taken from an array that shares the same sample rate as previous values</param>
        public abstract void AppendValues(List<T> values);

        /// <summary>
        /// Responsible for appending a list of new values to a cumulative average value over time
        /// </summary>
        /// <param name="values">the current interval of values taken from an array that shares the same sample rate as previous values</param>
        public abstract void AppendValues(T[] values);

        /// <summary>
        /// Constructor with a begin time and end time assigned to be the same
        /// </summary>
        /// <param name="initialTime">time of the initial time (in 'time unit' units) of the average</param>
        /// <param name="sampleRate">the data sample rate for data being appended</param>
        /// <param name="initialAverage">the average value used during the region between the initial begin time
        /// and the first call to AppendValues</param>
        /// <param name="timeUnitSymbol">the unit abbreviation for the time unit the begin and end times are specified in</param>
        public AverageValueOverTime(double initialTime, double sampleRate, T initialAverage, string timeUnitSymbol)
            : this(initialTime, initialTime, sampleRate, initialAverage, timeUnitSymbol)
        {
            // Begin and end are equal, so the region is empty and initialAverage has no weight
            // once values are appended.
            return;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="beginTime">time of the initial time (in 'time unit' units) of the average's calculation region</param>
        /// <param name="endTime">the end time of the averaged range (in 'time unit' units)</param>
        /// <param name="sampleRate">the data sample rate for data being appended</param>
        /// <param name="initialAverage">the average value used during the region between the initial begin time
        /// and the first call to AppendValues</param>
        /// <param name="timeUnitSymbol">the unit abbreviation for the time unit the begin and end times are specified in</param>
        public AverageValueOverTime(double beginTime, double endTime, double sampleRate,
            T initialAverage, string timeUnitSymbol)
            : base()
        {
            try
            {
                // With distinct times, the short implementation counts initialAverage as (endTime
                // - beginTime) * sampleRate samples. Example: begin 0, end 1, rate 100 and initial
                // average 10, then 100 samples averaging 20, give (10 * 100 + 20 * 100) / 200 = 15
                // and an end time of 2.
                this.BeginTime = beginTime;
                this.EndTime = endTime;
                this.SampleRate = sampleRate;
                this.TimeUnitSymbol = timeUnitSymbol;
                this.CurrentAverage = initialAverage;
            }
            catch (System.Exception e)
            {
                throw new Exceptional.Exception("encountered problem constructing " + this.GetType().FullName, e);
            }
            return;
        }
        #endregion //public method


        /// <summary>
        /// The time (in 'time unit' units) denoting where the average calculation region begins.
        /// </summary>
        public double BeginTime
        {
            get;
            protected set;
        }

        /// <summary>
        /// The time (in 'time unit' units) denoting where the average calculation region ends.
        /// </summary>
        public double EndTime
        {
            get;
            // Derived classes extend EndTime by count / SampleRate on each append. In the shown
            // implementation BeginTime stays where the constructor put it.
            protected set;
        }

        /// <summary>
        /// The sample rate of the integrated and averaged data.
        /// </summary>
        public double SampleRate
        {
            get;
            protected set;
        }

        /// <summary>
        /// The abbreviation of the time unit being used to specify the begin and end average time parameters.
        /// </summary>
        public string TimeUnitSymbol
        {
            get;
            protected set;
        }

        /// <summary>
        /// The current average of the data provided subsequent to the define begin time
        /// or before any average has been appended.
        /// </summary>
        public T CurrentAverage
        {
            get;
            protected set;
        }
    }
}
