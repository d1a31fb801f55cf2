/*
 * Computes the trapezoidal-rule area under a sampled series, taking the spacing between samples as
 * one.
 */
using System;

namespace RALMEDEX.Utilities
{
    public class Integral
    {

        public static double DefIntegral(double[] inputData, int i_1 = 0, int i_2 = Int32.MaxValue)
        {
            if (i_1 < 0)
                i_1 = 0;


            if (i_2 >= inputData.Length)
                i_2 = inputData.Length;

            double integralResult = 0;
            for (int i = i_1 + 1; i < i_2; i++)
            {
                // For data {1, 3, 5} with the default bounds, the result is (1+3)/2 + (3+5)/2 = 6;
                // fewer than two samples gives 0.
                integralResult += (inputData[i] + inputData[i-1]) / 2 * (i - (i - 1));

            }
            return integralResult;

        }
    }
}
