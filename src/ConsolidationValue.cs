namespace Quarovan.WTIStability
{
    /// <summary>
    /// The degree to which a consolidator (a load or a layer) consolidates a layer.
    /// </summary>
    public class ConsolidationValue
    {
        /// <summary>
        /// The load or layer that consolidates.
        /// </summary>
        public object Consolidator { get; set; }

        /// <summary>
        /// The layer that is consolidated.
        /// </summary>
        public object Consolidated { get; set; }

        /// <summary>
        /// The degree of consolidation.
        /// </summary>
        public double Value { get; set; }
    }
}
