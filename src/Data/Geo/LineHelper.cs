using System;
using System.Collections.Generic;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// Intersections of polylines with other shapes.
    /// </summary>
    public static class LineHelper
    {
        /// <summary>
        /// Every point where the polyline crosses or touches the circle around (xc, zc).
        /// </summary>
        public static List<Point2D> IntersectionPointsWithCircle(double xc, double zc, double radius, List<Point2D> polyline)
        {
            var result = new List<Point2D>();
            for (int i = 0; i < polyline.Count - 1; i++)
            {
                var begin = polyline[i];
                double dx = polyline[i + 1].X - begin.X;
                double dz = polyline[i + 1].Z - begin.Z;
                double fx = begin.X - xc;
                double fz = begin.Z - zc;
                double a = dx * dx + dz * dz;
                double b = 2 * (fx * dx + fz * dz);
                double c = fx * fx + fz * fz - radius * radius;
                double discriminant = b * b - 4 * a * c;
                if (a < 1e-12 || discriminant < 0)
                {
                    continue;
                }

                double root = Math.Sqrt(discriminant);
                var parameters = new List<double> { (-b - root) / (2 * a) };
                if (root > 1e-12)
                {
                    parameters.Add((-b + root) / (2 * a));
                }

                // A crossing at a shared point counts once: the end of a segment belongs to the
                // next one, except for the last segment.
                bool lastSegment = i == polyline.Count - 2;
                foreach (double t in parameters)
                {
                    if (t >= 0 && (t < 1 || (lastSegment && t <= 1)))
                    {
                        result.Add(new Point2D(begin.X + t * dx, begin.Z + t * dz));
                    }
                }
            }

            return result;
        }
    }
}
