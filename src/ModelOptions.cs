namespace Quarovan.WTIStability
{
    /// <summary>
    /// The method of the stability calculation.
    /// </summary>
    public enum ModelOptions
    {
        Bishop,
        Spencer,
        UpliftVan,
        bishopNormalAndUpliftVan,
        upliftVanBishop
    }
}
