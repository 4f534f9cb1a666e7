namespace Quarovan.WTIStability.Data.Standard
{
    /// <summary>
    /// The kind of quantity that a property holds, and so the unit it is shown in.
    /// </summary>
    public enum UnitType
    {
        Angle,
        HeightDistance,
        Length,
        Meter,
        Moment,
        None,
        NoneNoUnitAbbreviation,
        OCR,
        Percentage,
        SlipCircleGridWidth,
        Stress,
        Waterlevel,
        Weight,
        X,
        XarcForce,
        Z
    }
}
