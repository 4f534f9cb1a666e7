namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// An entered point of the geometry, owned by the point string that holds it.
    /// </summary>
    public class GeometryPoint : Point2D, IGeometryObject
    {
        /// <summary>
        /// The name of the point.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The point string that holds this point; null when none does.
        /// </summary>
        public GeometryPointString Owner { get; set; }
    }
}
