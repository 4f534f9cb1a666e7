namespace Quarovan.WTIStability
{
    /// <summary>
    /// Marks an object that owns slip circle grids.
    /// </summary>
    public interface ISlipCircleGridOwner
    {
    }
}
