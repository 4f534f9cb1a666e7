using System;
using System.Collections.Generic;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// An area of the geometry inside a closed outline.
    /// </summary>
    public class GeometrySurface : GeometryObject
    {
        private readonly GeometryPointString outline = new GeometryPointString();

        /// <summary>
        /// Initializes a surface inside the outline; the last point joins the first.
        /// </summary>
        public GeometrySurface(IEnumerable<Point2D> outline)
        {
            this.outline.CalcPoints.AddRange(outline);
        }

        /// <summary>
        /// The outline of the surface.
        /// </summary>
        public GeometryPointString Outline
        {
            get { return outline; }
        }

        /// <summary>
        /// The rectangle around the outline.
        /// </summary>
        public override GeometryBounds GetGeometryBounds()
        {
            return outline.GetGeometryBounds();
        }

        /// <summary>
        /// The heights at which a vertical line at x meets the outline.
        /// </summary>
        internal List<double> GetVerticalCut(double x)
        {
            var heights = new List<double>();
            var points = outline.CalcPoints;
            for (int i = 0; i < points.Count; i++)
            {
                var begin = points[i];
                var end = points[(i + 1) % points.Count];
                if (x < Math.Min(begin.X, end.X) || x > Math.Max(begin.X, end.X))
                {
                    continue;
                }

                if (Math.Abs(end.X - begin.X) < 1e-12)
                {
                    heights.Add(begin.Z);
                    heights.Add(end.Z);
                }
                else
                {
                    heights.Add(begin.Z + (x - begin.X) * (end.Z - begin.Z) / (end.X - begin.X));
                }
            }

            return heights;
        }
    }
}
