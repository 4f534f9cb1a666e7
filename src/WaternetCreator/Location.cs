using System;
using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WaternetCreator
{
    /// <summary>
    /// A location of a dike: its profile, surface line and direction, and the water levels that
    /// its waternet is made from.
    /// </summary>
    public class Location : IDisposable
    {
        private SoilProfile2D soilProfile2D;
        private SurfaceLine2 surfaceline;

        /// <summary>
        /// The soil profile.
        /// </summary>
        public virtual SoilProfile2D SoilProfile2D
        {
            get { return soilProfile2D; }
            set { soilProfile2D = value; }
        }

        /// <summary>
        /// The surface line with its characteristic points.
        /// </summary>
        public virtual SurfaceLine2 Surfaceline
        {
            get { return surfaceline; }
            set { surfaceline = value; }
        }

        /// <summary>
        /// True when the stability towards the polder is looked at.
        /// </summary>
        public virtual bool Inwards { get; set; }

        /// <summary>
        /// How the waternet comes about.
        /// </summary>
        public WaternetCreationMode WaternetCreationMode { get; set; }

        /// <summary>
        /// The water level at the river side; NaN when not given.
        /// </summary>
        public double WaterLevelRiver { get; set; } = double.NaN;

        /// <summary>
        /// The water level at the polder side; NaN when not given.
        /// </summary>
        public double WaterLevelPolder { get; set; } = double.NaN;

        /// <summary>
        /// Lets go of the profile and the surface line.
        /// </summary>
        public virtual void Dispose()
        {
            soilProfile2D = null;
            surfaceline = null;
        }
    }
}
