using System.Collections.Generic;
using System.Linq;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// The characteristic points of a surface line.
    /// </summary>
    public class CharacteristicPointSet : List<CharacteristicPoint>
    {
        /// <summary>
        /// Whether a marked point must be a point of the surface line's geometry; this set stores
        /// the setting for its callers and does not enforce it.
        /// </summary>
        public bool GeometryMustContainPoint { get; set; }

        /// <summary>
        /// The point marked with the type; null where the type is not marked.
        /// </summary>
        public GeometryPoint GetGeometryPoint(CharacteristicPointType type)
        {
            return this.Where(c => c.CharacteristicPointType == type).Select(c => c.GeometryPoint).FirstOrDefault(p => p != null);
        }
    }
}
