using System.Linq;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// Checks the order and the shape of the characteristic points of a surface line.
    /// </summary>
    public static class SurfaceLine2Validator
    {
        /// <summary>
        /// True when the marked shape points, taken in profile order, never go left.
        /// </summary>
        public static bool AreAllCharacteristicPointsXCoordinatesAscending(SurfaceLine2 line)
        {
            var xs = line.CharacteristicPoints
                .Where(c => c.GeometryPoint != null && c.CharacteristicPointType <= CharacteristicPointType.SurfaceLevelInside)
                .OrderBy(c => c.CharacteristicPointType)
                .Select(c => c.GeometryPoint.X)
                .ToList();
            for (int i = 1; i < xs.Count; i++)
            {
                if (xs[i] < xs[i - 1])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True when each crest point lies above its toe and each ditch bottom below its ditch
        /// edge, for the pairs that are marked both.
        /// </summary>
        public static bool AreAllCharacteristicPointsInCorrectShape(SurfaceLine2 line)
        {
            return IsAbove(line, CharacteristicPointType.DikeTopAtRiver, CharacteristicPointType.DikeToeAtRiver)
                   && IsAbove(line, CharacteristicPointType.DikeTopAtPolder, CharacteristicPointType.DikeToeAtPolder)
                   && IsAbove(line, CharacteristicPointType.DitchDikeSide, CharacteristicPointType.BottomDitchDikeSide)
                   && IsAbove(line, CharacteristicPointType.DitchPolderSide, CharacteristicPointType.BottomDitchPolderSide);
        }

        private static bool IsAbove(SurfaceLine2 line, CharacteristicPointType upper, CharacteristicPointType lower)
        {
            var upperPoint = line.CharacteristicPoints.GetGeometryPoint(upper);
            var lowerPoint = line.CharacteristicPoints.GetGeometryPoint(lower);
            return upperPoint == null || lowerPoint == null || upperPoint.Z > lowerPoint.Z;
        }
    }
}
