namespace Quarovan.WTIStability.Data.Standard
{
    /// <summary>
    /// The severity of a validation result.
    /// </summary>
    public enum ValidationResultType
    {
        Error,
        ValidationError,
        Warning
    }
}
