namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A surface of the geometry filled with a soil.
    /// </summary>
    public class SoilLayer2D
    {
        /// <summary>
        /// The name of the layer.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The soil of the layer.
        /// </summary>
        public Soil Soil { get; set; }

        /// <summary>
        /// The area of the layer.
        /// </summary>
        public GeometrySurface GeometrySurface { get; set; }

        /// <summary>
        /// Whether the layer carries water as an aquifer.
        /// </summary>
        public bool IsAquifer { get; set; }
    }
}
