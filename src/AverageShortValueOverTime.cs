using System.Linq;
using System.Collections.Generic;

namespace RALMEDEX.Utilities
{
    /// <summary>
    /// Responsible for providing functionality for appending together continuous and same-type streams of data and determination
    /// of an average value based on the current append data state.  AverageShortValueOverTime is a 16bit analog sample specific implementation.
    /// </summary>
    public class AverageShortValueOverTime : AverageValueOverTime<short>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="InitialTime">time of the initial time (in 'time unit' units) of the average</param>
        /// <param name="sampleRate">the data sample rate for data being appended</param>
        /// <param name="timeUnitSymbol">the unit abbreviation for the time unit the begin and end times are specified in</param>
        public AverageShortValueOverTime(double InitialTime, double sampleRate, string timeUnitSymbol)
            : base(InitialTime, sampleRate, default(short), timeUnitSymbol)
        {
            // Begin and end start out equal, so the default(short) initial average carries zero
            // weight in the first append.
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
        public AverageShortValueOverTime(double beginTime, double endTime, double sampleRate, short initialAverage, string timeUnitSymbol)
            : base(beginTime, endTime, sampleRate, initialAverage, timeUnitSymbol)
        {
            return;
        }

        /// <summary>
        /// Responsible for appending a list of new values to a cumulative average value over time
        /// </summary>
        /// <param name="values">the current interval of values taken from an array that shares the same sample rate as previous values</param>
        public override void AppendValues(List<short> values)
        {
            this.AppendValues(values.ToArray());
            return;
        }

        /// <summary>
        /// Responsible for appending a list of new values to a cumulative average value over time
        /// </summary>
        /// <param name="values">the current interval of values taken from an array that shares the same sample rate as previous values</param>
        public override void AppendValues(short[] values)
        {
            // first determine the average of the array of new values
            var arrayCount = values.Length;
            // conversion to double of the values array before ever averaging ...
            var doubleValues = new double[arrayCount];
            // Enumerable.Average has no overload for short, and the double copy also keeps the
            // fractional mean. An empty array makes Average throw InvalidOperationException, which
            // is not wrapped here.
            for (int i = 0; i < arrayCount; i++)
            {
                doubleValues[i] = values[i];
            }
            // get the average ...
            double valuesAverage = doubleValues.Average();

            // next, smash averages together adding the point count parameters to weight the
            // new and current averages ...
            var currentSampleCount = (ulong)((this.EndTime - this.BeginTime) * this.SampleRate);
            // The stored average is weighted by elapsed time times sample rate, truncated to whole
            // samples. Example: 100 samples averaging 10, then [11, 12] averaging 11.5, gives
            // (1000 + 23) / 102 = 10.03.
            var currentAverage = (double)this.CurrentAverage;
            var totalSampleCount = currentSampleCount + (ulong)arrayCount;
            double newAverage = ((currentAverage * currentSampleCount) + (valuesAverage * arrayCount)) / totalSampleCount;
            // The cast truncates toward zero, so the example stores 10. The fraction is lost, and
            // the truncated value is what gets weighted on the next append.
            this.CurrentAverage = (short)newAverage;

            // then set the sample continuous data region's end time to report the
            // correct "end time" if clients wish to inquire about this average
            this.EndTime += (arrayCount / this.SampleRate);
            return;
        }
    }
}
