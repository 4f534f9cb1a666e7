namespace Quarovan.WTIStability
{
    /// <summary>
    /// The side of the active circle of an uplift-Van slip plane.
    /// </summary>
    public enum ActiveSideType
    {
        Left,
        Right
    }
}
