using System.Collections.Generic;
using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability
{
    /// <summary>
    /// Also used for SlidingCurveSpencer calculations
    /// </summary>
    public class SlidingPlane : SlidingCurve
    {
        /// <summary>
        /// Starts empty. The setter replaces the whole list, so holders of the old list no longer
        /// see changes.
        /// </summary>
        private List<Point2D> spencerSlipPlane = new List<Point2D>();

        /// <summary>
        /// Default class constructor
        /// </summary>
        public SlidingPlane()
        {
            // Stored on the base Name.
            Name = "Sliding Plane";
        }

        /// <summary>
        /// Geometry required for SlidingCurveSpencer calculations
        /// </summary>
        public List<Point2D> SpencerSlipPlane
        {
            get { return spencerSlipPlane; }
            set { spencerSlipPlane = value; }
        }
    }
}
