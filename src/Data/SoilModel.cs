using System.Collections.Generic;
using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability.Data
{
    /// <summary>
    /// The soils of a model.
    /// </summary>
    public class SoilModel
    {
        private readonly List<Soil> soils = new List<Soil>();

        /// <summary>
        /// The soils.
        /// </summary>
        public List<Soil> Soils
        {
            get { return soils; }
        }

        /// <summary>
        /// The method of the calculation that the soils are used in.
        /// </summary>
        public ModelOptions ModelOption { get; set; }
    }
}
