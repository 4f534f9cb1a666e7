using System;
using System.Linq;
using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WaternetCreator
{
    /// <summary>
    /// The uplift potential at the top of the highest aquifer of a profile.
    /// </summary>
    public class UpliftCalculator
    {
        /// <summary>
        /// The unit weight of water (kN/m3).
        /// </summary>
        private const double unitWeightWater = 9.81;

        /// <summary>
        /// The profile.
        /// </summary>
        public SoilProfile2D SoilProfile2D { get; set; }

        /// <summary>
        /// The waternet with the phreatic line and the head of the aquifer.
        /// </summary>
        public Waternet Waternet { get; set; }

        /// <summary>
        /// At x, the weight of the soil above the top of the highest aquifer (unit weight above or
        /// below the phreatic line) over the water pressure there, 9.81 x (head - aquifer top).
        /// Under 1 means uplift; NaN where x meets no aquifer or the waternet has no value at x.
        /// </summary>
        public double DetermineUpliftPotentialAtXAtTopOfHighestAquiferFromA2DProfile(double x)
        {
            var profile = SoilProfile2D.GetSoilProfile1D(x);
            var aquifer = profile.Layers.FirstOrDefault(l => l.IsAquifer);
            if (aquifer == null)
            {
                return double.NaN;
            }

            double phreaticLevel = Waternet.PhreaticLine.GetZatX(x);
            double weight = 0.0;
            foreach (var layer in profile.Layers.TakeWhile(l => l != aquifer))
            {
                double dry = Math.Max(0.0, layer.TopLevel - Math.Max(layer.BottomLevel, phreaticLevel));
                double wet = Math.Max(0.0, Math.Min(layer.TopLevel, phreaticLevel) - layer.BottomLevel);
                weight += dry * layer.Soil.AbovePhreaticLevel + wet * layer.Soil.BelowPhreaticLevel;
            }

            return weight / (unitWeightWater * (Waternet.HeadLine.GetZatX(x) - aquifer.TopLevel));
        }
    }
}
