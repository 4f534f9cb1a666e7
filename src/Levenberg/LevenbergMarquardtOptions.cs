namespace Quarovan.WTIStability.Levenberg
{
    /// <summary>
    /// The settings of the Levenberg-Marquardt search; it has none yet.
    /// </summary>
    public class LevenbergMarquardtOptions
    {
    }
}
