namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A layer met by a vertical through a 2D profile.
    /// </summary>
    public class SoilLayer1D
    {
        /// <summary>
        /// The top of the layer.
        /// </summary>
        public double TopLevel { get; set; }

        /// <summary>
        /// The bottom of the layer.
        /// </summary>
        public double BottomLevel { get; set; }

        /// <summary>
        /// The soil of the layer.
        /// </summary>
        public Soil Soil { get; set; }

        /// <summary>
        /// Whether the layer is an aquifer.
        /// </summary>
        public bool IsAquifer { get; set; }
    }
}
