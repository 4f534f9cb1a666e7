using System;
using Quarovan.WaternetCreator;
using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability.Data
{
    /// <summary>
    /// The water data of a model: its waternets and the geometry they belong to.
    /// </summary>
    public class GeotechnicsModel : IDisposable
    {
        /// <summary>
        /// The waternet; an empty one at start, so that it can be made.
        /// </summary>
        public Waternet CurrentWaternet { get; set; } = new Waternet();

        /// <summary>
        /// The waternet of daily circumstances; none at start.
        /// </summary>
        public Waternet CurrentWaternetDaily { get; set; }

        /// <summary>
        /// The geometry.
        /// </summary>
        public GeometryData Geometry { get; set; }

        /// <summary>
        /// Lets go of the waternets and the geometry.
        /// </summary>
        public void Dispose()
        {
            CurrentWaternet = null;
            CurrentWaternetDaily = null;
            Geometry = null;
        }
    }
}
