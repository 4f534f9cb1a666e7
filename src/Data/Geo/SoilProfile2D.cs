using System.Collections.Generic;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A 2D soil profile: a geometry whose surfaces are filled with soils.
    /// </summary>
    public class SoilProfile2D
    {
        private readonly List<SoilLayer2D> surfaces = new List<SoilLayer2D>();
        private readonly List<PreConsolidationStress> preconsolidationStresses = new List<PreConsolidationStress>();

        /// <summary>
        /// The name of the profile.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The geometry of the profile.
        /// </summary>
        public GeometryData Geometry { get; set; } = new GeometryData();

        /// <summary>
        /// The layers of the profile.
        /// </summary>
        public List<SoilLayer2D> Surfaces
        {
            get { return surfaces; }
        }

        /// <summary>
        /// The measured pre-consolidation stresses.
        /// </summary>
        public List<PreConsolidationStress> PreconsolidationStresses
        {
            get { return preconsolidationStresses; }
        }

        /// <summary>
        /// The layers that a vertical at x meets, top down.
        /// </summary>
        public SoilProfile1D GetSoilProfile1D(double x)
        {
            var detector = new LayerDetector(surfaces);
            detector.DetermineMaterials(x);
            var profile = new SoilProfile1D();
            foreach (var intersection in detector.LayerList)
            {
                profile.Layers.Add(new SoilLayer1D
                {
                    TopLevel = intersection.StartPoint.Z,
                    BottomLevel = intersection.EndPoint.Z,
                    Soil = intersection.Layer.Soil,
                    IsAquifer = intersection.Layer.IsAquifer
                });
            }

            return profile;
        }
    }
}
