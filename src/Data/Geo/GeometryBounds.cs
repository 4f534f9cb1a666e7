namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A rectangle in the x-z plane.
    /// </summary>
    public class GeometryBounds
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeometryBounds"/> class.
        /// </summary>
        public GeometryBounds(double left, double right, double bottom, double top)
        {
            Left = left;
            Right = right;
            Bottom = bottom;
            Top = top;
        }

        /// <summary>
        /// The smallest x.
        /// </summary>
        public double Left { get; private set; }

        /// <summary>
        /// The largest x.
        /// </summary>
        public double Right { get; private set; }

        /// <summary>
        /// The smallest z.
        /// </summary>
        public double Bottom { get; private set; }

        /// <summary>
        /// The largest z.
        /// </summary>
        public double Top { get; private set; }

        /// <summary>
        /// True when (x, z) lies inside the rectangle or on its edges.
        /// </summary>
        public bool ContainsPoint(double x, double z)
        {
            return x >= Left && x <= Right && z >= Bottom && z <= Top;
        }
    }
}
