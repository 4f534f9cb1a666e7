namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// The model that gives the shear strength of a soil.
    /// </summary>
    public enum ShearStrengthModel
    {
        CuCalculated,
        IntegratedLiquidLimit,
        IntegratedLiquidLimitAndMohrColumb,
        MohrColumbAndCpTable,
        PreOverConsTable,
        SigmaTauTable,
        Undrained
    }
}
