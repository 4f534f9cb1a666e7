/*
 * Pairs an uplift factor with the multiplication factor for it; both properties are tagged as
 * unitless.
 */
using System.Xml.Schema;
using System.Xml.Serialization;
using Quarovan.WTIStability.Data.Standard;

namespace Quarovan.WTIStability
{
    public class MultiplicationFactorOnCPhiForUplift
    {
        [Unit(UnitType.None)]
        public double UpliftFactor { get; set; }
        [Unit(UnitType.None)]
        public double MultiplicationFactor { get; set; }
    }
}
