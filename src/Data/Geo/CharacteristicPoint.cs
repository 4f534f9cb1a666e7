namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A point of a surface line marked with its characteristic type.
    /// </summary>
    public class CharacteristicPoint
    {
        /// <summary>
        /// The type the point is marked with.
        /// </summary>
        public CharacteristicPointType CharacteristicPointType { get; set; }

        /// <summary>
        /// The marked point.
        /// </summary>
        public GeometryPoint GeometryPoint { get; set; }
    }
}
