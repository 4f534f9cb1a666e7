namespace Quarovan.WTIStability
{
    /// <summary>
    /// A load spread evenly over the surface between two x coordinates.
    /// </summary>
    public class UniformLoad
    {
        /// <summary>
        /// The name of the load.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The x where the load starts.
        /// </summary>
        public double XStart { get; set; }

        /// <summary>
        /// The x where the load ends.
        /// </summary>
        public double XEnd { get; set; }

        /// <summary>
        /// Gives the name, so that messages about the load name it.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
