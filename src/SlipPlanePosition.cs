namespace Quarovan.WTIStability
{
    /// <summary>
    /// Where the generated Spencer slip planes lie.
    /// </summary>
    public enum SlipPlanePosition
    {
        High,
        Low
    }
}
