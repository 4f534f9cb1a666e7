using System.Collections.Generic;
using System.Linq;

namespace Quarovan.WTIStability
{
    /// <summary>
    /// The degrees of consolidation between consolidators (loads and layers) and consolidated
    /// layers.
    /// </summary>
    public class DegreeofConsolidationMatrix
    {
        private readonly List<object> consolidators = new List<object>();
        private readonly List<object> consolidated = new List<object>();
        private readonly List<ConsolidationValue> consolidationValues = new List<ConsolidationValue>();

        /// <summary>
        /// The loads and layers that consolidate.
        /// </summary>
        public List<object> Consolidators
        {
            get { return consolidators; }
        }

        /// <summary>
        /// The layers that are consolidated.
        /// </summary>
        public List<object> Consolidated
        {
            get { return consolidated; }
        }

        /// <summary>
        /// The values set.
        /// </summary>
        public List<ConsolidationValue> ConsolidationValues
        {
            get { return consolidationValues; }
        }

        /// <summary>
        /// Sets the value of the pair, adding the pair when it is new.
        /// </summary>
        public void SetConsolidation(object consolidator, object consolidatedItem, double value)
        {
            var consolidationValue = consolidationValues.FirstOrDefault(v => v.Consolidator == consolidator && v.Consolidated == consolidatedItem);
            if (consolidationValue == null)
            {
                consolidationValue = new ConsolidationValue { Consolidator = consolidator, Consolidated = consolidatedItem };
                consolidationValues.Add(consolidationValue);
            }

            consolidationValue.Value = value;
        }
    }
}
