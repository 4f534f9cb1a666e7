using System;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A straight segment in the x-z plane.
    /// </summary>
    public class Line
    {
        /// <summary>
        /// Initializes a segment without points.
        /// </summary>
        public Line()
        {
        }

        /// <summary>
        /// Initializes a segment from begin to end.
        /// </summary>
        public Line(Point2D begin, Point2D end)
        {
            SetBeginAndEndPoints(begin, end);
        }

        /// <summary>
        /// The first point.
        /// </summary>
        public Point2D BeginPoint { get; private set; }

        /// <summary>
        /// The last point.
        /// </summary>
        public Point2D EndPoint { get; private set; }

        /// <summary>
        /// Sets both points of the segment.
        /// </summary>
        public void SetBeginAndEndPoints(Point2D begin, Point2D end)
        {
            BeginPoint = begin;
            EndPoint = end;
        }

        /// <summary>
        /// The point where this segment and the other cross in the x-z plane; null where they
        /// don't, or where they are parallel.
        /// </summary>
        public Point2D GetIntersectPointXz(Line other)
        {
            double dx1 = EndPoint.X - BeginPoint.X;
            double dz1 = EndPoint.Z - BeginPoint.Z;
            double dx2 = other.EndPoint.X - other.BeginPoint.X;
            double dz2 = other.EndPoint.Z - other.BeginPoint.Z;
            double denominator = dx1 * dz2 - dz1 * dx2;
            if (Math.Abs(denominator) < 1e-12)
            {
                return null;
            }

            double ox = other.BeginPoint.X - BeginPoint.X;
            double oz = other.BeginPoint.Z - BeginPoint.Z;
            double t = (ox * dz2 - oz * dx2) / denominator;
            double u = (ox * dz1 - oz * dx1) / denominator;
            if (t < -Constants.CAlmostZero || t > 1 + Constants.CAlmostZero || u < -Constants.CAlmostZero || u > 1 + Constants.CAlmostZero)
            {
                return null;
            }

            return new Point2D(BeginPoint.X + t * dx1, BeginPoint.Z + t * dz1);
        }
    }
}
