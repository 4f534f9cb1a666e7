namespace Quarovan.WTIStability
{
    using System;

    using Quarovan.WTIStability.Data.Geo;
    using Quarovan.WTIStability.Data.Standard;

    /// <summary>
    /// The tangent line.
    /// </summary>
    public class TangentLine : IComparable<TangentLine>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TangentLine"/> class.
        /// </summary>
        public TangentLine()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TangentLine"/> class.
        /// </summary>
        /// <param name="height">
        /// The height.
        /// </param>
        public TangentLine(double height)
        {
            this.Height = height;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        [Unit(UnitType.HeightDistance)]
        public double Height { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The to string.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public override string ToString()
        {
            // Three decimals, e.g. a height of -2.5 shows as "-2.500".
            return this.Height.ToString("F3");
        }

        /// <summary>
        /// The compare to.
        /// </summary>
        /// <param name="other">
        /// The other.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public int CompareTo(TangentLine other)
        {
            // The comparison is negated so that List.Sort orders heights from highest to lowest;
            // the first entry is the top line and the last the bottom line.
            return -this.Height.CompareTo(other.Height);
        }

        #endregion
    }
}
