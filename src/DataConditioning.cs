using System;
using System.Linq;
using RALMEDEX.Utilities.SaeJ211;

namespace RALMEDEX.Utilities
{
    /// <summary>
    /// Provides some standard data conditioning manipulations and easy access to the filter algorithms
    /// that are used.
    /// </summary>
    public class DataConditioning
    {
        /// <summary>
        /// Returns the EU-form of data values that have been average zeroed and optionally filtered for noise
        /// as defined by the standard SAEJ211 filter.
        /// </summary>
        /// <param name="euData">EU data to average zero and optionally filter</param>
        /// <param name="filterRate">-1 if no filtering is needed or 300 if you need SAEJ211 CFC 300 filtering</param>
        /// <param name="sampleRate">the data sample rate of the data being filtered</param>
        /// <param name="triggerSample">the trigger sample of the data</param>
        /// <param name="startTime">the beginning of the average window in seconds with respect to the trigger sample</param>
        /// <param name="endTime">the ending of the average window in seconds with respect to the trigger sample</param>
        /// <returns></returns>
        public static double[] GetFilteredZeroedEUData(double[] euData, int filterRate, double sampleRate, double triggerSample,
            double startTime, double endTime)
        {
            // Zeroing runs before filtering, so the filter receives offset-removed data.
            return GetFilteredEUData(
                      GetAverageOverTimeEuData(euData, sampleRate, triggerSample, startTime, endTime), filterRate, sampleRate);
        }

        /// <summary>
        /// Returns the EU-form of data values that have been optionally filtered for noise
        /// as defined by the standard SAEJ211 filter.
        /// </summary>
        /// <param name="euData">EU data to optionally filter</param>
        /// <param name="filterRate">-1 if no filtering is needed or 300 if you need SAEJ211 CFC 300 filtering</param>
        /// <param name="sampleRate">the data sample rate of the data being filtered</param>
        /// <returns></returns>
        public static double[] GetFilteredEUData(double[] euData, int filterRate, double sampleRate)
        {
            // Any positive filterRate is used as the ad hoc filter frequency. Zero or negative
            // returns the input array itself, not a copy.
            if (filterRate <= 0)
            {
                return euData;
            }

            return new FilterUtility() { Cfc = ChannelFilter.AdHoc, AdHocFrequency = filterRate, SampleRate = sampleRate }.ApplyFilter(euData);
        }

        //Zeros data to average over a specific time interval
        public static double[] GetAverageOverTimeEuData(double[] euData, double sampleRate, double triggerSample,
            double startTime, double endTime)
        {
            double[] newData;

            double zeroOffsetTime = endTime - startTime;

            // Example: trigger sample 1000, start -0.5 s, end 0 s at 1000 Hz gives start index 500
            // and end index 1000. Samples 500 to 999 are averaged, and that mean is subtracted
            // from every sample.
            int startIndex = (int)(triggerSample + (startTime * sampleRate));

            int endIndex = (int)(startIndex + zeroOffsetTime * sampleRate);

            int Length = endIndex - startIndex;

            // An empty or reversed window, or one that runs outside the data, leaves the data
            // unzeroed and returns the input array itself.
            if (Length <= 0)
            {
                return euData;
            }

            if (startIndex < 0 || endIndex > euData.Length)
            {
                return euData;
            }


            double[] EuOffsetData = new double[Length];
            int k = 0;

            for (int i = startIndex; i < endIndex; i++)
            {
                EuOffsetData[k] = euData[i];
                k++;
            }

            double euOffset = EuOffsetData.Average();

            int h = 0;
            newData = new Double[euData.Length];

            foreach (double x in euData)
            {
                newData[h] = x - euOffset;
                h++;
            }
            return newData;
        }
    }
}
