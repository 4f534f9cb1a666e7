namespace Quarovan.WTIStability
{
    /// <summary>
    /// How the critical slip plane is searched for.
    /// </summary>
    public enum SearchAlgorithm
    {
        GridSearch,
        Genetic,
        LevenbergMarquardt,
        GeneticAndLevenbergMarquardt
    }
}
