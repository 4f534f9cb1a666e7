using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WaternetCreator
{
    /// <summary>
    /// The water pressures of a cross section: the phreatic line and the head line of the aquifer.
    /// </summary>
    public class Waternet
    {
        private readonly GeometryPointString phreaticLine = new GeometryPointString { Name = "Phreatic line" };
        private readonly GeometryPointString headLine = new GeometryPointString { Name = "Head line aquifer" };

        /// <summary>
        /// The phreatic line.
        /// </summary>
        public GeometryPointString PhreaticLine
        {
            get { return phreaticLine; }
        }

        /// <summary>
        /// The head line of the aquifer.
        /// </summary>
        public GeometryPointString HeadLine
        {
            get { return headLine; }
        }
    }
}
