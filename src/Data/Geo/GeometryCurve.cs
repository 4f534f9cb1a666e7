using System;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A straight boundary between two points of the geometry.
    /// </summary>
    public class GeometryCurve
    {
        private readonly Point2D headPoint;
        private readonly Point2D endPoint;

        /// <summary>
        /// Initializes a curve from head to end.
        /// </summary>
        public GeometryCurve(Point2D headPoint, Point2D endPoint)
        {
            this.headPoint = headPoint;
            this.endPoint = endPoint;
        }

        /// <summary>
        /// True when the point lies within tolerance of the curve.
        /// </summary>
        public bool ContainsPoint(Point2D point, double tolerance)
        {
            double dx = endPoint.X - headPoint.X;
            double dz = endPoint.Z - headPoint.Z;
            double lengthSquared = dx * dx + dz * dz;
            double t = lengthSquared < 1e-12 ? 0 : ((point.X - headPoint.X) * dx + (point.Z - headPoint.Z) * dz) / lengthSquared;
            t = Math.Max(0, Math.Min(1, t));
            double ex = headPoint.X + t * dx - point.X;
            double ez = headPoint.Z + t * dz - point.Z;
            return Math.Sqrt(ex * ex + ez * ez) <= tolerance;
        }
    }
}
