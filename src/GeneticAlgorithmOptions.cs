namespace Quarovan.WTIStability
{
    /// <summary>
    /// The settings of the genetic search.
    /// </summary>
    public class GeneticAlgorithmOptions
    {
        /// <summary>
        /// The seed of the random numbers.
        /// </summary>
        public int Seed { get; set; }
    }
}
