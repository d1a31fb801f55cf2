using System;

namespace RALMEDEX.Utilities.Example
{
    /// <summary>
    /// Conditions a made-up crash-test channel the way a caller of the library does: zeroes it
    /// over its pre-trigger window, filters it with CFC 60 and reports its peak.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            const double sampleRate = 10000;   // Hz
            const int triggerSample = 1000;    // 0.1 s of pre-trigger data
            const double offset = 2.5;         // the sensor's zero offset
            const double pulseHeight = 40;     // the half-sine pulse's height
            const double pulseStartMs = 15;    // the pulse's start after the trigger
            const double pulseWidthMs = 30;

            var random = new Random(1);
            var channel = new double[3000];
            for (int i = 0; i < channel.Length; i++)
            {
                double ms = (i - triggerSample) / sampleRate * 1000;
                channel[i] = offset + (random.NextDouble() - 0.5);
                if (ms >= pulseStartMs && ms < pulseStartMs + pulseWidthMs)
                {
                    channel[i] += pulseHeight * System.Math.Sin(System.Math.PI * (ms - pulseStartMs) / pulseWidthMs);
                }
            }

            double[] conditioned = DataConditioning.GetFilteredZeroedEUData(channel, 60, sampleRate, triggerSample, -0.1, 0);

            Console.WriteLine("peak value: {0:F2}", PeakDetection.GetPeakValue(conditioned));
            Console.WriteLine("peak time: {0:F1} ms from trigger", PeakDetection.GetPeakTimeMs(conditioned, triggerSample, sampleRate));
        }
    }
}
