/*
 * Holds the limits placed on slip planes: a minimum depth and length in metres, both starting at
 * zero, two zone switches, and an entry range in X.
 */
using System.Xml.Serialization;
using Quarovan.WTIStability.Data.Standard;

namespace Quarovan.WTIStability
{
    public class SlipPlaneConstraints
    {
        /// <summary>
        /// Entry bounds start as NaN until they are assigned; any comparison with NaN is false.
        /// </summary>
        private double xEntryMax = double.NaN;
        private double xEntryMin = double.NaN;

        public SlipPlaneConstraints()
        {
            SlipPlaneMinLength = 0.0;
            SlipPlaneMinDepth = 0.0;
        }

        [Unit(UnitType.Meter)]
        public double SlipPlaneMinDepth { get; set; }
        [Unit(UnitType.Meter)]
        public double SlipPlaneMinLength { get; set; }
        public bool CreateZones { get; set; }
        public bool AutomaticForbiddenZones { get; set; }

        [Unit(UnitType.Meter)]
        public double XEntryMin
        {
            get { return xEntryMin; }
            set { xEntryMin = value; }
        }

        [Unit(UnitType.Meter)]
        public double XEntryMax
        {
            get { return xEntryMax; }
            set { xEntryMax = value; }
        }
    }
}
