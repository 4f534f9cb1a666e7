using System;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A point in the x-z plane of the cross section; points sort by X.
    /// </summary>
    public class Point2D : IComparable<Point2D>
    {
        /// <summary>
        /// Initializes a point at the origin.
        /// </summary>
        public Point2D()
        {
        }

        /// <summary>
        /// Initializes a point at (x, z).
        /// </summary>
        public Point2D(double x, double z)
        {
            X = x;
            Z = z;
        }

        /// <summary>
        /// The horizontal coordinate.
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// The vertical coordinate.
        /// </summary>
        public double Z { get; set; }

        /// <summary>
        /// Compares on X.
        /// </summary>
        public int CompareTo(Point2D other)
        {
            return X.CompareTo(other.X);
        }
    }
}
