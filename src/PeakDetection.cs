using System;
using System.Collections.Generic;
using System.Linq;

namespace RALMEDEX.Utilities
{
    public class PeakDetection
    {

        /// <summary>
        /// An empty array throws InvalidOperationException. When the maximum equals the minimum's
        /// magnitude, the negative value is chosen, and its first occurrence is returned.
        /// </summary>
        public static UInt64 GetPeakIndex(double[] data)
        {
            double mx = data.Max();
            double mn = data.Min();

            double maxValue = mx > System.Math.Abs(mn) ? mx : mn;

            // this gives us the index of the element with the
            // highest absolute value .... but there is a catch
            // since the lowest number can be negative then if 
            // the absolute value of the lowest number is greater than 
            // the Max number then we will have an issue will find 
            // the right index of the element so we need to check
           return (UInt64)data.ToList().IndexOf(maxValue);


        }

        public static double GetPeakValue(double[] data)
        {
            double mx = data.Max();
            double mn = data.Min();

            return mx > System.Math.Abs(mn) ? mx : mn;

        }

        public static double GetPeakTimeMs(double[] data, UInt64 triggerSampleNumber, double sampleRate)
        {
            var vIndex = GetPeakIndex(data);
            // Negative when the peak comes before the trigger. Example: index 150, trigger 100,
            // 10000 Hz gives 5 ms.
            var triggerRelated = (double)vIndex - triggerSampleNumber;

            return triggerRelated / sampleRate * 1000.0;

        }

        /// <returns>The index of the start of the widest pulse and value of the integral</returns>
        public static KeyValuePair<UInt64,double> GetWidestPulse(double[] data, double sampleRate, int windowSizeMs)
        {
            Dictionary<UInt64, double> windowIntegrals = new Dictionary<UInt64, double>();

            // Window length in samples, at least 1. Example: 10000 Hz with 5 ms gives 50.
            int sampleSize = (int)(sampleRate * windowSizeMs / 1000d);
            if(sampleSize < 1)
            {
                sampleSize = 1;
            }

            // Windows do not overlap and start every sampleSize samples from 0; the last may be
            // shorter. Empty data leaves no windows, so Aggregate throws.
            for (int i = 0; i < data.Length;)
            {
                // The absolute value lets negative pulses compete with positive ones.
                windowIntegrals.Add((ulong)i, System.Math.Abs(Integral.DefIntegral(data.Skip(i).Take(sampleSize).ToArray(), 0, Int32.MaxValue)));
                i += sampleSize;

                if (i > data.Length)
                    break;
            }

            // When two windows have equal integrals, the one enumerated later wins.
            return windowIntegrals.Aggregate((x, y) => x.Value > y.Value ? x : y);
        }

        /// <returns>The the time of the widest pulse and value of the integral</returns>
        public static double GetWidestPulseMs(double[] data, double triggerSample, double sampleRate, int windowSizeMs, out double pulseIntegral)
        {
            KeyValuePair<UInt64, double> widestPulse = GetWidestPulse(data, sampleRate, windowSizeMs);

            pulseIntegral = widestPulse.Value;
            
            return (widestPulse.Key - triggerSample) / sampleRate * 1000d;
        }
    }
}
