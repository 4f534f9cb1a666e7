namespace Quarovan.WTIStability
{
    /// <summary>
    /// The side of the dike that the search grid looks at.
    /// </summary>
    public enum GridOrientation
    {
        Inwards,
        Outwards
    }
}
