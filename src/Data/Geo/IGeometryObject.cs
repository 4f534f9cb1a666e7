namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// An object of the geometry that has a name.
    /// </summary>
    public interface IGeometryObject
    {
        /// <summary>
        /// The name of the object.
        /// </summary>
        string Name { get; }
    }
}
