namespace Quarovan.WaternetCreator
{
    /// <summary>
    /// How the waternet of a location comes about.
    /// </summary>
    public enum WaternetCreationMode
    {
        Manual,
        Automatic
    }
}
