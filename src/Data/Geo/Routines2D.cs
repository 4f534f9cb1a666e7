using System;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// Plain numeric routines of the geometry.
    /// </summary>
    public static class Routines2D
    {
        /// <summary>
        /// True when a and b differ by less than precision.
        /// </summary>
        public static bool AreEqual(double a, double b, double precision)
        {
            return Math.Abs(a - b) < precision;
        }
    }
}
