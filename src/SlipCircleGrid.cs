namespace Quarovan.WTIStability
{
    using System;

    using Quarovan.WTIStability.Data.Geo;
    using Quarovan.WTIStability.Data.Standard;

    /// <summary>
    /// The slip circle grid class.
    /// </summary>
    [Serializable]
    public class SlipCircleGrid : GeometryObject
    {
        #region Constants

        /// <summary>
        /// The difference between the number of grid points and the number of intervals.
        /// </summary>
        private const int numberIntervalCorrection = 1;

        #endregion

        #region Fields

        /// <summary>
        /// The grid x number.
        /// </summary>
        private int gridXNumber;

        /// <summary>
        /// The grid z number.
        /// </summary>
        private int gridZNumber;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SlipCircleGrid"/> class.
        /// </summary>
        public SlipCircleGrid()
        {
            // A new grid has no owner; it is set later and is not serialized.
            this.Owner = null;

            this.GridZBottom = 0.0;
            this.GridZTop = 0.0;
            this.GridXRight = 0.0;
            this.GridXLeft = 0.0;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the grid x left.
        /// </summary>
        [Unit(UnitType.SlipCircleGridWidth)]
        public double GridXLeft { get; set; }

        /// <summary>
        /// Gets or sets the grid x right.
        /// </summary>
        [Unit(UnitType.SlipCircleGridWidth)]
        public double GridXRight { get; set; }

        /// <summary>
        /// Gets or sets the grid z top.
        /// </summary>
        [Unit(UnitType.SlipCircleGridWidth)]
        public double GridZTop { get; set; }

        /// <summary>
        /// Gets or sets the grid z bottom.
        /// </summary>
        [Unit(UnitType.SlipCircleGridWidth)]
        public double GridZBottom { get; set; }

        /// <summary>
        /// Gets or sets the grid x number.
        /// </summary>
        public int GridXNumber
        {
            get
            {
                return this.gridXNumber;
            }

            set
            {
                this.gridXNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets the grid z number.
        /// </summary>
        public int GridZNumber
        {
            get
            {
                return this.gridZNumber;
            }

            set
            {
                this.gridZNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets the z interval number.
        /// </summary>
        public int ZIntervalNumber
        {
            get
            {
                // The number of intervals is one less than the number of grid points, e.g. 5
                // points along z give 4 intervals.
                return this.GridZNumber - numberIntervalCorrection;
            }

            set
            {
                // Setting the interval count stores points = intervals + 1, so 4 intervals become
                // 5 grid points; only the point count is kept.
                this.GridZNumber = value + numberIntervalCorrection;
            }
        }

        /// <summary>
        /// Gets or sets the x interval number.
        /// </summary>
        public int XIntervalNumber
        {
            get
            {
                // Same rule along x: 6 grid points give 5 intervals.
                return this.GridXNumber - numberIntervalCorrection;
            }

            set
            {
                // Stored as a point count, so 5 intervals set GridXNumber to 6.
                this.GridXNumber = value + numberIntervalCorrection;
            }
        }

        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ISlipCircleGridOwner Owner { get; set; }

        /// <summary>
        /// The get geometry bounds.
        /// </summary>
        /// <returns>
        /// The <see cref="GeometryBounds"/>.
        /// </returns>
        public override GeometryBounds GetGeometryBounds()
        {
            // Bounds are taken as given; nothing here checks that left is below right or bottom
            // below top.
            return new GeometryBounds(this.GridXLeft, this.GridXRight, this.GridZBottom, this.GridZTop);
        }

        /// <summary>
        /// The contains point.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        /// <param name="tolerance">
        /// The tolerance.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool ContainsPoint(GeometryPoint point, double tolerance)
        {
            var bounds = this.GetGeometryBounds();
            // With a single grid point along either axis the rectangle has zero width or height,
            // so it is widened by the tolerance on every side; otherwise a point could only match
            // exactly. Multi-point grids use the exact bounds.
            if (this.GridXNumber == 1 || this.GridZNumber == 1)
            {
                bounds = new GeometryBounds(
                    bounds.Left - tolerance, bounds.Right + tolerance, bounds.Bottom - tolerance, bounds.Top + tolerance);
            }

            return bounds.ContainsPoint(point.X, point.Z);
        }

        #endregion
    }
}
