using System.Collections.Generic;
using System.Linq;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// The geometry of a cross section: its points, curves and surfaces, and its boundaries.
    /// </summary>
    public class GeometryData
    {
        private readonly List<GeometryPoint> points = new List<GeometryPoint>();
        private readonly List<GeometryCurve> curves = new List<GeometryCurve>();
        private readonly List<GeometrySurface> surfaces = new List<GeometrySurface>();

        /// <summary>
        /// The left boundary.
        /// </summary>
        public double Left { get; set; }

        /// <summary>
        /// The right boundary.
        /// </summary>
        public double Right { get; set; }

        /// <summary>
        /// The bottom boundary.
        /// </summary>
        public double Bottom { get; set; }

        /// <summary>
        /// The points of the geometry.
        /// </summary>
        public List<GeometryPoint> Points
        {
            get { return points; }
        }

        /// <summary>
        /// The boundaries between the points.
        /// </summary>
        public List<GeometryCurve> Curves
        {
            get { return curves; }
        }

        /// <summary>
        /// The areas of the geometry.
        /// </summary>
        public List<GeometrySurface> Surfaces
        {
            get { return surfaces; }
        }

        /// <summary>
        /// The top of the geometry: at every x of the surfaces' outlines, the highest height at
        /// which a surface is met.
        /// </summary>
        public GeometryPointString SurfaceLine
        {
            get
            {
                var surfaceLine = new GeometryPointString();
                var xs = surfaces.SelectMany(s => s.Outline.CalcPoints).Select(p => p.X).Distinct().OrderBy(x => x);
                foreach (double x in xs)
                {
                    var top = new GeometryPoint { X = x, Z = surfaces.SelectMany(s => s.GetVerticalCut(x)).Max() };
                    surfaceLine.Points.Add(top);
                    surfaceLine.CalcPoints.Add(top);
                }

                return surfaceLine;
            }
        }

        /// <summary>
        /// The smallest x of the points; NaN without points.
        /// </summary>
        public double MinGeometryPointsX
        {
            get { return points.Count == 0 ? double.NaN : points.Min(p => p.X); }
        }

        /// <summary>
        /// The largest x of the points; NaN without points.
        /// </summary>
        public double MaxGeometryPointsX
        {
            get { return points.Count == 0 ? double.NaN : points.Max(p => p.X); }
        }

        /// <summary>
        /// The smallest z of the points; NaN without points.
        /// </summary>
        public double MinGeometryPointsZ
        {
            get { return points.Count == 0 ? double.NaN : points.Min(p => p.Z); }
        }

        /// <summary>
        /// The largest z of the points; NaN without points.
        /// </summary>
        public double MaxGeometryPointsZ
        {
            get { return points.Count == 0 ? double.NaN : points.Max(p => p.Z); }
        }

        /// <summary>
        /// The height of the surface line at x.
        /// </summary>
        public double GetSurfaceHeight(double x)
        {
            return SurfaceLine.GetZatX(x);
        }
    }
}
