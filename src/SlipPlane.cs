/*
 * A slip plane is a point string that adds no members of its own beyond its base class.
 */
using Quarovan.WTIStability.Data;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;
using Quarovan.WTIStability.Data.Standard.Logging;

namespace Quarovan.WTIStability
{
    public class SlipPlane : GeometryPointString
    {
        /// <summary>
        /// Calls the base class constructor 
        /// </summary>
        public SlipPlane() : base()
        { 
        }
    }
}
