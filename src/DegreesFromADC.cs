using System;
using System.Linq;

namespace RALMEDEX.Utilities
{
    /// <summary>
    /// Provides degrees based on max value of accelerometers and the Earth's gravity
    /// </summary>
    /// <remarks>
    /// Equasion for calculating Degrees of Rotation [DoR] based on acceleration vector:
    ///     StaticDoR = 57.3 * asin( A / G )
    ///     Note The tilt can be anywhere from -90 to +90
    ///     a negative value means it is turning one way and a positive means the other way.
    /// </remarks>
    public static class DegreesFromADC
    {
        /// <summary>
        /// obtains the angle of the object with the accelerometer attached to it, that being
        /// the last static X/Y/Z-axis accelerometer value, and the SG is the Earth's gravity
        /// in the same unit
        /// </summary>
        /// <param name="Sxyz"></param>
        /// <param name="SG"></param>
        /// <returns></returns>
        public static double GetDegrees(double Sxyz, double SG)
        {
            // 57.29577951308232 is 180 / pi and turns radians into degrees, so Sxyz 0.5 with SG 1
            // gives 30. A ratio beyond ±1, or SG of zero, makes the result NaN.
            return 57.29577951308232 * System.Math.Asin(Sxyz / SG);
        }
    }
}
