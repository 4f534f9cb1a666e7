namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// The characteristic points of a surface line, in profile order from the river (left) to the
    /// polder (right); the last two mark a load, not the shape.
    /// </summary>
    public enum CharacteristicPointType
    {
        SurfaceLevelOutside,
        DikeToeAtRiver,
        ShoulderTopOutside,
        ShoulderBaseOutside,
        DikeTopAtRiver,
        DikeTopAtPolder,
        ShoulderBaseInside,
        ShoulderTopInside,
        DikeToeAtPolder,
        DitchDikeSide,
        BottomDitchDikeSide,
        BottomDitchPolderSide,
        DitchPolderSide,
        SurfaceLevelInside,
        SurchargeLoadOnCrest,
        SurchargeLoadOnRoadEmbankment
    }
}
