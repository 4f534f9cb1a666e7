namespace Quarovan.WTIStability
{
    /// <summary>
    /// Gives the horizontal extent of tangent lines.
    /// </summary>
    public interface ITangentLinesBoundaries
    {
        /// <summary>
        /// The left end of the tangent lines.
        /// </summary>
        double XLeft { get; }

        /// <summary>
        /// The right end of the tangent lines.
        /// </summary>
        double XRight { get; }
    }
}
