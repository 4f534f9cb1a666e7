/*
 * Holds the outcome of one assessment calculation: the safety factor, whether it was calculated, a
 * Z value and a log of messages.
 */
using System.Collections.Generic;
using Quarovan.WTIStability.Data.Standard;
using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability
{
    /// <summary>
    ///     This class contains all properties for any calculation result.
    /// </summary>
    public class AssessmentCalculationResult
    {
        public double FactorOfSafety { get; set; }
        public bool Calculated { get; set; }
        public double ZValue { get; set; }
        /// <summary>
        /// Only the list reference is read-only; callers add messages to it.
        /// </summary>
        public List<LogMessage> Messages
        {
            get { return messages; }
        }
        private readonly List<LogMessage> messages = new List<LogMessage>();
    }
}
