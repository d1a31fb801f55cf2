/*
 * Tests for the signal-processing utilities: SAE J211 channel filtering, offset removal, window
 * averaging, rolling averages, peak and pulse detection, NHTSA differentiation and integration,
 * and tilt angles. Most inputs are synthetic sines or ramps with known values, so expected
 * amplitudes, indices and averages can be computed by hand. Several checks also assert that the
 * input array is left unchanged, or that the very same array comes back when there is nothing to
 * do.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RALMEDEX.Utilities.Math.Nhtsa;
using RALMEDEX.Utilities.SaeJ211;
using Xunit;

namespace RALMEDEX.Utilities.Tests
{
    public class SignalTests
    {
        /// <summary>
        /// Sample i is taken at time i / rate; for example, 10 Hz at 10000 samples per second gives
        /// one cycle every 1000 samples.
        /// </summary>
        private static double[] Sine(double hz, double rate, int count)
        {
            return Enumerable.Range(0, count).Select(i => System.Math.Sin(2 * System.Math.PI * hz * i / rate)).ToArray();
        }

        /// <summary>
        /// Returns the index of the largest value in [from, to), and the earliest one on ties
        /// because OrderByDescending is stable.
        /// </summary>
        private static int PeakIndex(double[] data, int from, int to)
        {
            return Enumerable.Range(from, to - from).OrderByDescending(i => data[i]).First();
        }

        [Fact]
        public void FilterKeepsAConstantChannelAndLeavesItsInput()
        {
            var data = Enumerable.Repeat(3.5, 500).ToArray();
            var filtered = new FilterUtility { Cfc = ChannelFilter.Class1000, SampleRate = 10000 }.ApplyFilter(data);
            // A constant passes through the low-pass filter unchanged to nine decimal places, and
            // the source array is not modified.
            Assert.All(filtered, v => Assert.Equal(3.5, v, 9));
            Assert.All(data, v => Assert.Equal(3.5, v));
            // Even with no filtering, ApplyFilter returns a new array rather than the input.
            Assert.NotSame(data, new FilterUtility { Cfc = ChannelFilter.Unfiltered, SampleRate = 10000 }.ApplyFilter(data));
        }

        [Theory]
        [InlineData(ChannelFilter.Class60, 0)]
        [InlineData(ChannelFilter.AdHoc, 60)]
        public void Cfc60KeepsLowFrequenciesWithoutPhaseShiftAndCutsHighOnes(ChannelFilter cfc, int adHoc)
        {
            // The AdHoc case at 60 Hz is expected to behave like CFC 60.
            var filter = new FilterUtility { Cfc = cfc, AdHocFrequency = adHoc, SampleRate = 10000 };
            var low = Sine(10, 10000, 10000);
            var lowFiltered = filter.ApplyFilter(low);
            // Skipping the first and last 2000 samples avoids edge transients; the 10 Hz sine must
            // keep its amplitude of 1 within 2%.
            Assert.InRange(lowFiltered.Skip(2000).Take(6000).Max(), 0.98, 1.02);
            // In 4000..5000 the sine peaks at 4250; the filtered peak at the same index shows that
            // there is no phase delay.
            Assert.Equal(PeakIndex(low, 4000, 5000), PeakIndex(lowFiltered, 4000, 5000));

            var highFiltered = filter.ApplyFilter(Sine(1000, 10000, 10000));
            // A 1000 Hz sine is attenuated below 0.01 away from the edges.
            Assert.True(highFiltered.Skip(2000).Take(6000).Max(v => System.Math.Abs(v)) < 0.01);
        }

        [Fact]
        public void FilteredZeroedDataLosesItsOffsetAndNoise()
        {
            // 10 kHz: 0.1 s of pre-trigger, then a 20 ms half-sine pulse of 100 on an offset of 5
            var data = new double[3000];
            for (int i = 0; i < data.Length; i++)
            {
                // Offset 5 plus 2000 Hz noise of amplitude 2, well above the CFC 60 passband.
                data[i] = 5 + 2 * System.Math.Sin(2 * System.Math.PI * 2000 * i / 10000.0);
                if (i >= 1100 && i < 1300)
                {
                    // A half-sine pulse of 200 samples (20 ms) that peaks at index 1200.
                    data[i] += 100 * System.Math.Sin(System.Math.PI * (i - 1100) / 200.0);
                }
            }

            var result = DataConditioning.GetFilteredZeroedEUData(data, 60, 10000, 1000, -0.1, 0);

            // After filtering and zeroing, the 1000 pre-trigger samples sit near 0, so both the
            // offset of 5 and the noise are gone.
            Assert.All(result.Take(1000), v => Assert.InRange(v, -0.05, 0.05));
            // Filtering lowers the pulse peak of 100 somewhat but keeps it above 90, and the peak
            // stays within 5 samples of index 1200.
            Assert.InRange(PeakDetection.GetPeakValue(result), 90, 100);
            Assert.InRange((int)PeakDetection.GetPeakIndex(result), 1195, 1205);
            // With a filter value of 0 the very same array is returned.
            Assert.Same(data, DataConditioning.GetFilteredEUData(data, 0, 10000));
        }

        [Fact]
        public void AverageOverTimeSubtractsTheWindowMeanAndSkipsUnusableWindows()
        {
            var data = new double[] { 1, 3, 10, 20 };
            // The mean of the first two samples, (1 + 3) / 2 = 2, is subtracted from every sample:
            // 1 becomes -1 and 20 becomes 18.
            Assert.Equal(new double[] { -1, 1, 8, 18 }, DataConditioning.GetAverageOverTimeEuData(data, 1, 2, -2, 0));
            // For each of these argument sets no correction is applied, and the input array itself
            // is returned.
            Assert.Same(data, DataConditioning.GetAverageOverTimeEuData(data, 1, 2, 0, -1));
            Assert.Same(data, DataConditioning.GetAverageOverTimeEuData(data, 1, 2, -2, 3));
            Assert.Same(data, DataConditioning.GetAverageOverTimeEuData(data, 1, 0, -1, 0));
            Assert.Same(data, DataConditioning.GetAverageOverTimeEuData(data, 1, 3, 0, 2));
        }

        [Fact]
        public void WindowAverageReadsTheWindowAfterThePreTrigger()
        {
            var averager = new DataWindowAverager(0, 2, -10, 100, 0);
            var shorts = Enumerable.Range(0, 1300).Select(i => (short)i).ToArray();
            // The ramp stores each index as its value, so the result is the mean of the window's
            // indices; the short and double overloads agree.
            Assert.Equal(1100, averager.DetermineWindowAverage(shorts));
            Assert.Equal(1100, averager.DetermineWindowAverage(shorts.Select(s => (double)s).ToArray()));

            // Windows that reach past the end of the data or before its start both throw, wrapping
            // WindowDoesNotExistException.
            var pastTheEnd = Assert.Throws<Exceptional.Exception>(() => new DataWindowAverager(0, 5, -10, 100, 0).DetermineWindowAverage(shorts));
            Assert.IsType<DataWindowAverager.WindowDoesNotExistException>(pastTheEnd.InnerException);
            var beforeTheStart = Assert.Throws<Exceptional.Exception>(() => new DataWindowAverager(-11, 0, -10, 100, 0).DetermineWindowAverage(new double[1300]));
            Assert.IsType<DataWindowAverager.WindowDoesNotExistException>(beforeTheStart.InnerException);
        }

        [Fact]
        public void AverageQueueKeepsTheLastValues()
        {
            var queue = new AverageQueue(3);
            queue.Push(1);
            queue.Push(2);
            queue.Push(3);
            // A capacity of 3 evicts the oldest value, so 2, 3 and 4 remain: average 3, min 2, max
            // 4.
            Assert.Equal(3, queue.Push(4));
            Assert.Equal(3, queue.GetAverage());
            Assert.Equal(2, queue.GetMin());
            Assert.Equal(4, queue.GetMax());
            queue.Reset();
            // After Reset the empty queue averages to NaN, and asking it for a minimum throws.
            Assert.True(double.IsNaN(queue.GetAverage()));
            Assert.Throws<InvalidOperationException>(() => queue.GetMin());
        }

        [Fact]
        public void AverageOverTimeWeighsTheAppendedValues()
        {
            var average = new AverageShortValueOverTime(0, 1, 100, 10, "s");
            average.AppendValues(Enumerable.Repeat((short)20, 100).ToList());
            // 15 lies midway between the starting 10 and the appended 20s, and EndTime moves to 2.
            Assert.Equal(15, average.CurrentAverage);
            Assert.Equal(2, average.EndTime);

            var truncated = new AverageShortValueOverTime(0, 100, "s");
            truncated.AppendValues(Enumerable.Repeat((short)10, 100).ToArray());
            // The two extra values leave the average at 10.
            truncated.AppendValues(new short[] { 11, 12 });
            Assert.Equal(10, truncated.CurrentAverage);
        }

        [Fact]
        public void PeaksPulsesAndIntegrals()
        {
            var data = new double[] { 1, -5, 3, 5 };
            // The peak is chosen by magnitude: -5 at index 1 wins over 5 at index 3.
            Assert.Equal(1UL, PeakDetection.GetPeakIndex(data));
            Assert.Equal(-5, PeakDetection.GetPeakValue(data));
            // Index 1 minus 2 samples at 1000 Hz gives -1 ms.
            Assert.Equal(-1, PeakDetection.GetPeakTimeMs(data, 2, 1000));

            var pulses = new double[] { 0, 0, 1, 1, 0, 4, -1, -2 };
            Assert.Equal(new KeyValuePair<ulong, double>(4, 2), PeakDetection.GetWidestPulse(pulses, 1000, 2));
            double integral;
            Assert.Equal(2, PeakDetection.GetWidestPulseMs(pulses, 2, 1000, 2, out integral));
            Assert.Equal(2, integral);

            // Trapezoids give (1+3)/2 + (3+5)/2 = 6; starting at index 1 leaves only (3+5)/2 = 4;
            // a single sample gives 0.
            Assert.Equal(6, Integral.DefIntegral(new double[] { 1, 3, 5 }));
            Assert.Equal(4, Integral.DefIntegral(new double[] { 1, 3, 5 }, 1, 10));
            Assert.Equal(0, Integral.DefIntegral(new double[] { 1 }));
        }

        [Fact]
        public void NhtsaDerivativeAndIntegral()
        {
            var line = Enumerable.Range(0, 6).Select(i => 2.0 * i).ToArray();
            // A slope of 2 per sample at 1000 Hz is 2000 per second at every point.
            Assert.All(new Differentiation(line, 1000).Range, v => Assert.Equal(2000, v, 9));
            // Integrating a constant 2 adds 2/1000 per step, starting from 0.
            Assert.Equal(new[] { 0, 0.002, 0.004 }, new Integration(new[] { 2.0, 2.0, 2.0 }, 1000).Range.Select(v => System.Math.Round(v, 9)));
            // The source array is not altered by either operation.
            Assert.Equal(new[] { 0, 2, 4, 6, 8, 10.0 }, line);
        }

        [Fact]
        public void NhtsaOperationsRefuseAMissingRateAShortSeriesAndUncloneableLists()
        {
            // Throws when no sample rate is given, or when a series of 3 samples is too short to
            // differentiate.
            Assert.Throws<Exceptional.Exception>(() => new Differentiation(new double[6]).Range);
            Assert.Throws<Exceptional.Exception>(() => new Integration(new double[3]).Range);
            Assert.Throws<Exceptional.Exception>(() => new Differentiation(new double[3], 1000).Range);
            // Passing a List throws InvalidCastException already in the constructor.
            Assert.Throws<InvalidCastException>(() => new Differentiation(new List<double>(new double[6])));
            Assert.Throws<InvalidCastException>(() => new Integration(new List<double>(new double[6])));
        }

        [Fact]
        public void TiltAngle()
        {
            // asin(0.5 / 1) is 30 degrees, -9.81 / 9.81 gives -90, and a ratio of 2 lies outside
            // asin's domain, giving NaN.
            Assert.Equal(30, DegreesFromADC.GetDegrees(0.5, 1), 9);
            Assert.Equal(-90, DegreesFromADC.GetDegrees(-9.81, 9.81), 9);
            Assert.True(double.IsNaN(DegreesFromADC.GetDegrees(2, 1)));
        }
    }
}
