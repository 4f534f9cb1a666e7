using System;
using System.Collections.Generic;
using System.Linq;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A polyline: the entered points, and the calculation points that every query runs on.
    /// </summary>
    public class GeometryPointString : GeometryObject
    {
        private readonly List<GeometryPoint> points = new List<GeometryPoint>();
        private readonly List<Point2D> calcPoints = new List<Point2D>();

        /// <summary>
        /// The entered points.
        /// </summary>
        public List<GeometryPoint> Points
        {
            get { return points; }
        }

        /// <summary>
        /// The points of the line that the queries run on, left to right.
        /// </summary>
        public List<Point2D> CalcPoints
        {
            get { return calcPoints; }
        }

        /// <summary>
        /// The number of calculation points.
        /// </summary>
        public int Count
        {
            get { return calcPoints.Count; }
        }

        /// <summary>
        /// Inserts the point at index and makes this string its owner, or removes it and clears
        /// its owner.
        /// </summary>
        public void AddOrRemoveListObject(GeometryPoint point, bool add, int index)
        {
            if (add)
            {
                points.Insert(index, point);
                point.Owner = this;
            }
            else
            {
                points.Remove(point);
                point.Owner = null;
            }
        }

        /// <summary>
        /// The height of the line at x, linear between its points; NaN outside the line.
        /// </summary>
        public double GetZatX(double x)
        {
            for (int i = 0; i < calcPoints.Count - 1; i++)
            {
                var begin = calcPoints[i];
                var end = calcPoints[i + 1];
                if (x >= begin.X && x <= end.X)
                {
                    return end.X - begin.X < 1e-12 ? begin.Z : begin.Z + (x - begin.X) * (end.Z - begin.Z) / (end.X - begin.X);
                }
            }

            return double.NaN;
        }

        /// <summary>
        /// The first x at or right of startX where the line is at height z; NaN where it never is.
        /// </summary>
        public double GetXatZ(double z, double startX)
        {
            return GetXatZStartingAt(0, z, startX);
        }

        /// <summary>
        /// The first x, searching from the segment that starts at point index segment, at or right
        /// of xMin where the line is at height z; NaN where it never is.
        /// </summary>
        public double GetXatZStartingAt(int segment, double z, double xMin)
        {
            for (int i = segment; i < calcPoints.Count - 1; i++)
            {
                var begin = calcPoints[i];
                var end = calcPoints[i + 1];
                if (z < Math.Min(begin.Z, end.Z) || z > Math.Max(begin.Z, end.Z) || end.X < xMin)
                {
                    continue;
                }

                double x = begin.Z == end.Z ? Math.Max(begin.X, xMin) : begin.X + (z - begin.Z) * (end.X - begin.X) / (end.Z - begin.Z);
                if (x >= xMin)
                {
                    return x;
                }
            }

            return double.NaN;
        }

        /// <summary>
        /// The highest z of the line.
        /// </summary>
        public double GetMaxZ()
        {
            return calcPoints.Max(p => p.Z);
        }

        /// <summary>
        /// The rectangle around the calculation points.
        /// </summary>
        public override GeometryBounds GetGeometryBounds()
        {
            return new GeometryBounds(calcPoints.Min(p => p.X), calcPoints.Max(p => p.X), calcPoints.Min(p => p.Z), calcPoints.Max(p => p.Z));
        }
    }
}
