namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// The surface line of a cross section with its characteristic points.
    /// </summary>
    public class SurfaceLine2
    {
        private readonly CharacteristicPointSet characteristicPoints = new CharacteristicPointSet();

        /// <summary>
        /// The line itself.
        /// </summary>
        public GeometryPointString Geometry { get; set; } = new GeometryPointString();

        /// <summary>
        /// The marked points.
        /// </summary>
        public CharacteristicPointSet CharacteristicPoints
        {
            get { return characteristicPoints; }
        }

        /// <summary>
        /// True when a point is marked with the type.
        /// </summary>
        public bool IsDefined(CharacteristicPointType type)
        {
            return characteristicPoints.GetGeometryPoint(type) != null;
        }
    }
}
