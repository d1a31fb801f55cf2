using System;
using System.Linq;

namespace RALMEDEX.Utilities.SaeJ211
{
    /// <summary>
    /// Applies the SAE J211-1 channel frequency class filter: a 4-pole phaseless filter made of a
    /// 2-pole Butterworth pass run forward over the data and then backward over that result.
    /// </summary>
    public class FilterUtility : Exceptional
    {
        /// <summary>
        /// The channel frequency class to filter with. Unfiltered gives the data back unfiltered,
        /// and AdHoc takes its CFC number from AdHocFrequency.
        /// </summary>
        public ChannelFilter Cfc { get; set; }

        /// <summary>
        /// The CFC number used when Cfc is <see cref="ChannelFilter.AdHoc"/>.
        /// </summary>
        public double AdHocFrequency { get; set; }

        /// <summary>
        /// The data sample rate in Hz.
        /// </summary>
        public double SampleRate { get; set; }

        /// <summary>
        /// Filters the data into a new array; the given array is left as it was.
        /// </summary>
        /// <param name="data">the channel's samples</param>
        /// <returns>the filtered samples</returns>
        public double[] ApplyFilter(double[] data)
        {
            try
            {
                if (ChannelFilter.Unfiltered == this.Cfc)
                {
                    return (double[])data.Clone();
                }

                double cfc = ChannelFilter.AdHoc == this.Cfc ? this.AdHocFrequency : new CfcValueAttributeCoder().DecodeAttributeValue(this.Cfc);
                double T = 1.0 / this.SampleRate;
                double wd = 2.0 * System.Math.PI * cfc * 2.0775;
                double wa = System.Math.Sin(wd * T / 2.0) / System.Math.Cos(wd * T / 2.0);
                double denominator = 1.0 + System.Math.Sqrt(2.0) * wa + wa * wa;
                double a0 = wa * wa / denominator;
                double b1 = -2.0 * (wa * wa - 1.0) / denominator;
                double b2 = (-1.0 + System.Math.Sqrt(2.0) * wa - wa * wa) / denominator;

                double[] result = FilterPass(data, a0, b1, b2);
                Array.Reverse(result);
                result = FilterPass(result, a0, b1, b2);
                Array.Reverse(result);
                return result;
            }
            catch (System.Exception e)
            {
                throw new Exceptional.Exception("encountered problem applying the " + this.Cfc.ToString() + " filter at " + this.SampleRate.ToString() + " Hz", e);
            }
        }

        /// <summary>
        /// One forward pass of y[t] = a0*x[t] + a1*x[t-1] + a2*x[t-2] + b1*y[t-1] + b2*y[t-2], with
        /// a1 = 2*a0 and a2 = a0. Earlier x and y are taken equal to the first sample, the pass's
        /// steady state, so a constant channel stays constant.
        /// </summary>
        private static double[] FilterPass(double[] x, double a0, double b1, double b2)
        {
            var y = new double[x.Length];
            double x1 = x.FirstOrDefault(), x2 = x1, y1 = x1, y2 = x1;
            for (int t = 0; t < x.Length; t++)
            {
                y[t] = a0 * x[t] + 2.0 * a0 * x1 + a0 * x2 + b1 * y1 + b2 * y2;
                x2 = x1;
                x1 = x[t];
                y2 = y1;
                y1 = y[t];
            }
            return y;
        }
    }
}
