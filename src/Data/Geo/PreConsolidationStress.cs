namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A pre-consolidation stress measured at a point of the profile.
    /// </summary>
    public class PreConsolidationStress
    {
        /// <summary>
        /// The x of the point.
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// The z of the point.
        /// </summary>
        public double Z { get; set; }

        /// <summary>
        /// The stress (kN/m2).
        /// </summary>
        public double StressValue { get; set; }
    }
}
