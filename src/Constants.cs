using System;

namespace Quarovan.WTIStability
{
    /// <summary>
    /// Shared tolerances and limits for the stability calculation; the values are compile-time
    /// constants, so changing one needs every referencing assembly rebuilt.
    /// </summary>
    public class Constants
    {
        ///<summary>
        /// Allowed number of iteration for finding the minimum safety factor
        /// by changing the angle of the the first trial slice
        /// </summary>
        public const int CMaxIter = 15;

        ///<summary>
        /// Allowed number of iteration for finding Equilibrium of Moment faktor
        /// </summary>
        public const int CMaxIterUpliftEquilibrium = 20;

        ///<summary>
        /// Relaxation factor used in the update of FoS
        /// </summary>
        public const double RelaxationFactorUpliftMomentEquilibrium = 0.7;

        ///<summary>
        /// Max number of iteration for finding failure slipe by Spencer method
        /// </summary>
        public const int CMaxSpencerIterations = 10;

        /// <summary>
        /// Value of safety accuracy for Spencer calculation
        /// </summary>
        public const double CSafetyAccuracySpencer = 0.0001;

        /// <summary>
        /// accuracy of the calculation of delta and lambda for calculations using the SpenserMethod
        /// </summary>
        public const double CDeltaAccuracySpencer = 0.0001;

        ///<summary>
        /// Values to check if the slice of a slipcircle has too small horizontal width
        ///</summary>
        public const double MinimumSliceWidth = 0.001;

        ///<summary>
        /// Starting value for Factor of Safety is set to 9999.999
        /// </summary>
        public const double FMinStart = 9999.999;

        /// <summary>
        /// The factor to convert degrees to radians.
        /// </summary>
        public const double CDegreeToRad = Math.PI / 180.0;

        /// <summary>
        /// The factor to convert radians to degrees.
        /// </summary>
        public const double RadianToDegree = 180.0 / Math.PI;

        /// <summary>
        /// The value of an almost zero value.
        /// </summary>
        public const double CAlmostZero = 0.000000001;

        /// <summary>
        /// The value of the vertical Geometric accuracy (Difference in Z-ordinate)
        /// </summary>
        public const double VerticalGeoAccu = 0.01;

        /// <summary>
        /// The value of the geometric precision in calculations
        /// </summary>
        public const double CGeoEps = 0.0005;

        /// <summary>
        /// extra geometry imposed to guarantee correct intersection of slipcircles
        /// </summary>
        public const double CGeometryExtension = 1000.0;

        /// <summary>
        /// Restriction put on the max coordinate for 2D import.
        /// </summary>
        public const double CMaxCoor = 99999999.999;
    }
}
