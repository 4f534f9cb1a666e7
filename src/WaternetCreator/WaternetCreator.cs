using System;
using System.Collections.Generic;
using System.Linq;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;
using Quarovan.WTIStability.Data.Standard.Logging;

namespace Quarovan.WaternetCreator
{
    /// <summary>
    /// Makes the waternet of a location from its surface line and its water levels.
    /// </summary>
    public class WaternetCreator
    {
        private readonly List<LogMessage> logMessages = new List<LogMessage>();

        /// <summary>
        /// What the last update had to report.
        /// </summary>
        public List<LogMessage> LogMessages
        {
            get { return logMessages; }
        }

        /// <summary>
        /// True when the location has a profile with an aquifer, a surface line with
        /// DikeToeAtPolder marked, and both water levels.
        /// </summary>
        public bool CanGenerateWaternet(Location location)
        {
            var profile = location.SoilProfile2D;
            var surfaceLine = location.Surfaceline;
            return profile != null && profile.Surfaces.Any(s => s.IsAquifer)
                   && surfaceLine != null && surfaceLine.Geometry.Count > 1
                   && surfaceLine.IsDefined(CharacteristicPointType.DikeToeAtPolder)
                   && !double.IsNaN(location.WaterLevelRiver) && !double.IsNaN(location.WaterLevelPolder);
        }

        /// <summary>
        /// Fills the waternet: the phreatic line at river level up to where it meets the outer slope
        /// (open water over the foreland), falling to polder level at DikeToeAtPolder and kept below
        /// the surface in between, at polder level beyond (open water over a ditch); the head line of
        /// the aquifer at river level.
        /// </summary>
        public void UpdateWaternet(Waternet waternet, Location location)
        {
            logMessages.Clear();
            ClearWaternet(waternet);

            var surface = location.Surfaceline.Geometry;
            double left = surface.CalcPoints[0].X;
            double right = surface.CalcPoints[surface.Count - 1].X;
            double riverLevel = location.WaterLevelRiver;
            double polderLevel = location.WaterLevelPolder;
            double xToe = location.Surfaceline.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeToeAtPolder).X;

            double xRiver = surface.GetXatZ(riverLevel, left);
            if (double.IsNaN(xRiver) || xRiver > xToe)
            {
                // The river level does not meet the surface before the toe: the line falls from
                // the left end.
                logMessages.Add(new LogMessage(LogMessageType.Warning, string.Format(
                    LocalizationManager.GetTranslatedText(this, "Waternet::RiverLevelNotOnOuterSlope{0}"), riverLevel)));
                xRiver = left;
            }

            // Every point of the surface line is a point of the phreatic line, so that the line
            // between two points in the dike body stays below the surface as well.
            var xs = surface.CalcPoints.Select(p => p.X).Concat(new[] { xRiver, xToe }).Distinct().OrderBy(x => x);
            foreach (double x in xs)
            {
                double level = x <= xRiver ? riverLevel
                    : x >= xToe ? polderLevel
                    : Math.Min(riverLevel + (polderLevel - riverLevel) * (x - xRiver) / (xToe - xRiver), surface.GetZatX(x));
                waternet.PhreaticLine.CalcPoints.Add(new Point2D(x, level));
            }

            waternet.HeadLine.CalcPoints.Add(new Point2D(left, riverLevel));
            waternet.HeadLine.CalcPoints.Add(new Point2D(right, riverLevel));
        }

        /// <summary>
        /// Empties both lines of the waternet.
        /// </summary>
        public void ClearWaternet(Waternet waternet)
        {
            waternet.PhreaticLine.CalcPoints.Clear();
            waternet.HeadLine.CalcPoints.Clear();
        }
    }
}
