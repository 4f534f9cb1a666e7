namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// Base of the named objects of the geometry.
    /// </summary>
    public class GeometryObject : IGeometryObject
    {
        private string name;

        /// <summary>
        /// The name of the object.
        /// </summary>
        public virtual string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// The rectangle that holds the object; null for an object without extent.
        /// </summary>
        public virtual GeometryBounds GetGeometryBounds()
        {
            return null;
        }

        /// <summary>
        /// Gives the name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
